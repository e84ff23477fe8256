/*
 * Read-only cutout settings for a texture, consisting only of a source image.
 */
namespace PELRIMEX.Core.Entities
{
    public interface ICutoutsData
    {
        IImageData Image { get; }
    }
}
