/*
 * Texture scale values along U, V and W, each settable as a double.
 */
namespace PELRIMEX.Core.Entities
{
    public interface IEditableScaleData : IScaleData
    {
        new double U { get; set; }
        new double V { get; set; }
        new double W { get; set; }
    }
}
