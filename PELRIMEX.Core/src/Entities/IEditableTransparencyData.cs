/*
 * Writable transparency settings: amount, image fade, translucency, refraction and an editable
 * image source.
 */
namespace PELRIMEX.Core.Entities
{
    public interface IEditableTransparencyData : ITransparencyData
    {
        new double Amount { get; set; }
        new double ImageFade { get; set; }
        new double Translucency { get; set; }
        new double Refraction { get; set; }
        new IEditableImageData Image { get; set; }
    }
}
