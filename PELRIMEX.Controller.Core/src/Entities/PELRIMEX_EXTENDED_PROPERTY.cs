/*
 * Describes one extended property definition: an owning category and identifier fixed at
 * construction, plus a value type, allowed list values, length bounds, a format and a default.
 * List values only take effect while Type is List. Outside List the getter returns an empty
 * collection and adding or removing values does nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using PELRIMEX.Core.Entities;
using PELRIMEX.Core.Utils;

namespace PELRIMEX.Controller.Core.Entities
{
    public class PELRIMEX_EXTENDED_PROPERTY : IEDITABLE_EXTENDED_PROPERTY, IEXTENDED_PROPERTY
    {
        private Category _objOwner;
        private string _sIdentifier;
        private ExtendedPropertyType _enumType;
        private List<string> _lstListValues;
        private double _dMinLength;
        private double _dMaxLength;
        private string _sFormat;
        private string _sDefaultValue;

        public PELRIMEX_EXTENDED_PROPERTY(Category objOwner, string sIdentifier)
        {
            _objOwner = objOwner;
            _sIdentifier = sIdentifier;
            _enumType = ExtendedPropertyType.Text;
            _lstListValues = new List<string>();
            _dMinLength = 0;
            _dMaxLength = 0;
            _sFormat = string.Empty;
            // Defaults to null here; CreateExtendedProperty in the author manager sets it to an
            // empty string instead.
            _sDefaultValue = null;
        }

        #region Interface implementation: IEDITABLE_EXTENDED_PROPERTY

        public Category Owner
        {
            get { return _objOwner; }
        }

        public string Identifier
        {
            get { return _sIdentifier; }
        }

        public ExtendedPropertyType Type
        {
            get { return _enumType; }
            set { _enumType = value; }
        }

        /// <summary>
        /// Values are kept when Type changes away from List. For example, add "A" while List,
        /// switch to Text and the getter returns empty, switch back to List and "A" reappears.
        /// </summary>
        public System.Collections.ObjectModel.ReadOnlyCollection<string> ListValues
        {
            get
            {
                if (Type == ExtendedPropertyType.List)
                {
                    return _lstListValues.AsReadOnly();
                }
                else
                {
                    return new System.Collections.ObjectModel.ReadOnlyCollection<string>(new List<string>());
                }
            }
        }

        /// <summary>
        /// No duplicate check, so the same value can be added more than once.
        /// </summary>
        public void AddListValue(string sListValue)
        {
            if (Type != ExtendedPropertyType.List) return;

            _lstListValues.Add(sListValue);
        }

        public void RemoveListValue(string sValue)
        {
            if (Type != ExtendedPropertyType.List) return;

            // Remove deletes only the first occurrence of a value that was added more than once.
            if (_lstListValues.Contains(sValue))
            {
                _lstListValues.Remove(sValue);
            }
        }

        public double MinLength
        {
            get { return _dMinLength; }
            set { _dMinLength = value; }
        }

        public double MaxLength
        {
            get { return _dMaxLength; }
            set { _dMaxLength = value; }
        }

        public string Format
        {
            get { return _sFormat; }
            set { _sFormat = value; }
        }

        public string DefaultValue
        {
            get { return _sDefaultValue; }
            set { _sDefaultValue = value; }
        }

        #endregion
    }
}
