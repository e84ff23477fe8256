/*
 * Exposes a thumbnail both as an object and as a URL string.
 */
using PELRIMEX.Core.Entities;

namespace PELRIMEX.Common.Interface.Models
{
	public interface IModelThumbnailAncestor
	{
		AModelOnlineThumbnail Thumbnail { get; }
		string ThumbnailUrl { get; }
	}
}
