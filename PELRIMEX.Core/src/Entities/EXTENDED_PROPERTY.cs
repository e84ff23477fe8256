/*
 * Serves as the type descriptor that EXTENDED_PROPERTY_VALUE attaches to each value whose runtime
 * type it recognises. Only Type carries information, and every other member returns a constant
 * answer, so any two instances with the same type behave the same.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace PELRIMEX.Core.Entities
{
    /// <summary>
    /// Type descriptor for an extended property; its type is fixed at construction. It belongs to no
    /// category and has no identifier, list values, limits, format or default.
    /// </summary>
    public class EXTENDED_PROPERTY : IEXTENDED_PROPERTY
    {
        ExtendedPropertyType _nType;

        public EXTENDED_PROPERTY(ExtendedPropertyType Type)
        {
            _nType = Type;
        }

        public ExtendedPropertyType Type
        {
            get
            {
                return _nType;
            }
        }

        public Category Owner
        {
            get
            {
                return null;
            }
        }

        public String Identifier
        {
            get
            {
                return null;
            }
        }

        public ReadOnlyCollection<String> ListValues
        {
            get
            {
                // A new empty list is built on each read, so two reads never return the same
                // instance.
                return new List<String>().AsReadOnly();
            }
        }

        public Double MinLength
        {
            get
            {
                return 0;
            }
        }

        public Double MaxLength
        {
            get
            {
                return 0;
            }
        }

        /// <summary>
        /// Format gives an empty string while Identifier and DefaultValue give null, so callers
        /// checking for "no value" must handle both.
        /// </summary>
        public String Format
        {
            get
            {
                return String.Empty;
            }
        }

        public String DefaultValue
        {
            get
            {
                return null;
            }
        }
    }
}
