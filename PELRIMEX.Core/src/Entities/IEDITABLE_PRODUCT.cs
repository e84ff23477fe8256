using System.Collections.Generic;
using PELRIMEX.Core.Requirements;

namespace PELRIMEX.Core.Entities
{
    /// <summary>
    ///     <para>Represents a product and gives access to its editable properties.</para>
    /// </summary>
    public interface IEDITABLE_PRODUCT : IPRODUCT, ILIBRARY_ITEM, IIDSEntity
    {
        /// <summary>
        ///     <para>Gets or sets the Option Rule that is assigned to this product.</para>
        ///     <para>The Rule determines how the product responds to different finishes.</para>
        ///     <para>
        ///         In the 2D/3D design tools, the Rule also determines whether the finishes associated with a product need
        ///         to be shown in the finishes dialog.
        ///     </para>
        /// </summary>
        new IEDITABLE_OPTION_RULE Rule { get; set; }

        /// <summary>
        ///     <para>Gets or sets the product manufacturer's part-number.</para>
        /// </summary>
        new string PartNumber { get; set; }

        /// <summary>
        /// Free text product description.
        /// </summary>
        new string Description { get; set; }
        /// <summary>
        /// The mirrored counterpart of this product.
        /// </summary>
        new IEDITABLE_PRODUCT MirrorProduct { get; set; }

        /// <summary>
        /// Slots for each graphic format, any of which may be empty.
        /// </summary>
        new IEDITABLE_PRODUCT_DWG DWG2D { get; set; }
        new IEDITABLE_PRODUCT_DWG DWG3D { get; set; }
        new IEDITABLE_PRODUCT_RFA RFA { get; set; }
        new IEDITABLE_PRODUCT_RVT RVT { get; set; }
        new IEDITABLE_PRODUCT_SKP SKP2D { get; set; }
        new IEDITABLE_PRODUCT_SKP SKP3D { get; set; }

        /// <summary>
        /// Get-only classification list.
        /// </summary>
        new IList<IEDITABLE_PRODUCT_CLASSIFICATION> Classifications { get; }

        new IList<IEDITABLE_TEXTURE_LAYER> Layers { get; }

        /// <summary>
        /// Dimensions are doubles in the library's units.
        /// </summary>
        new double Width { get; set; }
        new double Height { get; set; }
        new double Length { get; set; }
        /// <summary>
        /// Kept separate from Height.
        /// </summary>
        new double DefaultHeight { get; set; }

        /// <summary>
        /// The Category this product belongs to.
        /// </summary>
        new Category CategoryType { get; set; }

        /// <summary>
        /// Settable, so the whole manager can be replaced.
        /// </summary>
        new IEDITABLE_PRODUCT_EXTENDED_PROPERTIES_MANAGER ExtendedProperties { get; set; }

        /// <summary>
        /// Get-only lists; edit their contents rather than replacing them.
        /// </summary>
        new IList<IEDITABLE_SOCKET> Sockets { get; }

        new IList<string> Images { get; }

        /// <summary>
        /// Integer weight used in search.
        /// </summary>
        new int SearchWeight { get; set; }

        /// <summary>
        /// Call this after editing so the modification timestamp stays current.
        /// </summary>
        void UpdateLastModificationUTC();
    }
}
