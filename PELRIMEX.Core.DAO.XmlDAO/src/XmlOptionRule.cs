using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using PELRIMEX.Core.Entities;

namespace PELRIMEX.Core.DAO.XmlDAO
{
    /// <summary>
    /// This class implements a default implementation of the IEDITABLE_OPTION_RULE interface
    /// </summary>
    internal class XmlOptionRule : IEDITABLE_OPTION_RULE
    {
        /// <summary>
        /// The library that contains the option rule
        /// </summary>
        protected ILIBRARY _objLibrary;
        /// <summary>
        /// The description of the rule (even optional, used to define the rule use)
        /// </summary>
        private string _sDescription;
        /// <summary>
        /// The rule number
        /// </summary>
        private string _sNumber;

        /// <summary>
        /// The read-only list of groups
        /// </summary>
        protected ReadOnlyCollection<IOPTION_GROUP> _lstReadOnlyGroups;
        /// <summary>
        /// The editable list of groups
        /// </summary>
        protected GenericDualList<IEDITABLE_OPTION_GROUP, IOPTION_GROUP> _lstEditableGroups;

        /// <summary>
        /// Initialize an instance of the class from a library
        /// </summary>
        /// <param name="objLibrary">The library that containes the option rule</param>
        internal XmlOptionRule(ILIBRARY objLibrary) 
        {
            // Defaults give this rule a fresh GUID string as its number, so two rules built
            // without a number never compare equal.
            InitializeDefault();
            _objLibrary = objLibrary;
        }

        /// <summary>
        /// Initialize an instance of the class from a library and a rule number
        /// </summary>
        /// <param name="objLibrary">The library that contains the rule</param>
        /// <param name="sNumber">The rule number</param>
        internal XmlOptionRule(ILIBRARY objLibrary, string sNumber) 
        {
            // The GUID set by InitializeDefault is replaced by the number supplied here.
            InitializeDefault();

            _sNumber = sNumber;
            _objLibrary = objLibrary;
        }

        /// <summary>
        /// Initialize the object fields if the values are waited by default for them
        /// </summary>
        protected void InitializeDefault()
        {
            // The read-only and editable group views share one backing list.
            List<IOPTION_GROUP> lstGroups = new List<IOPTION_GROUP>();

            _lstReadOnlyGroups = new ReadOnlyCollection<IOPTION_GROUP>(lstGroups);
            _lstEditableGroups = new GenericDualList<IEDITABLE_OPTION_GROUP, IOPTION_GROUP>(lstGroups);

            _sDescription = string.Empty;
            // Each rule gets a unique number by default, so it never collides under the
            // number-based Equals.
            _sNumber = Guid.NewGuid().ToString();
        }

        /// <summary>
        /// Adds a group to the editable group collection
        /// </summary>
        /// <param name="objGroup">The group to add in the collection</param>
        public void AddGroup(IEDITABLE_OPTION_GROUP objGroup)
        {
            _lstEditableGroups.Add(objGroup);
        }

        /// <summary>
        /// The rule number
        /// </summary>
        public string Number
        {
            get { return _sNumber; }
            // Only code within the assembly can change the number, and equality depends on it.
            internal set { _sNumber = value; }
        }

        /// <summary>
        /// The description of the rule (even optional, used to define the rule use)
        /// </summary>
        public string Description
        {
            get
            {
                return _sDescription;
            }
            set
            {
                _sDescription = value;
            }

        }
        /// <summary>
        /// The library that contains the option rule
        /// </summary>
        public ILIBRARY Library
        {
            get { return _objLibrary; }
            internal set { _objLibrary = value; }
        }

        /// <summary>
        /// The editable list of groups
        /// </summary>
        public IList<IEDITABLE_OPTION_GROUP> Groups
        {
            get
            {
                return _lstEditableGroups;
            }
        }

        /// <summary>
        /// The readonly list of groups
        /// </summary>
        ReadOnlyCollection<IOPTION_GROUP> IOPTION_RULE.Groups
        {
            get
            {
                return _lstReadOnlyGroups;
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
            // Rules match by Number alone, ignoring case, so a placeholder rule equals its loaded
            // rule.
            try
            {
                if (objCompared == null || !(objCompared is IOPTION_RULE))
                {
                    return false;
                }
                IOPTION_RULE objCompared2 = (IOPTION_RULE)objCompared;
                // A null Number on the other rule is caught below and gives false.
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
            // The hash comes from the Number, ignoring case, so rules that Equals treats as equal
            // share a hash code.
            return _sNumber == null ? 0 : StringComparer.InvariantCultureIgnoreCase.GetHashCode(_sNumber);
        }
    }
}
