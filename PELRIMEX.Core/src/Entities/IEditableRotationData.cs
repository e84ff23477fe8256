/*
 * Texture rotation per U, V and W axis, each an editable angle carrying its own unit.
 */
namespace PELRIMEX.Core.Entities
{
    public interface IEditableRotationData : IRotationData
    {
        new IEditableAngleValue UAngle { get; set; }
        new IEditableAngleValue VAngle { get; set; }
        new IEditableAngleValue WAngle { get; set; }
    }
}
