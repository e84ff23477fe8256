namespace PELRIMEX.Core.Entities
{
    /// <summary>
    ///     Represents an object to manage the extended properties (properties defined by the user) assigned
    ///     to an specific product.
    /// </summary>
    public interface IEDITABLE_PRODUCT_EXTENDED_PROPERTIES_MANAGER : IPRODUCT_EXTENDED_PROPERTIES_MANAGER, IEXTENDED_PROPERTIES_MANAGER
    {
        /// <summary>
        /// Hides the read-only indexers so they return editable values.
        /// </summary>
        new IEDITABLE_EXTENDED_PROPERTY_VALUE this[string sExtendedPropertyIdentifier] { get; set; }
        new IEDITABLE_EXTENDED_PROPERTY_VALUE this[IEXTENDED_PROPERTY objExtendedProperty] { get; set; }

        /// <summary>
        /// Removes every value from this product.
        /// </summary>
        void Clear();

        /// <summary>
        /// The value is untyped.
        /// </summary>
        bool CreateExtendedProperty(string sExtendedPropertyIdentifier, object objValue);
    }
}
