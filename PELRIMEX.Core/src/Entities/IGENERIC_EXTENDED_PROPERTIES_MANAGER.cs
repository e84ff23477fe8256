using System.Collections.Generic;

namespace PELRIMEX.Core.Entities
{
    /// <summary>
    /// Extended property values keyed by identifier alone, with no Category scope, unlike the
    /// author and library managers.
    /// </summary>
    public interface IGENERIC_EXTENDED_PROPERTIES_MANAGER
    {
        /// <summary>
        /// <para>Returns the value of an extended property based on its identifier.</para>
        /// </summary>
        IEDITABLE_EXTENDED_PROPERTY_VALUE this[string sExtendedPropertyIdentifier] { get; set; }

        /// <summary>
        /// <para>Returns the value of an extended property based on its definition (its defines which property exactly is meant)</para>
        /// </summary>
        IEDITABLE_EXTENDED_PROPERTY_VALUE this[IEXTENDED_PROPERTY objExtendedProperty] { get; set; }

        /// <summary>
        /// Removes every stored value.
        /// </summary>
        void Clear();

        /// <summary>
        /// The value is passed as an object, so its type is not checked at compile time.
        /// </summary>
        bool CreateExtendedProperty(string sExtendedPropertyIdentifier, object objValue);

        /// <summary>
        ///     <para>Determines whether or not there's a value for an specific extended property.</para>
        /// </summary>
        bool Contains(string sExtendedPropertyIdentifier);

        /// <summary>
        ///     <para>Returns a dictionary containing the extended property name and the extended property value.</para>
        /// </summary>
        Dictionary<string, IEXTENDED_PROPERTY_VALUE> GetMapExtendedPropertyValues();
    }
}
