/*
 * The repeat mode used by IRepeatData for each direction: None or Tile.
 */
namespace PELRIMEX.Core.Entities
{
	public enum RepeatType
	{
        None,
		Tile
	}
}
