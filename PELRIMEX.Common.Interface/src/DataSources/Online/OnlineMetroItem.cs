/*
 * Turns one service item into a metro item whose classification, tags and related-image count are
 * loaded lazily, at most once, on a background worker. The constructor copies the listing fields
 * and stores a detail loader. The first read of any of the three lazy properties hands that loader
 * to a BackgroundWorker and clears it. The completion handler then writes the results through the
 * protected setters, which raise PropertyChanged so that bound views refresh; until then the
 * getters return null or zero.
 */
using System;
using PELRIMEX.Common.Interface.Classes;
using PELRIMEX.Common.Interface.MetroContentService;
using PELRIMEX.Common.Interface.Models.Metro;
using PELRIMEX.Common.Interface.Services;
using PELRIMEX.Core.Entities.Search;
using System.ComponentModel;

namespace PELRIMEX.Common.Interface.DataSources.Online
{
    public class OnlineMetroItem : AProductMetroItem
    {
        private readonly object _objDetailsLocker = new object();

        /// <summary>
        /// The detail loader supplied at creation; while it is non-null, details have not been
        /// requested yet. It is cleared under _objDetailsLocker so that only one load is started.
        /// </summary>
        private Func<int, ContentDetail> _evGetDetails;

        private string _sClassification;
        private string _sTags;
        private int _iRelatedImagesCount;

        #region Constructor

        /// <summary>
        /// Creates a new instance of the OnlineMetroItem class, by
        /// initializing all the properties using the specified parameters.
        /// </summary>
        /// <param name="objWebItem">The MainItem whose values initialize this item.</param>
        /// <param name="evGetDetails">The function that loads the details of this item.</param>
        internal OnlineMetroItem(MainItem objWebItem, Func<int, ContentDetail> evGetDetails)
            : base((SearchGraphicFilter)objWebItem.GraphicType)
        {
            Initialize(objWebItem, evGetDetails);
        }

        private void Initialize(MainItem objWebItem, Func<int, ContentDetail> evGetDetails)
        {
            ID = objWebItem.ID;
            Number = objWebItem.Number;
            Name = objWebItem.Name;
            Description = objWebItem.Description;
            
            AuthorNumber = objWebItem.AuthorNumber;
            Author = objWebItem.Author;

            LibraryNumber = objWebItem.LibraryNumber;
            Library = objWebItem.Library;

            // Derived from AuthorNumber, so this must come after the AuthorNumber assignment
            // above.
            AuthorThumbnailUrl = ServiceWeb.GetAuthorThumbnailUrl(AuthorNumber);

            // Sets the base class's favorite field directly instead of going through a property.
            _bIsFavorite = objWebItem.ProductLike;
            _evGetDetails = evGetDetails;
        }

        #endregion Constructor

        private void LoadDetailsAsync()
        {
            Func<int, ContentDetail> evGetDetails;
            BackgroundWorker objWorker;
            // Two threads reading different lazy properties can both get here; the lock lets only
            // the first one take the loader, and the second sees null and returns.
            lock (_objDetailsLocker)
            {
                if (_evGetDetails == null)
                    return;
                evGetDetails = _evGetDetails;
                // Clearing the loader before the work starts means a failed load is not retried:
                // later getter reads find null and start nothing.
                _evGetDetails = null;
                objWorker = new BackgroundWorker();
                objWorker.DoWork += new DoWorkEventHandler(objWorker_DoWork);
                objWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(objWorker_RunWorkerCompleted);
                objWorker.RunWorkerAsync(evGetDetails);
            }
        }

        private void objWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            var func
                = e.Argument
                as Func<int, ContentDetail>;
            // Runs on a worker thread and passes this item's ID, as set by Initialize, to the
            // loader.
            e.Result = func.Invoke(ID);
        }

        private void objWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            var senderWorker = sender as BackgroundWorker;
            // Unhooking both handlers drops the worker's references to this item once the single
            // load has finished.
            senderWorker.DoWork -= objWorker_DoWork;
            senderWorker.RunWorkerCompleted -= objWorker_RunWorkerCompleted;

            // If the loader threw or returned null, the three properties keep their defaults
            // (null, null and 0) and no PropertyChanged is raised.
            if (e.Error != null)
                return;
            var objResult
                = e.Result
                as ContentDetail;
            if (objResult == null)
                return;
            // Each assignment goes through a protected setter and raises one PropertyChanged per
            // property; BackgroundWorker raises this handler on the synchronization context
            // captured by RunWorkerAsync, if there was one.
            Classification = objResult.Classification;
            Tags = objResult.Tags;
            RelatedImagesCount = objResult.RelatedImagesCount;
        }

        /// <summary>
        /// Gets a System.String that represents the Classification Number of this object.
        /// "Classification" represents the Classification Code/Type.
        /// </summary>
        public override string Classification
        {
            get
            {
                // A read, for example from a binding, triggers the load but returns the current
                // field at once, so the first read yields null and the real value arrives later
                // through PropertyChanged.
                if (_evGetDetails != null)
                    LoadDetailsAsync();
                return _sClassification;
            }
            protected set
            {
                _sClassification = value;
                // The property name comes from an expression rather than a string literal, so it
                // follows renames.
                RaisePropertyChanged(ReflectOn<OnlineMetroItem>.GetProperty(x => x.Classification).Name);
            }
        }

        /// <summary>
        /// Gets a System.String that represents the Tags Number of this object.
        /// </summary>
        public override string Tags
        {
            get
            {
                if (_evGetDetails != null)
                    LoadDetailsAsync();
                return _sTags;
            }
            protected set
            {
                _sTags = value;
                RaisePropertyChanged(ReflectOn<OnlineMetroItem>.GetProperty(x => x.Tags).Name);
            }
        }
        /// <summary>
        /// Gets a System.Int32 that represents the Related Images Count of this object.
        /// </summary>
        public override int RelatedImagesCount
        {
            get
            {
                if (_evGetDetails != null)
                    LoadDetailsAsync();
                return _iRelatedImagesCount;
            }
            protected set
            {
                _iRelatedImagesCount = value;
                RaisePropertyChanged(ReflectOn<OnlineMetroItem>.GetProperty(x => x.RelatedImagesCount).Name);
            }
        }
    }
}
