/*
 * A product's RFA graphic, with a family type, a mirrored flag, and attached text and CSV
 * information.
 */
using System;

namespace PELRIMEX.Core.Entities
{
    public interface IPRODUCT_RFA : IPRODUCT_GRAPHIC, IGRAPHIC_ANCESTOR, IIDSEntity
    {
        String FamilyType { get; }

        Boolean IsMirrored { get; }

        IPRODUCT_RFA_TEXT TextInfo { get; }

        IPRODUCT_RFA_CSV CSVInfo { get; }
    }
}
