/*
 * Takes a snapshot of a library option. The constructors look the option up through the service
 * manager, by number across the library or by display number within a group, and copy its values
 * into protected fields. A failed lookup leaves every copied field at its default, so Number is
 * null, which the finished-item code uses to detect a miss. A sub group is wrapped in a group
 * model from the product factory and exposed both as the interface and as the concrete model.
 */
using System.Collections.ObjectModel;
using PELRIMEX.Core.Entities;
using PELRIMEX.Core.Services;

namespace PELRIMEX.Core.FinishedProduct
{
    /// <summary>
    /// This entity is a model-only item. It embeds an <see cref="IOPTION"/>.
    /// </summary>
    public class FinishedOption : IOPTION, IIDSEntity
    {
        protected ILIBRARY _objLibrary;
        protected string _sNumber;
        protected string _sDisplayNumber;
        protected string _sDescription;
        protected ITEXTURE _objMainTexture;
        protected int _iColor;
        protected int _iColorR;
        protected int _iColorG;
        protected int _iColorB;
        protected ReadOnlyCollection<ITEXTURE_LAYER> _lstTextureLayers;
        protected FinishedOptionGroup _objSubGroupModel = null;

        public FinishedOption(ILIBRARY objLibrary, IOPTION_GROUP objGroup, string sOptionDisplayNumber)
        {
            // The library is stored even when the lookup fails, so Library is still set on a miss.
            IOPTION objOption = ServiceManager.Current.GetManager(objLibrary.Location).OptionServices.GetOption(objLibrary, objGroup, sOptionDisplayNumber);
            _objLibrary = objLibrary;
            if (objOption != null)
            {
                this.Initialize(objOption);
            }
        }

        public FinishedOption(ILIBRARY objLibrary, string sOptionNumber)
        {
            IOPTION objOption = ServiceManager.Current.GetManager(objLibrary.Location).OptionServices.GetOption(objLibrary, sOptionNumber);
            _objLibrary = objLibrary;
            if (objOption != null)
            {
                this.Initialize(objOption);
            }
        }

        /// <summary>
        /// Takes the library from the option itself and makes no lookup.
        /// </summary>
        public FinishedOption(IOPTION objOption)
        {
            _objLibrary = objOption.Library;
            this.Initialize(objOption);
        }

        private void Initialize(IOPTION objOption)
        {
            _sNumber = objOption.Number;
            _sDisplayNumber = objOption.DisplayNumber;
            _sDescription = objOption.Description;

            _iColor = objOption.Color;
            _iColorR = objOption.ColorR;
            _iColorG = objOption.ColorG;
            _iColorB = objOption.ColorB;

            // The texture and the layer collection are held by reference, so they are the same
            // instances as on the source option.
            _objMainTexture = objOption.MainTexture;
            _lstTextureLayers = objOption.TextureLayers;

            // Without a sub group the model stays null, and both SubGroup and SubGroupModel return
            // null.
            if (objOption.SubGroup != null)
            {
                _objSubGroupModel = ServiceManager.Current.EntitiesFactory.FinishedProductFactory.CreateGroup(objOption.SubGroup);
            }
        }

        #region Public methods
        /// <summary>
        /// Example: display number 12 and description Oak give '12 - Oak'; DisplayDescription
        /// returns the same text.
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0} - {1}", this.DisplayNumber, this.Description);
        }
        #endregion

        #region Public properties
        public ILIBRARY Library
        {
            get { return _objLibrary; }
        }

        public string Number
        {
            get { return _sNumber; }
        }

        public string DisplayNumber
        {
            get { return _sDisplayNumber; }
        }

        public string Description
        {
            get { return _sDescription; }
        }

        public int Color
        {
            get { return _iColor; }
        }

        public int ColorR
        {
            get { return _iColorR; }
        }

        public int ColorG
        {
            get { return _iColorG; }
        }

        public int ColorB
        {
            get { return _iColorB; }
        }

        public string DisplayDescription
        {
            get { return this.ToString(); }
        }

        public ReadOnlyCollection<ITEXTURE_LAYER> TextureLayers
        {
            get { return _lstTextureLayers; }
        }

        public IOPTION_GROUP SubGroup
        {
            get { return _objSubGroupModel; }
        }

        public ITEXTURE MainTexture
        {
            get { return _objMainTexture; }
        }

        public FinishedOptionGroup SubGroupModel
        {
            get { return _objSubGroupModel; }
        }
        #endregion
    }
}
