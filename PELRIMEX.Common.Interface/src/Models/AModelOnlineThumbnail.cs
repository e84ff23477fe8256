/*
 * Holds a thumbnail both as raw bytes and as a frozen WPF BitmapImage decoded from them. Callers
 * pass downloaded bytes to SetArrThumbnail, which stores them and decodes them at once. Assigning
 * Image raises PropertyChanged so bound views refresh. IsValid reports whether any image is
 * present, and AsArray and GetNewImageStreamInstance hand the stored bytes back. Subclasses supply
 * FailedUri, the location of a fallback image.
 */
using System.Windows.Media.Imaging;
using PELRIMEX.Core.Entities;
using System.IO;
using System.ComponentModel;
using PELRIMEX.Requirements;

namespace PELRIMEX.Common.Interface.Models
{
    public abstract class AModelOnlineThumbnail : IThumbnail, R0002, R0003, INotifyPropertyChanged
    {
        #region Fields
        private byte[] _arrThumbnail;
        private BitmapImage _objImage;
        #endregion

        #region Properties
        public abstract string FailedUri { get; }
        #endregion

        #region Constructors
        public AModelOnlineThumbnail()
        {

        }
        #endregion

        #region Private Methods
        private void LoadImage()
        {
            var objImage = new BitmapImage();

            using (Stream iStream = new MemoryStream(_arrThumbnail))
            {
                objImage.BeginInit();
                // OnLoad makes the bitmap read the whole stream during EndInit, so disposing the
                // MemoryStream at the end of the using block does not leave the image without
                // data.
                objImage.CacheOption = BitmapCacheOption.OnLoad;
                objImage.StreamSource = iStream;
                objImage.EndInit();
                // Freezing lets threads other than the decoding one use the bitmap, which matters
                // because SetArrThumbnail can be called from a worker thread.
                objImage.Freeze();
            }

            Image = objImage;
        }
        #endregion

        #region Public Methods
        public void SetArrThumbnail(byte[] arrThumb)
        {
            _arrThumbnail = arrThumb;
            LoadImage();
        }

        public BitmapImage Image
        {
            get
            {
                return _objImage;
            }
            set
            {
                _objImage = value;
                FirePropertyChanged("Image");
            }
        }

        public Stream GetNewImageStreamInstance()
        {
            // Each call wraps the same array in a new stream, so every caller gets its own read
            // position; a null array makes the MemoryStream constructor throw.
            return new MemoryStream(_arrThumbnail);
        }
        #endregion

        #region IThumbnail Members

        public bool IsValid()
        {
            // True once an image has been assigned, whether it was decoded from bytes or set as a
            // fallback image.
            return Image != null;
        }

        public byte[] AsArray()
        {
            return _arrThumbnail;
        }

        #endregion

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        protected void FirePropertyChanged(string sPropertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(sPropertyName));
            }
        }

        #endregion
    }
}
