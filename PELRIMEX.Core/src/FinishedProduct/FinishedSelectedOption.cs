/*
 * Represents one link in a chain of chosen options: the finished option picked at this level, and
 * the link for the sub-option picked under it, if any. Two chains are equal when their option
 * numbers match level by level, ignoring case, and both end at the same depth.
 */
using System;
using PELRIMEX.Core.Entities;

namespace PELRIMEX.Core.FinishedProduct
{
    public class FinishedSelectedOption : ISelectedOption
    {
        private FinishedOption _objOptionModel;
        private FinishedSelectedOption _objSelectedSubOption = null;

        public FinishedSelectedOption(FinishedOption objOptionModel)
        {
            _objOptionModel = objOptionModel;
        }

        public void SetSelectedSubOption(FinishedSelectedOption objSelectedSubOption)
        {
            _objSelectedSubOption = objSelectedSubOption;
        }

        public FinishedSelectedOption GetSelectedSubOption()
        {
            return _objSelectedSubOption;
        }

        /// <summary>
        /// Compares the numbers at this level, then recurses into the sub-option links. A null
        /// argument, an object of another type, or a null model on this side ends in a
        /// NullReferenceException, which is reported as false.
        /// </summary>
        public override bool Equals(object obj)
        {
            FinishedSelectedOption objSelectedOption = obj as FinishedSelectedOption;
            try
            {
                if (!_objOptionModel.Number.Equals(objSelectedOption._objOptionModel.Number, StringComparison.InvariantCultureIgnoreCase))
                {
                    return false;
                }
                // If both chains end here they have equal depth. If only one ends here, they
                // differ.
                if (_objSelectedSubOption == null && objSelectedOption._objSelectedSubOption == null)
                {
                    return true;
                }
                if (_objSelectedSubOption != null && objSelectedOption._objSelectedSubOption != null)
                {
                    return _objSelectedSubOption.Equals(objSelectedOption._objSelectedSubOption);
                }
                return false;
            }
            catch (NullReferenceException)
            {                
                return false;
            }            
            
        }

        /// <summary>
        /// The hash comes from the option number, ignoring case, so chains that are Equals by value
        /// hash alike in hashed collections.
        /// </summary>
        public override int GetHashCode()
        {
            return (_objOptionModel == null || _objOptionModel.Number == null) ? 0 : StringComparer.InvariantCultureIgnoreCase.GetHashCode(_objOptionModel.Number);
        }

        public override string ToString()
        {
            return base.ToString();
        }

        public FinishedOption OptionModel
        {
            get
            {
                return _objOptionModel;
            }
        }

        public FinishedSelectedOption SelectedSubOptionModel
        {
            get
            {
                return _objSelectedSubOption;
            }
        }

        #region interface impl
        /// <summary>
        /// Gives null when there is no option model, rather than throwing.
        /// </summary>
        public IOPTION_GROUP GetSubGroup()
        {
            if (_objOptionModel != null)
            {
                return _objOptionModel.SubGroup;
            }
            return null;
        }

        /// <summary>
        /// Returns the same finished option as OptionModel, exposed through the interface type.
        /// SelectedSubOption likewise mirrors SelectedSubOptionModel.
        /// </summary>
        public IOPTION Option
        {
            get
            {
                return _objOptionModel;
            }
        }

        public ISelectedOption SelectedSubOption
        {
            get 
            {
                return _objSelectedSubOption;
            }
        }
        #endregion
    }
}
