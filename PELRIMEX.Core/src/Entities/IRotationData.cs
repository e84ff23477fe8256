/*
 * A rotation given as one angle value for each of the U, V and W axes.
 */
namespace PELRIMEX.Core.Entities
{
	public interface IRotationData
	{
		IAngleValue UAngle { get; }

		IAngleValue VAngle { get; }

		IAngleValue WAngle { get; }
	}
}
