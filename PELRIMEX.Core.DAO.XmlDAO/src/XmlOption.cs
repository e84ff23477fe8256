using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using PELRIMEX.Core.Entities;

namespace PELRIMEX.Core.DAO.XmlDAO
{
    /// <summary>
    /// Default implementation of the IEDITABLE_OPTION base class
    /// </summary>
    internal class XmlOption : IEDITABLE_OPTION
    {
        /// <summary>
        /// The format string used to format the ToString method
        /// </summary>
        public const string G_S_TO_STRING_FORMAT = "{0} - {1}";
        /// <summary>
        /// The default color of the option
        /// </summary>
        public const int G_I_DEFAULT_OPTION_COLOR = 256;
        /// <summary>
        /// The default RGB color of the option (red)
        /// </summary>
        public const int G_I_DEFAULT_OPTION_R_COLOR = 0;
        /// <summary>
        /// The default RGB color of the option (green)
        /// </summary>
        public const int G_I_DEFAULT_OPTION_G_COLOR = 0;
        /// <summary>
        /// The default RGB color of the option (blue)
        /// </summary>
        public const int G_I_DEFAULT_OPTION_B_COLOR = 0;
        /// <summary>
        /// The library that contains the option
        /// </summary>
        protected ILIBRARY _objLibrary;
        /// <summary>
        /// The option number
        /// </summary>
        private string _sOptionNumber;
        /// <summary>
        /// The option display number
        /// </summary>
        private string _sOptionDisplayNumber;
        /// <summary>
        /// The option description
        /// </summary>
        private string _sDescription;
        /// <summary>
        /// The option color
        /// </summary>
        private int _iColor;
        /// <summary>
        /// The option color (red)
        /// </summary>
        private int _iColorR;
        /// <summary>
        /// The option color (green)
        /// </summary>
        private int _iColorG;
        /// <summary>
        /// The option color (blue)
        /// </summary>
        private int _iColorB;
        /// <summary>
        /// The read-only list of texture layers
        /// </summary>
        private ReadOnlyCollection<ITEXTURE_LAYER> _lstReadOnlyTextureLayers;
        /// <summary>
        /// The editable list of texture layers
        /// </summary>
        private GenericDualList<IEDITABLE_TEXTURE_LAYER, ITEXTURE_LAYER> _lstEditableTextureLayers;

        /// <summary>
        /// The main texture of the option
        /// </summary>
        private IEDITABLE_TEXTURE _objMainTexture;
        /// <summary>
        /// The subgroup of the option
        /// </summary>
        private IEDITABLE_OPTION_GROUP _objSubGroup;

        /// <summary>
        /// Initialize an instance of the class
        /// </summary>
        /// <param name="objLibrary">The library that contains option</param>
        internal XmlOption(ILIBRARY objLibrary)
        {
            // Defaults are set first, so the library passed in is the only field this constructor
            // overrides; the number stays an empty string.
            InitializeDefault();
            _objLibrary = objLibrary;
        }
        /// <summary>
        /// Initialize an instance of the class
        /// </summary>
        /// <param name="objLibrary">The library that contains option</param>
        /// <param name="sOptionNumber">The option number</param>
        internal XmlOption(ILIBRARY objLibrary, string sOptionNumber)
        {
            // Defaults are set first, so the number assigned below replaces the empty string that
            // InitializeDefault leaves in place.
            InitializeDefault();

            _objLibrary = objLibrary;
            _sOptionNumber = sOptionNumber;
        }

        /// <summary>
        /// Initialize the object fields if the values are waited by default for them
        /// </summary>
        private void InitializeDefault()
        {
            _iColor = G_I_DEFAULT_OPTION_COLOR;
            _iColorR = G_I_DEFAULT_OPTION_R_COLOR;
            _iColorG = G_I_DEFAULT_OPTION_G_COLOR;
            _iColorB = G_I_DEFAULT_OPTION_B_COLOR;
            _sOptionNumber = string.Empty;
            _sOptionDisplayNumber = string.Empty;
            _sDescription = string.Empty;
            _objMainTexture = null;

            // Both wrappers share this one backing list, so a layer added through the editable
            // list is visible at once through the read-only list returned by
            // IOPTION.TextureLayers.
            List<ITEXTURE_LAYER> lstTextureLayers = new List<ITEXTURE_LAYER>();
            _lstReadOnlyTextureLayers = new ReadOnlyCollection<ITEXTURE_LAYER>(lstTextureLayers);
            _lstEditableTextureLayers = new GenericDualList<IEDITABLE_TEXTURE_LAYER, ITEXTURE_LAYER>(lstTextureLayers);
        }

        /// <summary>
        /// Adds a object layer at the end of the layers list
        /// </summary>
        /// <param name="objLayer">The layer to add</param>
        public void AddLayer(IEDITABLE_TEXTURE_LAYER objLayer)
        {
            // Appends through the editable wrapper; the shared backing list keeps both views in
            // step.
            _lstEditableTextureLayers.Add(objLayer);
        }

        /// <summary>
        /// Override the equals method to have an affirmative results if the compared object is an IOPTION and have
        /// the same Number
        /// </summary>
        /// <param name="objCompared">The object to compare</param>
        /// <returns>true if they are equals</returns>
        public override bool Equals(object objCompared)
        {
            // Any option type matches as long as its Number matches, ignoring case, so a
            // placeholder and a fully loaded option with the same number compare equal.
            try
            {
                // Null or non-IOPTION input gives false rather than an exception.
                if (objCompared == null || !(objCompared is IOPTION))
                {
                    return false;
                }
                IOPTION objCompared2 = (IOPTION)objCompared;
                // A null Number on the other option raises NullReferenceException here, which is
                // caught below and gives false.
                return objCompared2.Number.Equals(Number, StringComparison.InvariantCultureIgnoreCase);
            }
            catch (NullReferenceException)
            {
                return false;
            }
            catch (InvalidCastException)
            {
                return false;
            }
        }

        /// <summary>
        /// Override the GetHashCode methode to make sure two objects (even of the same instance) have the same HashCode
        /// </summary>
        /// <returns>The object hash code</returns>
        public override int GetHashCode()
        {
            // The hash comes from Number, ignoring case, so two instances that Equals treats as
            // equal share a hash code.
            return _sOptionNumber == null ? 0 : StringComparer.InvariantCultureIgnoreCase.GetHashCode(_sOptionNumber);
        }

        /// <summary>
        /// Redefine the ToString methode to make it easier to select an option in ComboBox for example
        /// </summary>
        /// <returns>The string representation of the option</returns>
        public override string ToString()
        {
            // Uses the display number rather than Number; for display number "A1" and description
            // "Red" this gives "A1 - Red".
            return string.Format(G_S_TO_STRING_FORMAT, _sOptionDisplayNumber, _sDescription);
        }

        /// <summary>
        /// The library that contains option
        /// </summary>
        public ILIBRARY Library
        {
            get { return _objLibrary; }
        }
        /// <summary>
        /// The option number
        /// </summary>
        public string Number
        {
            get { return _sOptionNumber; }
            // Only code within the assembly can change the number, and Equals depends on it.
            internal set { _sOptionNumber = value; }
        }

        /// <summary>
        /// The option display number
        /// </summary>
        public string DisplayNumber
        {
            get
            {
                return _sOptionDisplayNumber;
            }
            set
            {
                _sOptionDisplayNumber = value;
            }
        }
        /// <summary>
        /// The option description
        /// </summary>
        public string Description
        {
            get
            {
                return _sDescription;
            }
            set
            {
                _sDescription = value;
            }
        }
        /// <summary>
        /// The option color
        /// </summary>
        public int Color
        {
            get
            {
                return _iColor;
            }
            set
            {
                _iColor = value;
            }
        }
        /// <summary>
        /// The option color (red)
        /// </summary>
        public int ColorR
        {
            get
            {
                return _iColorR;
            }
            set
            {
                _iColorR = value;
            }
        }
        /// <summary>
        /// The option color (green)
        /// </summary>
        public int ColorG
        {
            get
            {
                return _iColorG;
            }
            set
            {
                _iColorG = value;
            }
        }
        /// <summary>
        /// The option color (blue)
        /// </summary>
        public int ColorB
        {
            get
            {
                return _iColorB;
            }
            set
            {
                _iColorB = value;
            }
        }
        /// <summary>
        /// The main texture of the option
        /// </summary>
        public IEDITABLE_TEXTURE MainTexture
        {
            get
            {
                return _objMainTexture;
            }
            set
            {
                _objMainTexture = value;
            }
        }

        /// <summary>
        /// The subgroup of the option
        /// </summary>
        public IEDITABLE_OPTION_GROUP SubGroup
        {
            get
            {
                return _objSubGroup;
            }
            set
            {
                _objSubGroup = value;
            }
        }

        /// <summary>
        /// The editable list of texture layers
        /// </summary>
        public IList<IEDITABLE_TEXTURE_LAYER> TextureLayers
        {
            // Returns the editable view of the same list that IOPTION.TextureLayers exposes
            // read-only.
            get { return _lstEditableTextureLayers; }
        }

        #region IOption implementation

        /// <summary>
        /// The main texture of the option
        /// </summary>
        ITEXTURE IOPTION.MainTexture
        {
            // The explicit interface members hand out the same objects as the editable properties,
            // typed through the read-only interfaces.
            get { return _objMainTexture; }
        }

        /// <summary>
        /// The subgroup of the option
        /// </summary>
        IOPTION_GROUP IOPTION.SubGroup
        {
            get { return _objSubGroup; }
        }

        /// <summary>
        /// The read-only list of texture layers
        /// </summary>
        ReadOnlyCollection<ITEXTURE_LAYER> IOPTION.TextureLayers
        {
            // This collection wraps the shared list, so later additions appear in it without the
            // collection being rebuilt.
            get { return _lstReadOnlyTextureLayers; }
        }

        #endregion
    }
}
