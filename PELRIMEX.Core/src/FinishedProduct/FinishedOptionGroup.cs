/*
 * Presents one option group as a list of finished options that a set of limitations can narrow.
 * Sub-options are built lazily from the group's options on first access. ClearAndAddRange stores
 * new limitations and raises a SubOptions change. The next read of SubOptions then rebuilds the
 * list from the limitations' allowed options, keeping the selected option by number where it
 * survives. Other group data, such as number, name, options and texture layers, is read straight
 * from the wrapped group.
 */
using System;
using System.Linq;
using PELRIMEX.Core.Entities;
using System.Collections.ObjectModel;

namespace PELRIMEX.Core.FinishedProduct
{
    public class FinishedOptionGroup : AFinshedItemAncestor, IOPTION_GROUP, IIDSEntity
    {
        protected IOPTION_GROUP _objGroup;
        protected ObservableCollection<FinishedOption> _lstSubOptions;
        protected System.Collections.ObjectModel.ReadOnlyObservableCollection<FinishedOption> _lstReadOnlySubOptions;
        private int _iSelectedOptionIndex = -1;
        private bool _bRequiresLimiting;
        /// <summary>
        /// Writing to Items bypasses the per-item change events, so a whole new range raises a
        /// single Reset notification instead of one event per item.
        /// </summary>
        private class LimitationObservableCollection : System.Collections.ObjectModel.ObservableCollection<IOPTION_LIMITATION>
        {
            public void ClearAndAddRange(System.Collections.Generic.IList<IOPTION_LIMITATION> lstRange)
            {             
                this.Items.Clear();
                foreach (var item in lstRange)
                {
                    this.Items.Add(item);
                }
                OnCollectionChanged(new System.Collections.Specialized.NotifyCollectionChangedEventArgs(System.Collections.Specialized.NotifyCollectionChangedAction.Reset));            
            }
        }
        private LimitationObservableCollection _lstLimitations = new LimitationObservableCollection();
        public FinishedOptionGroup(ILIBRARY objLibrary, string sGroupNumber)
        {
            // A group number that the library's option services cannot resolve fails at
            // construction, so every instance holds a non-null group.
            _objGroup = PELRIMEX.Core.Services.ServiceManager.Current.GetManager(objLibrary.Location).OptionServices.GetOptionGroup(objLibrary, sGroupNumber);
            if (_objGroup == null)
            {
                throw new ArgumentNullException("sGroupNumber", String.Format("Invalid group number: {0}", sGroupNumber));
            }
        }
        public FinishedOptionGroup(IOPTION_GROUP objGroup)
        {
            if (objGroup == null)
            {
                throw new ArgumentNullException("objGroup");
            }
            _objGroup = objGroup;
        }
        /// <summary>
        /// The read-only wrapper views the same collection, so later filtering through
        /// _lstSubOptions shows up in SubOptions without re-creating the wrapper.
        /// </summary>
        private void LoadSubOptionProxies()
        {
            _lstSubOptions = new ObservableCollection<FinishedOption>();
            foreach (IOPTION objOption in _objGroup.Options)
            {
                _lstSubOptions.Add(PELRIMEX.Core.Services.ServiceManager.Current.EntitiesFactory.FinishedProductFactory.CreateOption(objOption));
            }
            _lstReadOnlySubOptions = new System.Collections.ObjectModel.ReadOnlyObservableCollection<FinishedOption>(_lstSubOptions);
        }
        /// <summary>
        /// The filtering itself is deferred: this only marks the list as needing limiting, and the
        /// work happens on the next SubOptions read.
        /// </summary>
        public void ClearAndAddRange(System.Collections.Generic.IList<IOPTION_LIMITATION> lstRange)
        {
            _bRequiresLimiting = true;
            _lstLimitations.ClearAndAddRange(lstRange);
            FirePropertyChanged("SubOptions");
        }
        /// <summary>
        /// The selected option is captured before filtering and found again by number afterwards.
        /// For example, if the option selected at index 3 sits at index 0 after filtering,
        /// SelectedOptionIndex becomes 0. If it is no longer present, the index is left as it was.
        /// With no limitations the method returns at once.
        /// </summary>
        public void FilterLimitations()
        {
            if (_lstLimitations.Count == 0)
            {
                return;
            }
            if (_lstSubOptions == null)
            {
                LoadSubOptionProxies();
            }
            FinishedOption objCurrentlySelectedOption = null;
            if (this.SelectedOptionIndex >= 0 && _lstSubOptions.Count > this.SelectedOptionIndex)
            {
                objCurrentlySelectedOption = _lstSubOptions[this.SelectedOptionIndex];
            }
            DoFilterLimitations();
            if (objCurrentlySelectedOption != null)
            {
                for (int i = 0; i < _lstSubOptions.Count; i++)
                {
                    if (_lstSubOptions[i].Number.Equals(objCurrentlySelectedOption.Number, StringComparison.InvariantCultureIgnoreCase))
                    {
                        this.SelectedOptionIndex = i;
                        break;
                    }
                }
            }
        }
        /// <summary>
        /// The sub-option list is replaced by one finished option per limitation that has a
        /// non-null allowed option, in limitation order. The group's full option list is not
        /// consulted.
        /// </summary>
        protected void DoFilterLimitations()
        {
            _lstSubOptions.Clear();
            foreach (IOPTION_LIMITATION objLimitation in _lstLimitations)
            {
                IOPTION objAllowedOption = objLimitation.AllowedOption;
                if (objAllowedOption != null)
                {
                    _lstSubOptions.Add(PELRIMEX.Core.Services.ServiceManager.Current.EntitiesFactory.FinishedProductFactory.CreateOption(objAllowedOption));
                }
            }
            _bRequiresLimiting = false;
        }
        private IOPTION GetOption(string sNumber)
        {
            return (from objOption in this.Options
                    where objOption.Number.Equals(sNumber, StringComparison.InvariantCultureIgnoreCase)
                    select objOption).FirstOrDefault();
        }
        public ILIBRARY Library
        {
            get { return _objGroup.Library; }
        }
        public String Number
        {
            get { return _objGroup.Number; }
        }
        /// <summary>
        /// Concatenates without a separator, so library "L1" and group "200" give "L1200".
        /// </summary>
        public String UniqueIdentifier
        {
            get { return String.Format("{0}{1}", this.Library.Number, this.Number); }
        }
        public String Name
        {
            get { return _objGroup.Name; }
        }
        public System.Collections.ObjectModel.ReadOnlyCollection<ITEXTURE_LAYER> TextureLayers
        {
            get { return _objGroup.TextureLayers; }
        }
        public System.Collections.ObjectModel.ReadOnlyCollection<IOPTION> Options
        {
            get { return _objGroup.Options; }
        }
        public int SelectedOptionIndex
        {
            get { return _iSelectedOptionIndex; }
            set
            {
                if (_iSelectedOptionIndex != value)
                {
                    _iSelectedOptionIndex = value;
                    FirePropertyChanged("SelectedOptionIndex");
                }
            }
        }
        public System.Collections.ObjectModel.ReadOnlyCollection<FinishedOption> SubOptions
        {
            get
            {
                if (_lstReadOnlySubOptions == null)
                {
                    LoadSubOptionProxies();
                }
                // Filtering runs only when limitations are both pending and present, so repeated
                // reads of SubOptions after one filter do not rebuild the list.
                if (_bRequiresLimiting && _lstLimitations != null && _lstLimitations.Count > 0)
                {
                    FilterLimitations();
                }
                return _lstReadOnlySubOptions;
            }
        }
        public System.Collections.ObjectModel.ObservableCollection<IOPTION_LIMITATION> Limitations { get { return _lstLimitations; } }
        private System.Nullable<bool> _bHasTextures = null;
        /// <summary>
        /// Computed once and cached. It is true if any group texture layer has a texture, or if any
        /// option has a main texture or any texture layers. The cached value is returned from then
        /// on.
        /// </summary>
        public bool HasTextures
        {
            get
            {
                if (!_bHasTextures.HasValue)
                {

                    _bHasTextures = (from objItem in _objGroup.TextureLayers
                                     where objItem.Texture != null
                                     select objItem).FirstOrDefault() != null ||
                                    (from objItem in _objGroup.Options
                                     where objItem.MainTexture != null
                                     || objItem.TextureLayers.Count > 0
                                     select objItem).FirstOrDefault() != null;
                };
                return _bHasTextures.Value;
            }
        }
        public String DisplayNumber
        {
            get
            {
                return this.Number;
            }
        }
        public String Description
        {
            get
            {
                return this.Name;
            }
        }
    }
}
