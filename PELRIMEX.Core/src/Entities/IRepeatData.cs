/*
 * The repeat mode, none or tile, for each of the vertical and horizontal directions.
 */
namespace PELRIMEX.Core.Entities
{
	public interface IRepeatData
	{
		RepeatType Vertical { get; }

		RepeatType Horizontal { get; }
	}
}
