using System.Collections.Generic;

namespace PELRIMEX.Core.Entities
{
    /// <summary>
    ///     <para>Represents a product tag instance and gives access to its editable properties.</para>
    /// </summary>
    public interface IEDITABLE_PRODUCT_TAG : IPRODUCT_TAG, IIDSEntity
    {
        /// <summary>
        /// Writable tag name.
        /// </summary>
        new string Name { get; set; }

        /// <summary>
        /// Products are referenced by part number, not by object.
        /// </summary>
        new IList<string> ProductPartNumbers { get; }
    }
}
