/*
 * Pairs an image with a text tag for display. Only a change to Tag is announced through
 * PropertyChanged; replacing Bitmap raises nothing, so a view bound to Bitmap isn't told about a
 * new image. Both values start as passed to the constructor, and a null tag argument replaces the
 * empty-string default.
 */
using System.ComponentModel;
using System.Drawing;
using PELRIMEX.Common;
using PELRIMEX.Common.Interface.Classes;

namespace PELRIMEX.Common.Interface.Models
{
    public class ModelThumbnail : INotifyPropertyChanged
    {
        #region Fields

        private Image _bitmap;
        private string _sTag = string.Empty;

        #endregion

        #region Constructor

        public ModelThumbnail(Image bitmap, string sTag)
        {
            _bitmap = bitmap;
            _sTag = sTag;
        }

        #endregion

        #region Properties

        public Image Bitmap
        {
            get
            {
                return _bitmap;
            }
            set
            {
                _bitmap= value;
            }
        }

        public string Tag
        {
            get
            {
                return _sTag;
            }
            set
            {
                _sTag = value;

                RaisePropertyChanged(ReflectOn<ModelThumbnail>.GetProperty(x => x.Tag).Name);
            }
        }

        #endregion

        #region Events

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region Methods

        /// <summary>
        /// Protected, so only this class or a subclass can raise the event.
        /// </summary>
        protected void RaisePropertyChanged(string sPropertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(sPropertyName));
        }

        #endregion
    }
}
