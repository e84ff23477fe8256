/* Facilitates the administration of a Option.
 */

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using PELRIMEX.Core.Entities;
using PELRIMEX.Core.Requirements;

namespace PELRIMEX.Controller.Core.Entities
{
    /// <summary>
    /// A selectable option within a library. Its identity is its option number, compared ignoring
    /// case. Texture layers are kept in one list that is exposed both editable and read-only.
    /// </summary>
    public class PELRIMEX_OPTION : IEDITABLE_OPTION
    {
        #region Constants

        public const String G_S_TO_STRING_FORMAT = "{0} - {1}";

        public const Int32 G_I_DEFAULT_OPTION_COLOR = 256;
        public const Int32 G_I_DEFAULT_OPTION_R_COLOR = 0;
        public const Int32 G_I_DEFAULT_OPTION_G_COLOR = 0;
        public const Int32 G_I_DEFAULT_OPTION_B_COLOR = 0;

        #endregion

        #region Attributes

        protected ILIBRARY _objLibrary;

        private String _sOptionNumber;
        private String _sOptionDisplayNumber;
        private String _sDescription;
        private Int32 _iColor;
        private Int32 _iColorR;
        private Int32 _iColorG;
        private Int32 _iColorB;
        private ReadOnlyCollection<ITEXTURE_LAYER> _lstReadOnlyTextureLayers;
        private GenericDualList<IEDITABLE_TEXTURE_LAYER, ITEXTURE_LAYER> _lstEditableTextureLayers;
        private IEDITABLE_TEXTURE _objMainTexture;
        private IEDITABLE_OPTION_GROUP _objSubGroup;

        #endregion

        /// <summary>
        /// Constructol for object instance.
        /// </summary>
        /// <param name="objLibrary"></param>
        public PELRIMEX_OPTION(ILIBRARY objLibrary)
            : base()
        {
            // Defaults are applied first, so the library assignment below is not overwritten.
            InitializeDefault();

            _objLibrary = objLibrary;   //IR006
        }

        /// <summary>
        /// Constructor for Option object. Requires relevant data to enable easy creation via code.
        /// </summary>
        /// <param name="objLibrary">Library that the option belongs in or will belong in.</param>
        /// <param name="sOptionNumber">The unique number of the option within the library.</param>
        public PELRIMEX_OPTION(ILIBRARY objLibrary, String sOptionNumber)
            : base()
        {
            InitializeDefault();

            _objLibrary = objLibrary;
            // Set after InitializeDefault, because that method resets the number to an empty
            // string.
            _sOptionNumber = sOptionNumber;
        }

        /// <summary>
        /// Sets attributes to common default values.
        /// </summary>
        private void InitializeDefault()
        {
            _iColor = G_I_DEFAULT_OPTION_COLOR;
            _iColorR = G_I_DEFAULT_OPTION_R_COLOR;
            _iColorG = G_I_DEFAULT_OPTION_G_COLOR;
            _iColorB = G_I_DEFAULT_OPTION_B_COLOR;
            _sOptionNumber = String.Empty;
            _sOptionDisplayNumber = String.Empty;
            _sDescription = String.Empty;
            _objMainTexture = null;

            // The read-only collection and the editable list wrap the same source list. A layer
            // added through TextureLayers or AddLayer therefore appears in IOPTION.TextureLayers
            // as well.
            List<ITEXTURE_LAYER> lstSourceList = new List<ITEXTURE_LAYER>();
            _lstReadOnlyTextureLayers = new ReadOnlyCollection<ITEXTURE_LAYER>(lstSourceList);
            _lstEditableTextureLayers = new GenericDualList<IEDITABLE_TEXTURE_LAYER, ITEXTURE_LAYER>(lstSourceList);
        }

        /// <summary>
        /// Adds the given layer to this option.
        /// </summary>
        /// <param name="objLayer"></param>
        public void AddLayer(IEDITABLE_TEXTURE_LAYER objLayer)
        {
            // Adds without any duplicate check, so the same layer can be added more than once.
            _lstEditableTextureLayers.Add(objLayer);
        }

        public override Boolean Equals(Object objCompared)
        {
            try
            {
                // Returns false for null and for any object that is not an IOPTION.
                if (objCompared == null || !(objCompared is IOPTION))
                {
                    return false;
                }
                else
                {
                    IOPTION objCast = (IOPTION)objCompared;
                    // The match ignores case. A null Number on the other object throws, and the
                    // catch turns that into false.
                    return objCast.Number.Equals(this.Number, StringComparison.InvariantCultureIgnoreCase);
                }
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

        public override Int32 GetHashCode()
        {
            return _sOptionNumber == null ? 0 : StringComparer.InvariantCultureIgnoreCase.GetHashCode(_sOptionNumber);
        }

        public override String ToString()
        {
            // For example, display number "A1" with description "Red" gives "A1 - Red". Number is
            // not used in this text.
            return String.Format(G_S_TO_STRING_FORMAT, _sOptionDisplayNumber, _sDescription);
        }

        #region Property Methods

        /// <summary>
        /// Gets the library in which this option resides.
        /// 
        /// PELRIMEX-MR-xxx-00x Library Option Requirements
        /// </summary>
        public ILIBRARY Library
        {
            get { return _objLibrary; }
        }

        /// <summary>
        /// Sets or gets the unique number value for this option instance. 
        /// 
        /// PELRIMEX-MR-xxx-010 Library Option Number
        /// </summary>
        public String Number
        {
            get { return _sOptionNumber; }
            // The setter is internal, so only this assembly can change an option's identity.
            internal set { _sOptionNumber = value; }
        }

        /// <summary>
        /// Sets or gets the display value for the number.
        /// </summary>
        public String DisplayNumber
        {
            get { return _sOptionDisplayNumber; }
            set { _sOptionDisplayNumber = value; }
        }

        /// <summary>
        /// Sets or gets the description value of the option.
        /// </summary>
        public String Description
        {
            get { return _sDescription; }
            set { _sDescription = value; }
        }

        /// <summary>
        /// Sets or gets the color value of this option instance.
        /// </summary>
        public Int32 Color
        {
            get { return _iColor; }
            set { _iColor = value; }
        }

        public Int32 ColorR
        {
            get { return _iColorR; }
            set { _iColorR = value; }
        }
        public Int32 ColorG
        {
            get { return _iColorG; }
            set { _iColorG = value; }
        }
        public Int32 ColorB
        {
            get { return _iColorB; }
            set { _iColorB = value; }
        }

        /// <summary>
        /// Sets or gets the main texture info for this option.
        /// </summary>
        public IEDITABLE_TEXTURE MainTexture
        {
            get { return _objMainTexture; }
            set { _objMainTexture = value; }
        }

        /// <summary>
        /// Sets or gets the sub group that contains this option.
        /// </summary>
        public IEDITABLE_OPTION_GROUP SubGroup
        {
            get { return _objSubGroup; }
            set { _objSubGroup = value; }
        }

        /// <summary>
        /// Gets the list of texture layers that apply to this option.
        /// </summary>
        public IList<IEDITABLE_TEXTURE_LAYER> TextureLayers
        {
            // Returns the editable wrapper. Changes made through it show up in the read-only
            // IOPTION.TextureLayers.
            get { return _lstEditableTextureLayers; }
        }

        #region IOPTION Members

        ITEXTURE IOPTION.MainTexture
        {
            get { return _objMainTexture; }
        }

        IOPTION_GROUP IOPTION.SubGroup
        {
            get { return _objSubGroup; }
        }

        ReadOnlyCollection<ITEXTURE_LAYER> IOPTION.TextureLayers
        {
            get { return _lstReadOnlyTextureLayers; }
        }

        #endregion
        #endregion
    }
}
