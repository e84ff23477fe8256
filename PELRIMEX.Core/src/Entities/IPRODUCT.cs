/*
 * A library product described by its part number and description. It is linked to an option rule,
 * which gives its option groups, and carries graphics in DWG, RFA, RVT and SKP forms. It also has
 * classifications, texture layers, sizes, a category, extended properties, sockets, images and a
 * search weight. The 2D and 3D variants of DWG and SKP are separate properties that share one
 * graphic type per format.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using PELRIMEX.Core.Enums;

using PELRIMEX.Core.Requirements;

namespace PELRIMEX.Core.Entities
{
    public interface IPRODUCT : ILIBRARY_ITEM, R_RALMETEC2013_0002, R_RALMETEC2013_0003, R_RALMETEC2013_0004, R_RALMETEC2013_0005, R_RALMETEC2013_0010, R_RALMETEC2013_0011, R_RALMETEC2013_0015, R_RALMETEC2013_0016, R_RALMETEC2013_0029, R_RALMETEC2013_0030, IIDSEntity, R_RALMETEC2013_0027, R_RALMETEC2013_0028
    {
        ILIBRARY Library { get; }

        IOPTION_RULE Rule { get; }

        String PartNumber { get; }

        String Description { get; }

        /// <summary>
        /// Another product that acts as this one's mirror. Separately, the DWG, RFA and SKP graphic
        /// types each carry their own IsMirrored flag.
        /// </summary>
        IPRODUCT MirrorProduct { get; }

        IPRODUCT_DWG DWG2D { get; }

        IPRODUCT_DWG DWG3D { get; }

        IPRODUCT_RFA RFA { get; }

        IPRODUCT_RVT RVT { get; }

        IPRODUCT_SKP SKP2D { get; }

        IPRODUCT_SKP SKP3D { get; }

        ReadOnlyCollection<IPRODUCT_CLASSIFICATION> Classifications { get; }

        ReadOnlyCollection<ITEXTURE_LAYER> Layers { get; }

        DateTime LastModificationUTC { get; }

        Double Width { get; }

        Double Height { get; }

        Double Length { get; }

        Double DefaultHeight { get; }

        Category CategoryType { get; }

        IPRODUCT_EXTENDED_PROPERTIES_MANAGER ExtendedProperties { get; }

        ReadOnlyCollection<ISOCKET> Sockets { get; }

        IList<String> Images { get; }

        Int32 SearchWeight { get; }
    }
}
