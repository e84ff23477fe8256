//// XmlProductTag.cs

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using PELRIMEX.Core.Entities;

namespace PELRIMEX.Core.DAO.XmlDAO
{
    /// <summary>
    /// Represents a named product tag in a library together with the product part numbers assigned
    /// to it. The part numbers are kept in one list, exposed for editing through ProductPartNumbers
    /// and read-only through the explicit IPRODUCT_TAG member. Tags compare and hash by name,
    /// ignoring case.
    /// </summary>
    internal class XmlProductTag : IEDITABLE_PRODUCT_TAG
    {
        public XmlProductTag(ILIBRARY objLibrary, string sName)
        {
            // Creates the part number list and its read-only view before anything else, so
            // ProductPartNumbers is never null after construction.
            InitializeAttributes();
            Library = objLibrary;
            Name = sName;
        }

        protected void InitializeAttributes()
        {
            _lstProductPartNumbers = new List<string>();
            // The read-only wrapper shows the live list, not a copy, so part numbers added through
            // ProductPartNumbers appear in it.
            _lstReadOnlyProductPartNumbers = new ReadOnlyCollection<string>(_lstProductPartNumbers);
        }

        public override bool Equals(object objCompared)
        {
            try
            {
                if ((objCompared == null) || !(objCompared is IPRODUCT_TAG)) return false;

                IPRODUCT_TAG objCompared2 = (IPRODUCT_TAG)objCompared;

                // A tag whose own Name is null throws here, and the catch turns that into false;
                // otherwise "Red" equals "RED".
                return Name.Equals(objCompared2.Name, StringComparison.InvariantCultureIgnoreCase);
            }
            catch (InvalidCastException)
            {
                return false;
            }
            catch (NullReferenceException)
            {
                return false;
            }
        }
        // Equals is overridden so GetHashCode is too: from the name, ignoring case, as Equals compares it
        public override int GetHashCode()
        {
            return Name == null ? 0 : StringComparer.InvariantCultureIgnoreCase.GetHashCode(Name);
        }

        #region Attributes

        #region Constants
        private const int CONST_I_GUID_MAX_LIMIT = 36;

        private const int CONST_I_NAME_MIN_LIMIT = 1;
        private const int CONST_I_NAME_MAX_LIMIT = 200;
        #endregion

        #endregion

        #region IEDITABLE_PRODUCT_TAG implementation

        #region Public properties
        #region From ILIBRARY

        public ILIBRARY Library
        {
            get;
            // Only settable from this class or classes derived from it; here it is set once, in
            // the constructor.
            protected set;
        }

        #endregion

        #region From IPRODUCT_TAG

        ReadOnlyCollection<string> IPRODUCT_TAG.ProductPartNumbers
        {
            get { return _lstReadOnlyProductPartNumbers; }
        }
        #endregion

        #endregion
        #endregion

        #region IEDITABLE_PRODUCT_TAG implementation

        #region Public properties

        public string Name
        {
            get;
            set;
        }

        public IList<string> ProductPartNumbers
        {
            get { return _lstProductPartNumbers; }
        }

        #endregion

        #region Private variables

        private IList<string> _lstProductPartNumbers;
        private ReadOnlyCollection<string> _lstReadOnlyProductPartNumbers;

        #endregion

        #endregion
    }
}
