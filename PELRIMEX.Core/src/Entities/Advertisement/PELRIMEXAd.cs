/*
 * Holds one advertisement campaign: its identity, release and deadline dates, enabled and
 * full-screen flags, run and break times, and the banners it shows. The copy constructor makes a
 * deep copy. It clones each banner through the banner copy constructor, so edits to the copy leave
 * the source's banners untouched. SortBanners reorders the banner list by each banner's SortIndex.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PELRIMEX.Core.Entities.Advertisement
{
    public class PELRIMEXAd
    {
        public PELRIMEXAd()
        {
            // The defaults leave the ad disabled, with an empty name, no banners and both dates at
            // DateTime.MinValue. A fresh instance has no usable time window until Release and
            // Deadline are set.
            this.id = default(long);
            this.name = string.Empty;
            this.release = DateTime.MinValue;
            this.deadline = DateTime.MinValue;
            this.enabled = false;
            this.banners = new List<PELRIMEXBannerAd>();
            this.runtime = 0;
            this.secondsBreak = 0;
            this.fullScreen = false;
        }

        /// <summary>
        /// The source, its Name and its Banners must be non-null, because string.Copy throws on a
        /// null name and the foreach throws on a null banner list.
        /// </summary>
        public PELRIMEXAd(PELRIMEXAd objPELRIMEXAd)
        {
            this.Id = objPELRIMEXAd.Id;
            this.Name = string.Copy(objPELRIMEXAd.Name);
            this.release = objPELRIMEXAd.release;
            this.deadline = objPELRIMEXAd.deadline;
            this.fullScreen = objPELRIMEXAd.fullScreen;
            this.enabled = objPELRIMEXAd.enabled;
            this.runtime = objPELRIMEXAd.runtime;
            this.secondsBreak = objPELRIMEXAd.secondsBreak;
            // The copy gets a new list of cloned banners instead of the source list, so the two
            // ads stay independent.
            this.banners = new List<PELRIMEXBannerAd>();
            foreach (PELRIMEXBannerAd objBanner in objPELRIMEXAd.Banners)
            {
                this.banners.Add(new PELRIMEXBannerAd(objBanner));
            }
        }

        #region properties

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

        public string Name
        {
            get
            {
                return this.name;
            }
            set
            {
                this.name = value;
            }
        }

        public DateTime Release
        {
            get
            {
                return this.release;
            }
            set
            {
                this.release = value;
            }
        }

        public DateTime Deadline
        {
            get
            {
                return this.deadline;
            }
            set
            {
                this.deadline = value;
            }
        }

        public IList<PELRIMEXBannerAd> Banners
        {
            get
            {
                return this.banners;
            }
            set
            {
                // The setter stores the caller's list itself, not a copy, so later changes to that
                // list show in this ad.
                this.banners = value;
            }
        }

        public bool Enabled
        {
            get
            {
                return this.enabled;
            }
            set
            {
                this.enabled = value;
            }
        }

        public int Break
        {
            get
            {
                return this.secondsBreak;
            }
            set
            {
                this.secondsBreak = value;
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

        public bool FullScreen
        {
            get
            {
                return this.fullScreen;
            }
            set
            {
                this.fullScreen = value;
            }
        }
        #endregion

        /// <summary>
        /// OrderBy is a stable sort, so banners with equal SortIndex keep their relative order. The
        /// field gets a new List, so any reference taken earlier from Banners still sees the old
        /// order.
        /// </summary>
        public void SortBanners()
        {
            this.banners = this.banners.OrderBy(x => x.SortIndex).ToList<PELRIMEXBannerAd>();
        }

        #region attributes

        private long id;
        private string name;
        private int secondsBreak;
        private int runtime;
        private DateTime release;
        private DateTime deadline;
        private bool enabled;
        private bool fullScreen;
        private IList<PELRIMEXBannerAd> banners;
        #endregion
    }
}
