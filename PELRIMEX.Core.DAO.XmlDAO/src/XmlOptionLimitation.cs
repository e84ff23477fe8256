using System;
using System.Linq;
using PELRIMEX.Core.Entities;

namespace PELRIMEX.Core.DAO.XmlDAO
{
    /// <summary>
    /// This class implements a default implementation of the IEDITABLE_OPTION_LIMITATION interface
    /// </summary>
    internal class XmlOptionLimitation : IEDITABLE_OPTION_LIMITATION
    {
        /// <summary>
        /// The library that contains the option limitation
        /// </summary>
        protected ILIBRARY _objLibrary;
        /// <summary>
        /// The option limiter rule for the limitation
        /// </summary>
        private IOPTION_RULE _objOptionLimiterRule;
        /// <summary>
        /// The position in the option limiter rule collection of groups
        /// </summary>
        private int _iOptionLimiterRulePositionOrder;
        /// <summary>
        /// The option limiter for the limitation
        /// </summary>
        private IOPTION _objOptionLimiter;
        /// <summary>
        /// The position in the allowed option rule collection of groups
        /// </summary>
        private int _iAllowedOptionRulePositionOrder;
        /// <summary>
        /// The allowed option for the limitation
        /// </summary>
        private IOPTION _objAllowedOption;

        /// <summary>
        /// Initialize an instance of the class from a library
        /// </summary>
        /// <param name="objLibrary">The library that containes option limitation</param>
        internal XmlOptionLimitation(ILIBRARY objLibrary)
        {
            // Both positions start at zero; the option and rule references stay null until they
            // are set.
            InitializeDefault();
            _objLibrary = objLibrary;
        }

        /// <summary>
        /// Initialize the object fields if the values are waited by default for them
        /// </summary>
        private void InitializeDefault()
        {
            _iOptionLimiterRulePositionOrder = 0;
            _iAllowedOptionRulePositionOrder = 0;
        }

        /// <summary>
        /// The library that contains the option limitation
        /// </summary>
        public ILIBRARY Library
        {
            get { return _objLibrary; }
            internal set { _objLibrary = value; }
        }

        /// <summary>
        /// The option limiter rule for the limitation
        /// </summary>
        public IOPTION_RULE OptionLimiterRule
        {
            get
            {
                return _objOptionLimiterRule;
            }
            set
            {
                _objOptionLimiterRule = value;
            }
        }

        /// <summary>
        /// The position of the option limiter in the option limiter rule group 
        /// </summary>
        public int OptionLimiterRulePositionOrder
        {
            get
            {
                return _iOptionLimiterRulePositionOrder;
            }
            set
            {
                _iOptionLimiterRulePositionOrder = value;
            }
        }

        /// <summary>
        /// The option limiter for the limitation
        /// </summary>
        public IOPTION OptionLimiter
        {
            get
            {
                return _objOptionLimiter;
            }
            set
            {
                _objOptionLimiter = value;
            }
        }

        /// <summary>
        /// The position of the allowed option in the allowed option rule group 
        /// </summary>
        public int AllowedOptionRulePositionOrder
        {
            get
            {
                return _iAllowedOptionRulePositionOrder;
            }
            set
            {
                _iAllowedOptionRulePositionOrder = value;
            }
        }
        /// <summary>
        /// The allowed option for the limitation
        /// </summary>
        public IOPTION AllowedOption
        {
            get
            {
                return _objAllowedOption;
            }
            set
            {
                _objAllowedOption = value;
            }
        }

        /// <summary>
        /// Override the equals method to have an affirmative results if the compared object is an IOPTION_LIMITATION and
        /// have the same option limiter, option limiter rule, option limiter position, allowed option
        /// and allowed option rule position
        /// </summary>
        /// <param name="objCompared">The object to compare</param>
        /// <returns>true if they are equals</returns>
        public override bool Equals(object objCompared)
        {
            // Two limitations are equal only when all five parts match: limiter option, limiter
            // rule, limiter position, allowed option and allowed position.
            try
            {
                // Null or non-limitation input gives false.
                if (objCompared == null || !(objCompared is IOPTION_LIMITATION))
                {
                    return false;
                }
                IOPTION_LIMITATION objCompared2 = (IOPTION_LIMITATION)objCompared;
                // If any option or rule reference is null on the compared object, the
                // NullReferenceException is caught and the result is false. The option and rule
                // Equals methods match by number, ignoring case.
                return objCompared2.OptionLimiter.Equals(OptionLimiter) &&
                    objCompared2.OptionLimiterRule.Equals(OptionLimiterRule) &&
                    objCompared2.OptionLimiterRulePositionOrder == OptionLimiterRulePositionOrder &&
                    objCompared2.AllowedOption.Equals(AllowedOption) &&
                    objCompared2.AllowedOptionRulePositionOrder == AllowedOptionRulePositionOrder;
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

        /// <summary>
        /// Override the GetHashCode methode to make sure two objects (even of the same instance) have the same HashCode
        /// </summary>
        /// <returns>The object hash code</returns>
        public override int GetHashCode()
        {
            // The hash comes from the two positions, which Equals compares directly, so limitations
            // that Equals treats as equal have the same hash code.
            return unchecked(OptionLimiterRulePositionOrder * 31 + AllowedOptionRulePositionOrder);
        }
    }
}
