using System.Collections.Generic;
using PELRIMEX.Requirements;

namespace PELRIMEX.Core.Entities
{
    /// <summary>
    ///     <para>Represents a product classification instance and gives access to its editable properties.</para>
    /// </summary>
    public interface IEDITABLE_PRODUCT_CLASSIFICATION : IPRODUCT_CLASSIFICATION, IIDSEntity, R0014, R0012, R0013
    {
        /// <summary>
        /// Parent link; the Children list records the reverse side of the tree.
        /// </summary>
        new IEDITABLE_PRODUCT_CLASSIFICATION Parent { get; set; }
        new string Name { get; set; }
        /// <summary>
        /// Sort order among siblings.
        /// </summary>
        new int Order { get; set; }

        /// <summary>
        /// Get-only child list.
        /// </summary>
        new IList<IEDITABLE_PRODUCT_CLASSIFICATION> Children { get; }

        /// <summary>
        /// Products and typicals placed in this classification.
        /// </summary>
        new IList<IEDITABLE_PRODUCT> Products { get; }

        new IList<IEDITABLE_TYPICAL> Typicals { get; }
    }
}
