/*
 * Bump settings with settable transparency and an editable source image.
 */
namespace PELRIMEX.Core.Entities
{
    public interface IEditableBumpData : IBumpData
    {
        new double Transparency { get; set; }
        new IEditableImageData Image { get; set; }
    }
}
