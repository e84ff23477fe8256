/*
 * Tracks what a user has chosen for one option group position and derives the text shown for that
 * choice. The chosen options form a chain that starts at the first selected option, with each link
 * pointing to its selected sub-option. UpdateOptionInfo walks that chain to build the value and
 * description strings and the all-filled flag. The position listens to its group's property
 * changes. When the group's sub-options change, it checks whether the first selected option is
 * still offered and resets the choice if it is not. Callers set the first selected option, then
 * call UpdateOptionInfo so the derived values follow.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using PELRIMEX.Core.Entities;
using System.Collections.ObjectModel;
namespace PELRIMEX.Core.FinishedProduct
{
    public class FinishedOptionGroupPosition : AFinshedItemAncestor, IFinishedPosition
    {
        private const String CONST_S_DEFAULT_FINISHED_VALUE = "(none applied)";
        private const String COSNT_S_SUBOPTIONS_PROPERTY = "SubOptions";
         
        private FinishedOptionGroup _objGroupModel;
        private FinishedSelectedOption _objFirstSelectedOption = null;
        private String _sFinishedValue;
        private String _sFinishedDescription;
        private ObservableCollection<ITEXTURE> _lstTextures;
        private bool _bIsAllFilled;

        public FinishedOptionGroupPosition(FinishedOptionGroup objGroup)
        {
            if (objGroup == null)
            {
                throw new ArgumentNullException("ModelOptionGroup");
            }
            _objGroupModel = objGroup;
            // Subscribing here lets limitation changes on the group reach RebuildSelectedValues.
            // The finalizer removes the same handler.
            _objGroupModel.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(objGroup_PropertyChanged);
            this.InitializeAttributes();
        }

        ~FinishedOptionGroupPosition()
        {
            _objGroupModel.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(objGroup_PropertyChanged);
        }


        /// <summary>
        /// Replaces the textures collection with a new instance rather than clearing it, so
        /// anything still holding the old collection keeps the old items.
        /// </summary>
        private void InitializeAttributes()
        {            
            _objFirstSelectedOption = null;
            _sFinishedValue = CONST_S_DEFAULT_FINISHED_VALUE;
            _sFinishedDescription = CONST_S_DEFAULT_FINISHED_VALUE;
            _lstTextures = new ObservableCollection<ITEXTURE>();
        }

        void objGroup_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only the SubOptions notification, matched without regard to case, triggers a
            // rebuild. Other group changes, such as SelectedOptionIndex, are ignored.
            if (e.PropertyName.Equals(COSNT_S_SUBOPTIONS_PROPERTY, StringComparison.InvariantCultureIgnoreCase))
            {
                this.RebuildSelectedValues();
            }
        }

        /// <summary>
        /// Checks only the first link of the chain. The choice is kept while some current
        /// sub-option has its number, and is reset otherwise.
        /// </summary>
        private void RebuildSelectedValues()
        {
            if (_objFirstSelectedOption == null || _objFirstSelectedOption.OptionModel == null)
            {
                return;
            }
 
            // Reading SubOptions here may itself run the pending limitation filtering on the
            // group.
            var objValues = from objModel in _objGroupModel.SubOptions
                              where objModel.Number.Equals(_objFirstSelectedOption.OptionModel.Number, StringComparison.InvariantCultureIgnoreCase)
                              select objModel;

            if (objValues.Count() == 0)
            {
                // After the reset the first selected option is null, so UpdateOptionInfo takes its
                // no-selection branch and sets the default text.
                InitializeAttributes();
                this.UpdateOptionInfo();
                FirePropertyChanged("FirstSelectedOption");
                FirePropertyChanged("FinishedValue");
                FirePropertyChanged("FinishedDescription");
                FirePropertyChanged("Textures");
            }
        }

        /// <summary>
        /// Only stores the chain head. FinishedValue, FinishedDescription and IsAllFilled keep
        /// their old values until UpdateOptionInfo is called.
        /// </summary>
        public void SetFirstSelectedOption(FinishedSelectedOption objFirstSelectedOption)
        {
            _objFirstSelectedOption = objFirstSelectedOption;
        }

        public FinishedSelectedOption GetFirstSelectedOption()
        {
            return _objFirstSelectedOption;
        }

        public void ClearAndAddRange(System.Collections.Generic.IList<IOPTION_LIMITATION> lstRange)
        {
            if (_objGroupModel != null)
            {
                _objGroupModel.ClearAndAddRange(lstRange);
            }
        }

        public void UpdateOptionInfo()
        {
            ISelectedOption objIterator = _objFirstSelectedOption;
            _bIsAllFilled = false;
            if (objIterator != null)
            {
                StringBuilder objFinishedValueBuilder = new StringBuilder();
                StringBuilder objFinishedDescBuilder = new StringBuilder();
                // Each pass overwrites the flag, so the last link of the chain decides its final
                // value. The flag is true unless that option has a sub-group with options and no
                // sub-option chosen.
                while (objIterator != null)
                {
                    //at the right point in the selected option, figure is all options have been filled to determine whether we're finished with configuring or not
                    if (objIterator.Option != null && objIterator.Option.SubGroup != null && objIterator.Option.SubGroup.Options.Count > 0)
                    {
                        if (objIterator.SelectedSubOption == null)
                        {
                            _bIsAllFilled = false;
                        }
                        else
                        {
                            _bIsAllFilled = true;
                        }
                    }
                    else
                    {
                        //selected options doesn't have any possible sub options, by the 'all filled' designissue, it must pass.
                        _bIsAllFilled = true;
                    }
                    // Example: a chain A then B with descriptions Oak and Matt builds the value
                    // A\B and the description "A - Oak\B - Matt" once the trailing backslash is
                    // removed below.
                    objFinishedValueBuilder.Append(String.Format(@"{0}\", objIterator.Option.DisplayNumber));
                    objFinishedDescBuilder.Append(String.Format(@"{0} - {1}\", objIterator.Option.DisplayNumber, objIterator.Option.Description));
                    objIterator = objIterator.SelectedSubOption;
                }
                _sFinishedValue = objFinishedValueBuilder.ToString();
                // The loop ran at least once, so a backslash exists, and Remove drops it together
                // with anything after it.
                _sFinishedValue = _sFinishedValue.Remove(_sFinishedValue.LastIndexOf(@"\"));
                _sFinishedDescription = objFinishedDescBuilder.ToString();
                _sFinishedDescription = _sFinishedDescription.Remove(_sFinishedDescription.LastIndexOf(@"\"));
            }
            else
            {
                _sFinishedValue = CONST_S_DEFAULT_FINISHED_VALUE;
                _sFinishedDescription = CONST_S_DEFAULT_FINISHED_VALUE;
                // With nothing selected, the position counts as filled only when the group offers
                // no sub-options.
                if (_objGroupModel.SubOptions.Count > 0)
                {
                    _bIsAllFilled = false;
                }
                else
                {
                    _bIsAllFilled = true;
                }
            }
            FirePropertyChanged("FinishedValue");
            FirePropertyChanged("FinishedDescription");
            FirePropertyChanged("IsAllFilled");
            FirePropertyChanged("HasOptionsSelected");
        }

        public String Name
        {
            get
            {
                return _objGroupModel.Name;
            }
        }
        public FinishedOptionGroup PositionModel
        {
            get
            {
                return _objGroupModel;
            }
        }
        public String FinishedValue
        {
            get
            {
                return _sFinishedValue;
            }
        }
        public String FinishedDescription
        {
            get
            {
                return _sFinishedDescription;
            }
        }
        public ObservableCollection<ITEXTURE> Textures
        {
            get
            {
                return _lstTextures;
            }
            set
            {
                _lstTextures = value;
                FirePropertyChanged("Textures");
            }
        }
        public ObservableCollection<IOPTION_LIMITATION> Limitations
        {
            get
            {
                return _objGroupModel.Limitations;
            }
        }
        public bool IsAllFilled
        {
            get
            { 
                return _bIsAllFilled;
            }
        }

        public bool HasOptionsSelected
        {
            get
            {
                return _objFirstSelectedOption != null;
            }
        }
        /// <summary>
        /// Returns the wrapped group model, which is itself an IOPTION_GROUP.
        /// </summary>
        public IOPTION_GROUP Group
        {
            get
            {
                return _objGroupModel;
            }
        }
        /// <summary>
        /// returns the current library this obect belongs to
        /// </summary>
        public ILIBRARY Library
        {
            get
            {
                return _objGroupModel.Library;
            }
        }

        public ISelectedOption StartSelection
        {
            get
            {
                return _objFirstSelectedOption;
            }
        }

    }
}
