/*
 * Editable RFA graphic with a family type, a mirrored flag, and editable text and CSV companions.
 */
namespace PELRIMEX.Core.Entities
{
    public interface IEDITABLE_PRODUCT_RFA : IPRODUCT_RFA, IEDITABLE_PRODUCT_GRAPHIC
    {
        string FamilyType { get; set; }
        bool IsMirrored { get; set; }

        new IEDITABLE_PRODUCT_RFA_TEXT TextInfo { get; set; }
        new IEDITABLE_PRODUCT_RFA_CSV CSVInfo { get; set; }
    }
}
