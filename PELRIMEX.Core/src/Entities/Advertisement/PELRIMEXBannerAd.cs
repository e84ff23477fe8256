/*
 * Describes one banner of an advertisement: its image location and URL, display size, run time,
 * sort position, and a map from raw destination URLs to the product ads reached through each.
 * GetCompleteDestinationURL picks a product by its seed, finds the URL that lists that product,
 * and passes both to ParseURL to add the utm tracking parameters. The copy constructor clones the
 * destination map and every product ad in it, so a copy can be changed without touching the
 * source.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PELRIMEX.Core.Entities.Advertisement
{
    public class PELRIMEXBannerAd
    {
        public PELRIMEXBannerAd()
        {
            // The image path starts at the package's default ads directory constant rather than at
            // an empty string.
            this.imagePath = PELRIMEXDataPackageAd.CONST_S_DEFAULT_ADS_DIR;
            this.id = default(long);
            this.runtime = 0;
            this.horizontalSize = 0;
            this.verticalSize = 0;
            this.sortIndex = 0;
            this.imageURL = string.Empty;
            this.destinations = new Dictionary<string, IList<PELRIMEXProductAd>>();
        }

        /// <summary>
        /// The source's ImagePath and ImageURL must be non-null, since string.Copy throws on null.
        /// </summary>
        public PELRIMEXBannerAd(PELRIMEXBannerAd bannerAd)
        {
            this.Id = bannerAd.Id;
            this.Runtime = bannerAd.Runtime;
            this.HorizontalSize = bannerAd.HorizontalSize;
            this.VerticalSize = bannerAd.VerticalSize;
            this.SortIndex = bannerAd.SortIndex;
            this.ImagePath = string.Copy(bannerAd.ImagePath);
            this.ImageURL = string.Copy(bannerAd.ImageURL);
            // Destinations go through CopyDestinations so that each list and each product ad is
            // cloned, not shared.
            this.CopyDestinations(bannerAd);
        }

        #region properties

        public String ImagePath
        {
            get
            {
                return this.imagePath;
            }
            set
            {
                this.imagePath = value;
            }
        }

        public long Id
        {
            get
            {
                return this.id;
            }
            set
            {
                this.id = value;
            }
        }

        public int Runtime
        {
            get
            {
                return this.runtime;
            }
            set
            {
                this.runtime = value;
            }
        }

        public int HorizontalSize
        {
            get
            {
                return this.horizontalSize;
            }
            set
            {
                this.horizontalSize = value;
            }
        }

        public int VerticalSize
        {
            get
            {
                return this.verticalSize;
            }
            set
            {
                this.verticalSize = value;
            }
        }

        public int SortIndex
        {
            get
            {
                return this.sortIndex;
            }
            set
            {
                this.sortIndex = value;
            }
        }

        public String ImageURL
        {
            get
            {
                return this.imageURL;
            }
            set
            {
                this.imageURL = value;
            }
        }

        /// <summary>
        /// Takes the text after the last '/', so "ads/img/b1.png" gives "b1.png". A URL with no '/'
        /// comes back whole, and an empty URL gives an empty string, because Split always yields at
        /// least one element.
        /// </summary>
        public string ImageName
        {
            get
            {
                return this.ImageURL.Split(new char[] { '/' }).Last<string>();
            }
        }

        /// <summary>
        /// Keys are raw destination URLs, and each value lists the product ads that lead there. The
        /// setter stores the given dictionary itself.
        /// </summary>
        public IDictionary<string, IList<PELRIMEXProductAd>> Destinations
        {
            get
            {
                return this.destinations;
            }
            set
            {
                this.destinations = value;
            }
        }
        #endregion

        /// <summary>
        /// Builds a new dictionary with the same keys and a new list of cloned product ads per key,
        /// reading the source's field directly.
        /// </summary>
        private void CopyDestinations(PELRIMEXBannerAd bannerAd)
        {
            this.destinations = new Dictionary<string, IList<PELRIMEXProductAd>>();
            foreach (KeyValuePair<string, IList<PELRIMEXProductAd>> keyValuePair in bannerAd.destinations)
            {
                IList<PELRIMEXProductAd> list = new List<PELRIMEXProductAd>();
                foreach (PELRIMEXProductAd productAd in keyValuePair.Value)
                {
                    list.Add(new PELRIMEXProductAd(productAd));
                }
                this.destinations.Add(keyValuePair.Key, list);
            }
        }

        /// <summary>
        /// Scans each destination URL and its products in the dictionary's enumeration order and
        /// returns the first product whose Seed equals seed, with tracking parameters added. No
        /// match, including an empty map, gives an empty string.
        /// </summary>
        public string GetCompleteDestinationURL(int seed)
        {
            foreach (KeyValuePair<string, IList<PELRIMEXProductAd>> destination in this.destinations)
            {
                foreach (PELRIMEXProductAd productAd in destination.Value)
                {
                    if (productAd.Seed == seed)
                    {
                        return this.ParseURL(destination.Key, productAd);
                    }
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Appends the tracking parameters that the raw URL does not already contain, joined with
        /// "&amp;".
        /// </summary>
        private string ParseURL(string rawUrl, PELRIMEXProductAd productAd)
        {
            // Example: raw "/shop/p" with Term "t1" and Name "spring" builds
            // "/shop/p?utm_source=app&amp;utm_medium=banner&amp;utm_term=t1&amp;utm_campaign=spring",
            // which the final replace turns into
            // "/shop/p?utm_source=app&utm_medium=banner&utm_term=t1&utm_campaign=spring".
            string text = rawUrl;
            if (!text.Contains("?"))
            {
                text += "?";
            }
            else
            {
                // A URL that already has a query gets a separator first, so the next parameter
                // starts a new pair.
                text += "&amp;";
            }
            // A parameter already present anywhere in the text is left as written, whatever its
            // value.
            if (!text.Contains("utm_source=app"))
            {
                text += "utm_source=app";
            }
            // Each later parameter adds its own separator only when the text does not already end
            // with one, which avoids a doubled separator after the one added above.
            if (!text.Contains("utm_medium=banner"))
            {
                if (text.EndsWith("&amp;"))
                {
                    text += "utm_medium=banner";
                }
                else
                {
                    text += "&amp;utm_medium=banner";
                }
            }
            if (!text.Contains("utm_term="))
            {
                if (text.EndsWith("&amp;"))
                {
                    text = text + "utm_term=" + productAd.Term;
                }
                else
                {
                    text = text + "&amp;utm_term=" + productAd.Term;
                }
            }
            if (!text.Contains("utm_campaign="))
            {
                if (text.EndsWith("&amp;"))
                {
                    text = text + "utm_campaign=" + productAd.Name;
                }
                else
                {
                    text = text + "&amp;utm_campaign=" + productAd.Name;
                }
            }
            // Every "&amp;" separator is written back as a plain "&", and raw ampersands are kept
            // as they are. Spaces become %20.
            return text.Replace("&amp;", "&").Replace(" ", "%20");
        }

        #region attributes

        private String imagePath;
        private long id;
        private int runtime;
        private int horizontalSize;
        private int verticalSize;
        private int sortIndex;
        private String imageURL;
        private IDictionary<string, IList<PELRIMEXProductAd>> destinations;
        #endregion
    }
}
