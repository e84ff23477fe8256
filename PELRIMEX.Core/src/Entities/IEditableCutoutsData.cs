/*
 * Cutout settings whose source image is replaceable and editable.
 */
namespace PELRIMEX.Core.Entities
{
    public interface IEditableCutoutsData : ICutoutsData
    {
        new IEditableImageData Image { get; set; }
    }
}
