    /*
     * Adds to an extended property a flag telling whether it was copied from the library's author.
     * The category-and-identifier constructor makes a local, non-inherited property; the copy
     * constructor takes another property's default value, format, list values, length limits and
     * type and marks the result inherited, which the manager's RemoveExtendedProperty uses to
     * refuse removal.
     */
    using System;
    using PELRIMEX.Core.Entities;

    namespace PELRIMEX.Controller.Core.Entities
    {
        public class PELRIMEX_LIBRARY_EXTENDED_PROPERTY : PELRIMEX_EXTENDED_PROPERTY, IEDITABLE_LIBRARY_EXTENDED_PROPERTY
        {
            private bool _bIsInheritedFromAuthor;

            public PELRIMEX_LIBRARY_EXTENDED_PROPERTY(Category objOwnder, string sIdentifier)
                : base(objOwnder, sIdentifier)
            {
                _bIsInheritedFromAuthor = false;
            }

            public PELRIMEX_LIBRARY_EXTENDED_PROPERTY(IEDITABLE_EXTENDED_PROPERTY objExtendedProperty)
                : base(objExtendedProperty.Owner, objExtendedProperty.Identifier)
            {
                this.DefaultValue = objExtendedProperty.DefaultValue;
                this.Format = objExtendedProperty.Format;

                // List values are added one at a time through AddListValue, keeping the source's
                // order.
                foreach (String sListValue in objExtendedProperty.ListValues)
                {
                    this.AddListValue(sListValue);
                }

                this.MaxLength = objExtendedProperty.MaxLength;
                this.MinLength = objExtendedProperty.MinLength;
                this.Type = objExtendedProperty.Type;

                _bIsInheritedFromAuthor = true;
            }

            #region IEDITABLE_LIBRARY_EXTENDED_PROPERTY Members

            public bool IsInheritedFromAuthor
            {
                get { return _bIsInheritedFromAuthor; }
            }

            #endregion
        }
    }
