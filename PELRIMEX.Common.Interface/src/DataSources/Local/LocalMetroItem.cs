using PELRIMEX.Common.Interface.Models.Metro;
using PELRIMEX.Common.Interface.Models;
using PELRIMEX.Common.Interface.MetroContentService;
using PELRIMEX.Common.Interface.Classes;
using PELRIMEX.Core.Entities;
using PELRIMEX.Common.Interface.Services;

namespace PELRIMEX.Common.Interface.DataSources.Local
{
    /// <summary>
    /// Includes online details if the item is online.
    /// All online details are specified in Detail class.
    /// Use LocalMetroItem strictly if you don't need online details
    /// since it is NOT static and will not have any author, library thumbnails
    /// because these are online details.
    /// </summary>
    public class LocalMetroItem : AProductMetroItem
    {
        private Category category;


        #region Constructor

        internal LocalMetroItem(ModelProduct objProduct)
            : base(ServiceSearch.GetFilterFromProduct(objProduct.Product))
        {
            Initialize(objProduct);
        }

        #endregion

        #region Methods

        protected void Initialize(ModelProduct objProduct)
        {
            // Local items always have ID 0, so Equals matches them with online items only by
            // author, library and part number.
            this.ID = 0;

            this.Number = objProduct.PartNumber;
            // No separate name is available locally, so the part number is used as the display
            // name.
            this.Name = objProduct.PartNumber;
            this.Description = objProduct.Description;
            this.AuthorNumber = objProduct.Author.Number;
            this.Author = objProduct.Author.Name;
            this.LibraryNumber = objProduct.Library.Number;
            this.Library = objProduct.Library.Name;
            this.AuthorThumbnailUrl = ServiceWeb.GetAuthorThumbnailUrl(this.AuthorNumber);

            this.Classification = objProduct.FlattenedClassificationFormatted;
            this.Tags = objProduct.FlattenedTagsFormatted;

            this.RelatedImagesCount = 0;
            // The field is written directly so creating the tile does not call
            // MetroDataManager.ToogleFavorite.
            this._bIsFavorite = objProduct.IsFavorite;
            this.category = objProduct.Product.CategoryType;
        }

        #endregion

        public override string ProductCategory
        {
            get
            {
                // Throws if the product had no category type.
                return category.ShowName;
            }
        }
    }
}
