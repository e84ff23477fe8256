/*
 * Keeps an ordered list of session ads with an id and a time break, and keeps each session's Owner
 * pointing back at the list. Add and Remove change the list and the back-reference together, and
 * the copy constructor deep-copies each session and attaches the copies to the new list through
 * Add.
 */
using System.Collections.Generic;

namespace PELRIMEX.Core.Entities.Advertisement
{
    /// <summary>
    /// Class that represents session list of ads entity.
    /// </summary>
    public class PELRIMEXSessionListAd
    {
        private long id;
        private int timeBreak;
        private IList<PELRIMEXSessionAd> sessionAds;

        public PELRIMEXSessionListAd()
        {
            timeBreak = 0;
            id = 0;
            sessionAds = new List<PELRIMEXSessionAd>();
        }

        public PELRIMEXSessionListAd(PELRIMEXSessionListAd sessionListAd)
        {
            timeBreak = sessionListAd.timeBreak;
            id = sessionListAd.Id;
            sessionAds = new List<PELRIMEXSessionAd>();

            foreach (PELRIMEXSessionAd session in sessionListAd.SessionAds)
            {
                // Going through Add sets each copy's Owner to this new list rather than to the
                // source list.
                Add(new PELRIMEXSessionAd(session));
            }
        }

        /// <summary>
        /// Time break for session list.
        /// </summary>
        public int Break
        {
            get { return timeBreak; }
            set { timeBreak = value; }
        }

        /// <summary>
        /// Identifier of session list.
        /// </summary>
        public long Id
        {
            get { return id; }
            set { id = value; }
        }

        /// <summary>
        /// Session ads of session list.
        /// </summary>
        public IList<PELRIMEXSessionAd> SessionAds
        {
            get { return sessionAds; }
            // Assigning a list here sets no Owner on its sessions; only Add does.
            set { sessionAds = value; }
        }

        public void Add(PELRIMEXSessionAd sessionAd)
        {
            sessionAds.Add(sessionAd);
            sessionAd.Owner = this;
        }

        public void Remove(PELRIMEXSessionAd sessionAd)
        {
            sessionAds.Remove(sessionAd);
            // Owner is cleared even when the session was not in this list, since List.Remove then
            // just returns false.
            sessionAd.Owner = null;
        }        
    }
}
