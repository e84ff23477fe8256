/*
 * Read-only view of a content item with its identity, author, library, classification and graphic
 * data, where only IsFavorite and Thumbnail can be set. Because it extends INotifyPropertyChanged,
 * implementers raise PropertyChanged so bound views pick up changes.
 */
using PELRIMEX.Core.Entities.Search;
using System.ComponentModel;

namespace PELRIMEX.Common.Interface.Models.Metro
{
	public interface IMetroItem : INotifyPropertyChanged
	{
		int ID { get; }
		string Number { get; }
		string Name { get; }
		string Description { get; }
		string Classification { get; }
		string Tags { get; }
		bool IsFavorite { get; set; }
		string Author { get; }
		string AuthorNumber { get; }
		string Library { get; }
		string LibraryNumber { get; }
		int RelatedImagesCount { get; }
		string AuthorThumbnailUrl { get; }
		SearchGraphicFilter GraphicType { get; }
		bool HasMainGraphic { get; }
		ModelThumbnail Thumbnail { get; set; }
		bool IsThumbnailFilled();
		bool IsProduct { get; }
		string ProductCategory { get; }
	}
}
