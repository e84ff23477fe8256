/*
 * A product's DWG graphic, with its layer and flags for 3D and for mirrored.
 */
using System;

namespace PELRIMEX.Core.Entities
{
    public interface IPRODUCT_DWG : IPRODUCT_GRAPHIC, IGRAPHIC_ANCESTOR, IIDSEntity
    {
        String Layer { get; }

        Boolean Is3D { get; }

        Boolean IsMirrored { get; }
    }
}
