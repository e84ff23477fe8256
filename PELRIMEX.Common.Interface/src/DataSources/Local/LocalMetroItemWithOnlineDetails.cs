/*
 * Wraps a locally known product as a metro item whose ID, favorite flag and related-image count
 * are fetched later. Initialize copies the product fields and sets ID and the image count to zero.
 * The first read of ID or RelatedImagesCount calls LoadDetails, which hands the stored fetch
 * delegate to a BackgroundWorker and clears it so the fetch runs only once. When the worker
 * completes, the result overwrites ID, changes the favorite flag only if it differs, and sets the
 * image count when extra details came back, raising property-change notifications.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using PELRIMEX.Common.Interface.Classes;
using PELRIMEX.Common.Interface.MetroContentService;
using PELRIMEX.Common.Interface.Models;
using PELRIMEX.Common.Interface.Models.Metro;
using PELRIMEX.Common.Interface.Services;

namespace PELRIMEX.Common.Interface.DataSources.Local
{
    /// <summary>
    /// Object that does NOT depend on the details level of the graphic type. It loads the details online when they are needed.
    /// </summary>
    public class LocalMetroItemWithOnlineDetails : AProductMetroItem
    {
        /// <summary>
        /// Result returned by the fetch delegate; when ExtraDetails is null the image count keeps
        /// its current value.
        /// </summary>
        public class Detail
        {
            public int ID { get; set; }
            public bool IsFavorite { get; set; }
            public ContentDetail ExtraDetails { get; set; }
        }

        private readonly object _objDetailsLocker = new object();
        /// <summary>
        /// Fetch delegate, called with the author number, library number and part number. Null
        /// means a fetch was already started, or none was supplied.
        /// </summary>
        private Func<string, string, string, Detail> _evGetDetails;
        private int _iID;
        private int _iRelatedImagesCount;
        private PELRIMEX.Core.Entities.Category category;

        /// <summary>
        /// If evGetDetails is null, the item counts as filled from the start and never fetches
        /// anything.
        /// </summary>
        internal LocalMetroItemWithOnlineDetails(ModelProduct objProduct, Func<string, string, string, Detail> evGetDetails) : base(ServiceSearch.GetFilterFromProduct(objProduct.Product))
        {
            Initialize(objProduct);
            _evGetDetails = evGetDetails;
        }

        protected void Initialize(ModelProduct objProduct)
        {
            ID = 0;
            Number = objProduct.PartNumber;
            Name = objProduct.PartNumber;
            Description = objProduct.Description;
            AuthorNumber = objProduct.Author.Number;
            Author = objProduct.Author.Name;
            LibraryNumber = objProduct.Library.Number;
            Library = objProduct.Library.Name;
            AuthorThumbnailUrl = ServiceWeb.GetAuthorThumbnailUrl(AuthorNumber);
            Classification = objProduct.FlattenedClassificationFormatted;
            Tags = objProduct.FlattenedTagsFormatted;
            RelatedImagesCount = 0;
            _bIsFavorite = objProduct.IsFavorite;
            category = objProduct.Product.CategoryType;
        }

        /// <summary>
        /// Becomes true as soon as the delegate is taken, so it reports that a fetch was started,
        /// not that it finished.
        /// </summary>
        protected bool IsDetailsFilled()
        {
            return _evGetDetails == null;
        }

        protected void LoadDetails()
        {
            // The lock makes the check-and-clear a single step, so two threads reading ID at the
            // same moment start at most one worker.
            lock (_objDetailsLocker)
            {
                if (_evGetDetails == null)
                {
                    return;
                }

                var evLoadDetails = _evGetDetails;
                // Cleared before the worker runs, so a failed fetch is never retried for this
                // item.
                _evGetDetails = null;
                var objWorker = new BackgroundWorker();
                objWorker.DoWork += objWorker_DoWork;
                objWorker.RunWorkerCompleted += objWorker_RunWorkerCompleted;
                objWorker.RunWorkerAsync(evLoadDetails);
            }
        }

        private void objWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            var evLoadDetails = e.Argument as Func<string, string, string, Detail>;
            // Runs on a worker thread; an exception thrown by the delegate is carried to the
            // completion handler as e.Error.
            e.Result = evLoadDetails(AuthorNumber, LibraryNumber, Number);
        }

        /// <summary>
        /// Callback for when the online data is loaded. If it errors out, the details won't be updated.
        /// </summary>
        private void objWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            var objWorker = sender as BackgroundWorker;
            // Unsubscribing drops the worker's references to this item's handlers once the work is
            // done.
            objWorker.DoWork -= objWorker_DoWork;
            objWorker.RunWorkerCompleted -= objWorker_RunWorkerCompleted;
            // Error is checked first because reading Result after a failed run would rethrow. On
            // failure nothing is updated.
            var objResult = e.Error == null ? e.Result as Detail : null;
            if (objResult != null)
            {
                // ID is always overwritten, and its setter raises the change notification.
                ID = objResult.ID;
                if (_bIsFavorite != objResult.IsFavorite)
                {
                    _bIsFavorite = objResult.IsFavorite;
                    RaisePropertyChanged("IsFavorite");
                }
                if (objResult.ExtraDetails != null)
                {
                    RelatedImagesCount = objResult.ExtraDetails.RelatedImagesCount;
                    RaisePropertyChanged("RelatedImagesCount");
                }
            }
        }

        #region Implementation of IMetroItem
        public override int ID
        {
            get
            {
                // Reading ID starts the background fetch on first access and returns the current
                // value, which stays 0 until the worker completes.
                if (!IsDetailsFilled())
                {
                    LoadDetails();
                }

                return _iID;
            }
            protected set
            {
                _iID = value;
                RaisePropertyChanged(ReflectOn<LocalMetroItemWithOnlineDetails>.GetProperty(x => x.ID).Name);
            }
        }

        public override int RelatedImagesCount
        {
            get
            {
                if (!IsDetailsFilled())
                {
                    LoadDetails();
                }

                return _iRelatedImagesCount;
            }
            protected set
            {
                _iRelatedImagesCount = value;
                RaisePropertyChanged(ReflectOn<LocalMetroItemWithOnlineDetails>.GetProperty(x => x.RelatedImagesCount).Name);
            }
        }
        #endregion

        /// <summary>
        /// Returns the display name of the category captured in Initialize.
        /// </summary>
        public override string ProductCategory
        {
            get { return category.ShowName; }
        }
    }
}
