using System;
using System.Collections.Generic;
using PELRIMEX.Core.Entities;
using System.Collections.ObjectModel;

namespace PELRIMEX.Core.DAO.XmlDAO
{
    /// <summary>
    /// Default implementation of the IEDITABLE_OPTION_RULE base class
    /// </summary>
    internal class XmlHollowOptionRule : IEDITABLE_OPTION_RULE
    {
        /// <summary>
        /// The library that contains the option rule
        /// </summary>
        private ILIBRARY _objLibrary;
        /// <summary>
        /// The rule number
        /// </summary>
        private string _sNumber;

        /// <summary>
        /// The method to use when get ask for the option rule
        /// </summary>
        private GetOptionRuleHandler _evGetOptionRule;

        /// <summary>
        /// The method to get the option rule if was already fetch
        /// </summary>
        private Func<IEDITABLE_OPTION_RULE> _fnGetRealObject;

        /// <summary>
        /// The real option rule
        /// </summary>
        private IEDITABLE_OPTION_RULE _objRealObject;
        /// <summary>
        /// Initialize an instance of the class
        /// </summary>
        /// <param name="objLibrary">The library that contains option</param>
        /// <param name="sNumber">The rule number</param>
        public XmlHollowOptionRule(ILIBRARY objLibrary, string sNumber, GetOptionRuleHandler evGetOptionRule)
        {
            // Library and number are kept locally so they can be read without a load.
            _objLibrary = objLibrary;
            _sNumber = sNumber;

            _objRealObject = null;
            _evGetOptionRule = evGetOptionRule;

            // The first access to Description or Groups loads the rule through the handler; later
            // accesses reuse it.
            _fnGetRealObject = NotInitializedGet;
        }

        /// <summary>
        /// The library that contains the option rule
        /// </summary>
        public ILIBRARY Library
        {
            get { return _objLibrary; }
        }
        /// <summary>
        /// The rule number
        /// </summary>
        public string Number
        {
            get { return _sNumber; }
        }

        /// <summary>
        /// The description of the rule (even optional, used to define the rule use)
        /// </summary>
        public string Description
        {
            get
            {
                return _fnGetRealObject().Description;
            }
            set
            {
                _fnGetRealObject().Description = value;
            }
        }
        /// <summary>
        /// The editable list of groups
        /// </summary>
        public IList<IEDITABLE_OPTION_GROUP> Groups
        {
            get
            {
                return _fnGetRealObject().Groups;
            }
        }

        /// <summary>
        /// The readonly list of groups
        /// </summary>
        ReadOnlyCollection<IOPTION_GROUP> IOPTION_RULE.Groups
        {
            get
            {
                // The cast selects the explicit read-only Groups of the loaded rule.
                return ((IOPTION_RULE)_fnGetRealObject()).Groups;
            }
        }

        /// <summary>
        /// Override the equals method to have an affirmative results if the compared object is an IOPTION_RULE and
        /// have the same Number
        /// </summary>
        /// <param name="objCompared">The object to compare</param>
        /// <returns>true if they are equals</returns>
        public override bool Equals(object objCompared)
        {
            try
            {
                if (objCompared == null || !(objCompared is IOPTION_RULE))
                {
                    return false;
                }
                IOPTION_RULE objCompared2 = (IOPTION_RULE)objCompared;
                // Number is read from the local field, so comparing never triggers a load.
                return objCompared2.Number.Equals(Number, StringComparison.InvariantCultureIgnoreCase);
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
            // The hash comes from the rule number, compared the same way as in Equals.
            return _sNumber == null ? 0 : StringComparer.InvariantCultureIgnoreCase.GetHashCode(_sNumber);
        }

        /// <summary>
        /// Return the object itself after it initializes its fields
        /// </summary>
        /// <returns></returns>
        private IEDITABLE_OPTION_RULE NotInitializedGet()
        {
            // The handler result is cached as is, null included.
            _objRealObject = _evGetOptionRule(_objLibrary, _sNumber);
            // The delegate is swapped only after the handler returns, so if it throws, the next
            // access tries again.
            _fnGetRealObject = InitializedGet;

            return _objRealObject;
        }
        /// <summary>
        /// Return the object itself
        /// </summary>
        /// <returns></returns>
        private IEDITABLE_OPTION_RULE InitializedGet()
        {
            return _objRealObject;
        }
    }
}
