/*
 * Read-only bump settings for a texture: a transparency amount and a source image.
 */
namespace PELRIMEX.Core.Entities
{
    public interface IBumpData
    {
        double Transparency { get; }

        IImageData Image { get; }
    }
}
