/*
 * Kinds of value a field can hold; OFC_FIELD.FieldTypeKey and the response value mapping use these
 * names.
 */
using System;

namespace PelreNor.Fields.API
{
    /// <summary>
    /// Summary description for OFCFieldType.
    /// </summary>
    public enum OFCFieldType
    {
        Boolean,
        Integer,
        Double,
        DateTime,
        Text,
        Image,
        Binary,
        SingleSelectionList,
        MultiSelectionList
    }
}
