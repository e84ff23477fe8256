using System;

namespace PELRIMEX.Core.Entities
{
    /// <summary>
    /// Type descriptor for an extended property; its type is fixed at construction.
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
    }
}
