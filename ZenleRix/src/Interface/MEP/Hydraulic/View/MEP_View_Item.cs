using System;
using System.ComponentModel;
using System.Windows.Media.Imaging;
using System.Windows;
using System.Windows.Interop;
using System.Runtime.InteropServices;
using System.Drawing;

namespace ZenleRix.Interface.MEP.Hydraulic.View
{
    /// <summary>
    /// Implements basic support for GUI data binding
    /// </summary>
    public class MEP_View_Item : INotifyPropertyChanged
    {
        #region Fields

        /// <summary>
        /// One thumbnail entry in the view picker.
        /// </summary>
        ViewType _enType;
        Bitmap _imgThumbnail;

        #endregion

        #region Imported Functions
        /// <summary>
        /// Frees the GDI handle created by GetHbitmap; the garbage collector does not release it.
        /// </summary>
        [DllImport("gdi32.dll")]
        public static extern bool DeleteObject(IntPtr hObject);
        #endregion

        #region Constructors

        /// <summary>
        /// Create a new view item
        /// </summary>
        /// <param name="enType">View type</param>
        /// <param name="imgThumbnail">Thumbnail image</param>
        public MEP_View_Item(ViewType enType, Bitmap imgThumbnail)
        {
            _enType = enType;
            _imgThumbnail = imgThumbnail;
        }

        #endregion

        #region Public Properties

        public ViewType View_Type 
        { 
            get { return _enType; }
            set 
            { 
                _enType = value; 
                FirePropertyChanged("View_Type");
                // Name is derived from the view type, so it changes whenever View_Type does.
                FirePropertyChanged("Name");
            }
        }

        /// <summary>
        /// Gets the view type name
        /// </summary>
        public string Name
        {
            get { return this._enType.ToString(); }
        }

        /// <summary>
        /// Gets the thumbnail property
        /// </summary>
        public Bitmap Thumbnail
        {
            set
            {
                _imgThumbnail = value;
                FirePropertyChanged("Thumbnail");
            }
            get { return _imgThumbnail; }
        }

        /// <summary>
        /// Gets an image object form the thumbnail property
        /// that can be bound to a GUI
        /// </summary>
        public BitmapSource ImageToShow
        {
            // Converts on every read, so each binding refresh creates a new BitmapSource.
            get 
            {
                return ConvertBitmapToBitmapImage(_imgThumbnail); 
            }
        }
        #endregion


        /// <summary>
        /// CreateBitmapSourceFromHBitmap copies the pixels, so the HBITMAP can be deleted in
        /// finally without breaking the returned image.
        /// </summary>
        private BitmapSource ConvertBitmapToBitmapImage(Bitmap bitmap)
        {
            IntPtr hBitmap = bitmap.GetHbitmap();


            try
            {
                BitmapSource bitmapSource = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(
                                             hBitmap,
                                             IntPtr.Zero,
                                             Int32Rect.Empty,
                                             BitmapSizeOptions.FromEmptyOptions());

                
                return bitmapSource;

            }
            finally
            {
                DeleteObject(hBitmap);
            }
        }

        #region INotifyPropertyChanged Members

        /// <summary>
        /// This is raised when a public property is changed
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Fire the PropertyChanged event
        /// </summary>
        /// <param name="sPropertyName"></param>
        protected void FirePropertyChanged(string sPropertyName)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(sPropertyName));
        }
        #endregion
    }
}
