/*
 * Holds a named, identified group of product ads keyed by a long, plus a back-reference to the
 * session list that holds it. The copy constructor takes the id, name and owner reference as they
 * are, and rebuilds the ads dictionary through CopyAds so that the copy's lists and products are
 * new objects.
 */
using System.Collections.Generic;

namespace PELRIMEX.Core.Entities.Advertisement
{
    /// <summary>
    /// Class that represents Session ad entity.
    /// </summary>
    public class PELRIMEXSessionAd
    {
        private long id;
        private string name;
        private IDictionary<long, IList<PELRIMEXProductAd>> ads;
        /// <summary>
        /// Set by PELRIMEXSessionListAd.Add and cleared by its Remove; stays null while the session
        /// is in no list.
        /// </summary>
        private PELRIMEXSessionListAd owner;

        public PELRIMEXSessionAd()
        {
            id = 0;
            name = string.Empty;
            owner = null;
            ads = new Dictionary<long, IList<PELRIMEXProductAd>>();
        }

        public PELRIMEXSessionAd(PELRIMEXSessionAd session)
        {
            id = session.id;
            name = session.name;
            // The copy points at the same owner but is not added to that owner's SessionAds; when
            // PELRIMEXSessionListAd copies a list, its Add then replaces this with the new list.
            owner = session.owner;
            CopyAds(session);
        }

        /// <summary>
        /// Identifier of session.
        /// </summary>
        public long Id
        {
            get { return id; }
            set { id = value; }
        }

        /// <summary>
        /// Name of session.
        /// </summary>
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        /// <summary>
        /// Product ads list of session.
        /// </summary>
        public IDictionary<long, IList<PELRIMEXProductAd>> Ads
        {
            get { return ads; }
            set { ads = value; }
        }
        
        /// <summary>
        /// Owner of session.
        /// </summary>
        public PELRIMEXSessionListAd Owner
        {
            get { return owner; }
            set { owner = value; }
        }

        private void CopyAds(PELRIMEXSessionAd session)
        {
            // A null source dictionary gives an empty one, and a null list under a key gives an
            // empty list, so every key maps to a non-null list; e.g. {5: [a, b], 7: null} becomes
            // {5: [copy of a, copy of b], 7: []}.
            ads = new Dictionary<long, IList<PELRIMEXProductAd>>();
            if (session.ads == null)
            {
                return;
            }

            IList<PELRIMEXProductAd> temp;
            foreach (var ad in session.ads)
            {
                temp = new List<PELRIMEXProductAd>() { };
                if (ad.Value != null)
                {
                    foreach (PELRIMEXProductAd product in ad.Value)
                    {
                        temp.Add(new PELRIMEXProductAd(product));
                    }
                }

                ads.Add(ad.Key, temp);
            }
        }       
    }
}
