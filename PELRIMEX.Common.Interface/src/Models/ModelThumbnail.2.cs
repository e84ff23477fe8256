/*
 * Holds a thumbnail's image bytes together with its item number, symbol type and electrical and
 * hydraulic flags. It implements INotifyPropertyChanged, but only the Number and ImageData setters
 * raise PropertyChanged. The SymbolType, IsElectrical and IsHydraulic setters only store the
 * value. RaisePropertyChanged is public, so a caller can notify about any property.
 */
using PELRIMEX.Common.Interface.Classes;
using PELRIMEX.Common.Interface.Models.Metro;
using System;
using System.ComponentModel;
using System.Linq.Expressions;

namespace PELRIMEX.Common.Interface.Models
{
    public class ModelThumbnail : INotifyPropertyChanged
    {
        #region Private members
        /// <summary>
        /// Stays null until ImageData is set, because the constructor does not assign it.
        /// </summary>
        private byte[] _arrImageData;
        private ItemNumber _objNumber;
        private string _sSymbolType;
        private bool _bIsElectrical;
        private bool _bIsHydraulic;
        #endregion

        #region Constructor
        /// <summary>
        /// The constructor writes the fields directly, so no PropertyChanged is raised for the
        /// initial values.
        /// </summary>
        public ModelThumbnail(ItemNumber objNumber)
        {
            _objNumber = objNumber;
            _sSymbolType = String.Empty;
            _bIsElectrical = false;
            _bIsHydraulic = false;
        }

        #endregion

        #region Public properties
        public ItemNumber Number
        {
            get => _objNumber;
            // The private setter means the number can only be replaced from inside this class.
            private set
            {
                _objNumber = value;
                // The notified name is taken from the x => x.Number expression rather than a
                // string literal.
                RaisePropertyChanged(ReflectOn<ModelThumbnail>.GetProperty(x => x.Number).Name);
            }
        }

        public byte[] ImageData
        {
            get => _arrImageData;
            set
            {
                _arrImageData = value;
                RaisePropertyChanged(ReflectOn<ModelThumbnail>.GetProperty(x => x.ImageData).Name);
            }
        }

        public string SymbolType
        {
            get => _sSymbolType;
            set
            {
                _sSymbolType = value;
            }
        }

        public bool IsElectrical
        {
            get => _bIsElectrical;
            set
            {
                _bIsElectrical = value;
            }
        }

        public bool IsHydraulic
        {
            get => _bIsHydraulic;
            set
            {
                _bIsHydraulic = value;
            }
        }
        #endregion

        #region INotifyPropertyChanged members
        public event PropertyChangedEventHandler PropertyChanged;
        public void RaisePropertyChanged(string sPropertyName)
        {
            // When no handler is subscribed, nothing is raised.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(sPropertyName));
            }
        }
        #endregion

    }
}
