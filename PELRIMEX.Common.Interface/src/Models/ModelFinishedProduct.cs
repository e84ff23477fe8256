/*
 * Extends a finished item with the product model it was built from and a rotating list of
 * thumbnail images. Constructors either wrap a given IPRODUCT in a new ModelProduct, reuse a given
 * ModelProduct, or look the product up in ServiceCache and then initialize the base and read
 * finishes from a string. Each of them ends by subscribing to the product's PropertyChanged
 * through a weakly referenced handler. The thumbnail list is built lazily with the product's own
 * image or a default PNG, and a Thumbnail change on the product rebuilds it unless extra images
 * were added.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using PELRIMEX.Core.Entities;
using PELRIMEX.Core.FinishedProduct;
using PELRIMEX.IO.File.Data;

namespace PELRIMEX.Common.Interface.Models
{
    public class ModelFinishedProduct : FinishedItem
    {
        private ModelProduct _objProduct;

        //Thumbnail
        private List<byte[]> _lstAvailableThumbnails;
        /// <summary>
        /// Position in the thumbnail list. NextThumbnail and PreviowsThumbnail wrap it around at
        /// both ends.
        /// </summary>
        private int _iCurrentThumbnailIndex;

        //Events
        private PropertyChangedEventHandler _evProductPropertyChanged;

        /// <summary>
        /// Returns null when the cache has no product for the library and part number, instead of
        /// building an item.
        /// </summary>
        public static ModelFinishedProduct GetFinishedProduct(string sHandle, string sProductPartNumber, string sLibraryNumber, string sFinishValue)
        {
            ModelProduct objProduct = Services.ServiceCache.SearchProduct(sLibraryNumber, sProductPartNumber);

            if (objProduct == null)
                return null;

            return new ModelFinishedProduct(sHandle, objProduct, sFinishValue);
        }

        public ModelFinishedProduct(string sHandle, IPRODUCT objProduct)
            : base(sHandle, objProduct)
        {
            // Wraps the raw product in a new ModelProduct, so this item does not share a model
            // with other items built from the same product.
            _objProduct = new ModelProduct(objProduct);

            InitializeAttributes();
        }

        public ModelFinishedProduct(string sHandle, IPRODUCT objProduct, string sFinishValue)
            : base(sHandle, objProduct, sFinishValue)
        {
            _objProduct = new ModelProduct(objProduct);

            InitializeAttributes();
        }

        public ModelFinishedProduct(string sHandle, ModelProduct objProduct)
            : base(sHandle, objProduct.Product)
        {
            _objProduct = objProduct;

            InitializeAttributes();
        }

        public ModelFinishedProduct(string sHandle, ModelProduct objProduct, string sFinishValue)
            : base(sHandle, objProduct.Product, sFinishValue)
        {
            _objProduct = objProduct;

            InitializeAttributes();
        }

        public ModelFinishedProduct(string sHandle, string sLibraryNumber, string sPartNumber, string sFinishValue)
        {
            _objProduct = Services.ServiceCache.SearchProduct(sLibraryNumber, sPartNumber);

            // These constructors skip the base constructors that take arguments, so Initialize and
            // ReadFinishesFromString set up the handle, product and finishes instead.
            this.Initialize(sHandle, _objProduct.Product);
            this.ReadFinishesFromString(sFinishValue);

            InitializeAttributes();
        }

        public ModelFinishedProduct(PELRIMEXProduct objPELRIMEXProduct)
        {
            // This lookup also uses the author number, and the finishes come from the product's
            // OptionsNumber string.
            _objProduct = Services.ServiceCache.SearchProduct(objPELRIMEXProduct.AuthorNumber, objPELRIMEXProduct.LibraryNumber, objPELRIMEXProduct.ProductPartNumber);

            this.Initialize(objPELRIMEXProduct.Handle, _objProduct.Product);
            this.ReadFinishesFromString(objPELRIMEXProduct.OptionsNumber);

            InitializeAttributes();
        }

        ~ModelFinishedProduct()
        {
            try
            {
                // Detaches the handler from the product. Any error, such as _objProduct being null
                // after a failed lookup, is swallowed so that finalization does not throw.
                _objProduct.PropertyChanged -= _evProductPropertyChanged;
            }
            catch { }
        }

        private void InitializeAttributes()
        {
            // The handler holds only a weak reference to this item plus local copies of the
            // product and the handler, so the product's event list does not keep the item alive.
            WeakReference objWeakThis = new WeakReference(this);
            ModelProduct objProduct = _objProduct;
            // Declared as null first so that the lambda can refer to itself: once the item has
            // been collected, the next event removes the handler from the product.
            PropertyChangedEventHandler evHandler = null;
            evHandler = (sender, e) =>
            {
                ModelFinishedProduct objTarget = objWeakThis.Target as ModelFinishedProduct;
                if (objTarget != null)
                    objTarget.objProduct_PropertyChanged(sender, e);
                else
                    objProduct.PropertyChanged -= evHandler;
            };
            _evProductPropertyChanged = evHandler;
            _objProduct.PropertyChanged += _evProductPropertyChanged;
        }

        public override FinishedItem Clone()
        {
            // The clone shares the same ModelProduct and carries its finishes over as the
            // identifier string; the thumbnail list and index are not copied.
            return new ModelFinishedProduct(this.Handle, _objProduct, this.GenerateStringIdentifier(false));
        }

        #region Public Properties

        public ModelProduct ProductModel
        { get { return _objProduct; } }
        #endregion

        #region Thumbnails
        private void objProduct_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("Thumbnail", StringComparison.InvariantCultureIgnoreCase))
            {
                // Worked example: product image plus two added images gives Count 3, so the list
                // is kept. With only the product or default image (Count 1) it is rebuilt.
                if (_lstAvailableThumbnails != null && _lstAvailableThumbnails.Count > 1)
                    return;

                // Setting the list to null forces InitializeThumbnail to build it again from the
                // product's current thumbnail.
                _lstAvailableThumbnails = null;
                this.InitializeThumbnail();

                this.FirePropertyChanged("CurrentThumbnail");
                this.FirePropertyChanged("HasMultipleThumbnails");
            }
        }

        private void InitializeThumbnail()
        {
            // The list is built once; later calls return at once until it is reset to null.
            if (_lstAvailableThumbnails != null)
                return;

            _lstAvailableThumbnails = new List<byte[]>();

            if (this.ProductModel.HasThumbnail)
                this.AddThumbnail(this.ProductModel.Thumbnail);
            else
                this.AddThumbnail(this.GetDefaultThumbnail());

            // After a rebuild the display starts again at the first image.
            _iCurrentThumbnailIndex = 0;
        }

        private byte[] GetDefaultThumbnail()
        {
            byte[] arrThumbnail = null;

            using (System.IO.MemoryStream objThumbnailStream = new System.IO.MemoryStream())
            {
                // Renders the bundled default image to PNG bytes on every call, so each item gets
                // its own array.
                PELRIMEX.Common.Interface.Properties.Resources.imgProductOnlineDefault.Save(objThumbnailStream, System.Drawing.Imaging.ImageFormat.Png);
                arrThumbnail = objThumbnailStream.ToArray();
                objThumbnailStream.Close();
            }

            return arrThumbnail;
        }

        public byte[] GetThumbnail(int iIndex)
        {
            // Reads the list directly without building it first, so call this after
            // CurrentThumbnail, HasMultipleThumbnails or AddThumbnail has created it. An index
            // outside 0..Count-1 throws.
            return _lstAvailableThumbnails[iIndex];
        }

        public void ClearThumbnails()
        {
            if (_lstAvailableThumbnails == null)
                return;

            // The clear and the index reset happen together under a lock on the list itself.
            lock (_lstAvailableThumbnails)
            {
                // The list stays non-null but empty, so InitializeThumbnail does not add the
                // default back, and CurrentThumbnail returns null until images are added.
                _lstAvailableThumbnails.Clear();
                _iCurrentThumbnailIndex = 0;
            }

            this.FirePropertyChanged("HasMultipleThumbnails");
            this.FirePropertyChanged("CurrentThumbnail");
        }

        public void AddThumbnail(byte[] arrThumbnail)
        {
            if (arrThumbnail == null)
                return;

            // On a list not yet built, this first adds the product or default image. Worked
            // example: adding one image to a fresh item gives Count 2.
            this.InitializeThumbnail();
            _lstAvailableThumbnails.Add(arrThumbnail);

            this.FirePropertyChanged("HasMultipleThumbnails");
        }

        public void NextThumbnail()
        {
            _iCurrentThumbnailIndex++;

            // Worked example: Count 3 and index 2 moves to 3, which is past the end, so the index
            // returns to 0.
            if (_iCurrentThumbnailIndex > _lstAvailableThumbnails.Count - 1)
                _iCurrentThumbnailIndex = 0;

            this.FirePropertyChanged("CurrentThumbnail");
        }

        public void PreviowsThumbnail()
        {
            _iCurrentThumbnailIndex--;

            // Worked example: index 0 moves to -1, which becomes Count - 1, the last image.
            if (_iCurrentThumbnailIndex < 0)
                _iCurrentThumbnailIndex = _lstAvailableThumbnails.Count - 1;

            this.FirePropertyChanged("CurrentThumbnail");
        }

        public List<byte[]> GetAvailableThumbnails()
        {
            // Returns a copy, so changes to the result do not touch the internal list.
            return _lstAvailableThumbnails.ToList();
        }

        public byte[] CurrentThumbnail
        {
            get
            {
                this.InitializeThumbnail();

                // The list is empty only after ClearThumbnails, because building it always adds
                // one image.
                if (_lstAvailableThumbnails.Count > 0)
                    return _lstAvailableThumbnails[_iCurrentThumbnailIndex];

                return null;
            }
        }

        public bool HasMultipleThumbnails
        {
            get
            {
                this.InitializeThumbnail();
                // True only when images were added beyond the product or default one.
                return _lstAvailableThumbnails.Count > 1;
            }
        }
        #endregion
    }
}
