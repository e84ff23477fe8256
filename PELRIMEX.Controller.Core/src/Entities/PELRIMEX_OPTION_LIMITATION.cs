/* Entity for Option limitations in the library.
 */

using System;
 using System.Linq;

using PELRIMEX.Core.Entities;
using PELRIMEX.Core.Requirements;

namespace PELRIMEX.Controller.Core.Entities
{
    public class PELRIMEX_OPTION_LIMITATION : IEDITABLE_OPTION_LIMITATION
    {
        #region Attributes

        /// <summary>
        /// All members start null and both position orders start at 0 until the setters assign
        /// them.
        /// </summary>
        private IOPTION_RULE _OptionLimiterRule;
        private IOPTION _AllowedOption;
        private IOPTION _OptionLimiter;
        private ILIBRARY _objLibrary; //Library that manages the physical serialization of this option limitation.
        private Int32 _iAllowedOptionRulePositionOrder;
        private Int32 _iOptionLimiterRulePositionOrder;

        #endregion

        #region Methods

        /// <summary>
        /// Default constructor for Option Limitation.
        /// </summary>
        public PELRIMEX_OPTION_LIMITATION()
            : base()
        {
        }

        /// <summary>
        /// Object constructor for Option Limitation.
        /// </summary>
        /// <param name="objLibrary">The library the limitation is bound to.</param>
        public PELRIMEX_OPTION_LIMITATION(ILIBRARY objLibrary)
            : base()
        {
            // The parameterless constructor leaves the library null. This one binds it.
            _objLibrary = objLibrary;
        }

        #endregion

        #region Property Methods

        /// <summary>
        /// Gets or sets the optionRule that will serve as the basis of this limitation.
        /// </summary>
        public IOPTION_RULE OptionLimiterRule
        {
            get { return _OptionLimiterRule; }
            set { _OptionLimiterRule = value; }
        }

        /// <summary>
        /// Gets or sets the position order of the OptionLimiter within the optionRule.
        /// </summary>
        public Int32 OptionLimiterRulePositionOrder
        {
            get { return _iOptionLimiterRulePositionOrder; }
            set { _iOptionLimiterRulePositionOrder = value; }
        }

        /// <summary>
        /// Gets or sets the option that will serve as the basis for this limitation.
        /// </summary>
        public IOPTION OptionLimiter
        {
            get { return _OptionLimiter; }
            set { _OptionLimiter = value; }
        }

        /// <summary>
        /// Gets or sets the optionRule that the AllowedOption will reference as the AllowedOption Option will be taken from one of the optionGroups in the optionRule.
        /// </summary>
        public Int32 AllowedOptionRulePositionOrder
        {
            get { return _iAllowedOptionRulePositionOrder; }
            set { _iAllowedOptionRulePositionOrder = value; }
        }

        /// <summary>
        /// Gets the option that the limitation will allow when the limiter is present (restricts all other options that are not reverse limited)
        /// </summary>
        public IOPTION AllowedOption
        {
            get { return _AllowedOption; }
            set { _AllowedOption = value; }
        }

        /// <summary>
        /// Gets the library within which this option limitation resides.
        /// </summary>
        public ILIBRARY Library
        {
            get { return _objLibrary; }
            // The setter is internal, so only this assembly can move a limitation to another
            // library.
            internal set { _objLibrary = value; }
        }

        #endregion Property Methods

        public override Boolean Equals(Object objCompared)
        {
            try
            {
                // Returns false for null and for any object that is not an IOPTION_LIMITATION.
                if (objCompared == null || !(objCompared is IOPTION_LIMITATION))
                {
                    return false;
                }
                else
                {
                    IOPTION_LIMITATION objCast = (IOPTION_LIMITATION)objCompared;
                    // All five parts must match. The options and the rule use their own Equals,
                    // which compares numbers. If any of these members is null on the other object,
                    // the NullReferenceException is caught and the result is false.
                    return objCast.OptionLimiter.Equals(this.OptionLimiter) &&
                           objCast.OptionLimiterRule.Equals(this.OptionLimiterRule) &&
                           objCast.OptionLimiterRulePositionOrder == this.OptionLimiterRulePositionOrder &&
                           objCast.AllowedOption.Equals(this.AllowedOption) &&
                           objCast.AllowedOptionRulePositionOrder == this.AllowedOptionRulePositionOrder;

                }
            }
            catch (NullReferenceException)
            {
                return false;
            }
            catch (InvalidCastException)
            {
                return false;
            }
        }

        public override Int32 GetHashCode()
        {
            unchecked
            {
                return (_iOptionLimiterRulePositionOrder * 397) ^ _iAllowedOptionRulePositionOrder;
            }
        }
    }
}
