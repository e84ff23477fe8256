/* Entity behavior and state for Option rules.  Option rules manage a family of groups that can be used to provide
 * limitations on options within or between groups.
 */

using System;
 using System.Collections.Generic;
 using System.Collections.ObjectModel;

using PELRIMEX.Core.Entities;
using PELRIMEX.Core.Requirements;

namespace PELRIMEX.Controller.Core.Entities
{
    /// <summary>
    /// A numbered set of option groups that limitations refer to by position. Its identity is the
    /// rule number, compared ignoring case.
    /// </summary>
    public class PELRIMEX_OPTION_RULE : IEDITABLE_OPTION_RULE
    {
        #region Attributes

        protected ILIBRARY _objLibrary;
        private String _sDescription;
        private String _sNumber;
        protected ReadOnlyCollection<IOPTION_GROUP> _lstReadOnlyGroups;
        protected GenericDualList<IEDITABLE_OPTION_GROUP, IOPTION_GROUP> _lstEditableGroups;

        #endregion

        #region Methods

        /// <summary>
        /// Constructor for OptionRule instance, Requires the library to manage serialization.
        /// </summary>
        public PELRIMEX_OPTION_RULE(ILIBRARY objLibrary)
        {
            // Defaults are applied first, so the values assigned below take effect.
            InitializeDefault();

            _objLibrary = objLibrary;
        }

        /// <summary>
        /// Constructor for OptionRule instance.
        /// </summary>
        public PELRIMEX_OPTION_RULE(ILIBRARY objLibrary, String sNumber)
        {
            InitializeDefault();

            // Replaces the generated GUID number that InitializeDefault assigned.
            _sNumber = sNumber;
            _objLibrary = objLibrary;
        }

        /// <summary>
        /// Sets the default values for all the attributes in this class.
        /// </summary>
        protected void InitializeDefault()
        {
            // The read-only and editable group collections share one source list, so groups added
            // through AddGroup or Groups appear in IOPTION_RULE.Groups.
            List<IOPTION_GROUP> lstSourceGroups = new List<IOPTION_GROUP>();
            _lstReadOnlyGroups = new ReadOnlyCollection<IOPTION_GROUP>(lstSourceGroups);
            _lstEditableGroups = new GenericDualList<IEDITABLE_OPTION_GROUP, IOPTION_GROUP>(lstSourceGroups);
            _sDescription = String.Empty;
            // Each new rule gets a distinct number, so two rules built without an explicit number
            // never compare equal.
            _sNumber = Guid.NewGuid().ToString();
        }

        /// <summary>
        /// Adds or registers an optionGroup to this optionRule.
        /// </summary>
        /// <param name="objGroup">Group to register to this optionRule.</param>
        public void AddGroup(IEDITABLE_OPTION_GROUP objGroup)
        {
            // Appends without any duplicate check.
            _lstEditableGroups.Add(objGroup);
        }
        #endregion

        #region Property Methods

        /// <summary>
        /// Gets the unique number identifier of this optionRule.
        /// </summary>
        public String Number
        {
            get { return _sNumber; }
            internal set { _sNumber = value; }
        }

        /// <summary>
        /// Gets or sets the free text that accompanies this OptionRule
        /// </summary>
        public String Description
        {
            get { return _sDescription; }
            set { _sDescription = value; }
        }

        /// <summary>
        /// Gets the library that the option rule belongs in.
        /// 
        /// PELRIMEX-MR-xxx-005 Library Option Rule
        /// </summary>
        public ILIBRARY Library
        {
            get { return _objLibrary; }
            internal set { _objLibrary = value; }
        }

        /// <summary>
        /// Sets or gets the list of optionGroups that are contained within this optionRule.
        /// 
        /// PELRIMEX-MR-xxx-005 Library Option Rule
        /// </summary>
        public IList<IEDITABLE_OPTION_GROUP> Groups
        {
            get { return _lstEditableGroups; }
        }

        #region IOPTION_RULE Members

        ReadOnlyCollection<IOPTION_GROUP> IOPTION_RULE.Groups
        {
            get { return _lstReadOnlyGroups; }
        }

        #endregion Property Methods

        #endregion

        public override Boolean Equals(Object objCompared)
        {
            try
            {
                if (objCompared == null || !(objCompared is IOPTION_RULE))
                {
                    return false;
                }
                else
                {
                    IOPTION_RULE objCast = (IOPTION_RULE)objCompared;
                    // The match ignores case. A null Number on the other object throws, and the
                    // catch turns that into false.
                    return objCast.Number.Equals(this.Number, StringComparison.InvariantCultureIgnoreCase);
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
            return _sNumber == null ? 0 : StringComparer.InvariantCultureIgnoreCase.GetHashCode(_sNumber);
        }
    }
}
