using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using PELRIMEX.Core.Entities;

namespace PELRIMEX.Core.DAO.XmlDAO
{
    /// <summary>
    /// Default implementation of the IEDITABLE_OPTION_GROUP base class
    /// </summary>
    internal class XmlOptionGroup : IEDITABLE_OPTION_GROUP
    {
        /// <summary>
        /// The library that contains the option group
        /// </summary>
        protected ILIBRARY _objLibrary;
        /// <summary>
        /// The option group number
        /// </summary>
        protected string _sNumber;
        /// <summary>
        /// The option group name
        /// </summary>
        protected string _sName;
        /// <summary>
        /// The read-only list of texture layers
        /// </summary>
        private ReadOnlyCollection<ITEXTURE_LAYER> _lstReadOnlyTextureLayers;
        /// <summary>
        /// The editable list of texture layers
        /// </summary>
        private GenericDualList<IEDITABLE_TEXTURE_LAYER, ITEXTURE_LAYER> _lstEditableTextureLayers;
        /// <summary>
        /// The read-only list of options
        /// </summary>
        protected ReadOnlyCollection<IOPTION> _lstReadOnlyOptions;
        /// <summary>
        /// The editable list of options
        /// </summary>
        protected GenericDualList<IEDITABLE_OPTION, IOPTION> _lstEditableOptions;

        /// <summary>
        /// Initialize an instance of the class
        /// </summary>
        /// <param name="objLibrary">The library that contains the option group</param>
        public XmlOptionGroup(ILIBRARY objLibrary)
        {
            // Defaults run first; only the library is set here, and the number stays an empty
            // string.
            InitializeDefault();
            _objLibrary = objLibrary;
        }

        /// <summary>
        /// Initialize an instance of the class
        /// </summary>
        /// <param name="objLibrary">The library that contains the option group</param>
        /// <param name="sNumber">The option group number</param>
        public XmlOptionGroup(ILIBRARY objLibrary, string sNumber)
        {
            // Defaults run first, so the number assigned next replaces the empty string.
            InitializeDefault();

            _sNumber = sNumber;
            _objLibrary = objLibrary;
        }

        /// <summary>
        /// Initialize the object fields if the values are waited by default for them
        /// </summary>
        private void InitializeDefault()
        {
            _sNumber = string.Empty;
            _sName = string.Empty;

            // The read-only and editable option views share one list, so options added through
            // either interface appear in both.
            List<IOPTION> lstOptions = new List<IOPTION>();
            _lstReadOnlyOptions = new ReadOnlyCollection<IOPTION>(lstOptions);
            _lstEditableOptions = new GenericDualList<IEDITABLE_OPTION, IOPTION>(lstOptions);

            // Texture layers follow the same scheme, with one backing list behind both views.
            List<ITEXTURE_LAYER> lstTextureLayers = new List<ITEXTURE_LAYER>();
            _lstReadOnlyTextureLayers = new ReadOnlyCollection<ITEXTURE_LAYER>(lstTextureLayers);
            _lstEditableTextureLayers = new GenericDualList<IEDITABLE_TEXTURE_LAYER, ITEXTURE_LAYER>(lstTextureLayers);
        }

        /// <summary>
        /// Adds a object option at the end of the options list
        /// </summary>
        /// <param name="objOption">The option to add</param>
        public void AddOption(IEDITABLE_OPTION objOption)
        {
            // Appends to the shared list, so IOPTION_GROUP.Options sees the new option at once.
            _lstEditableOptions.Add(objOption);
        }
        /// <summary>
        /// Adds a object layer at the end of the layers list
        /// </summary>
        /// <param name="objLayer">The layer to add</param>
        public void AddLayer(IEDITABLE_TEXTURE_LAYER objLayer)
        {
            _lstEditableTextureLayers.Add(objLayer);
        }

        /// <summary>
        /// The library that contains the option group
        /// </summary>
        public ILIBRARY Library
        {
            get { return _objLibrary; }
        }
        /// <summary>
        /// The option group number
        /// </summary>
        public string Number
        {
            get { return _sNumber; }
            // Only code within the assembly can change the number, and equality relies on it.
            internal set { _sNumber = value; }
        }

        /// <summary>
        /// The option group name
        /// </summary>
        public string Name
        {
            get
            {
                return _sName;
            }
            set
            {
                _sName = value;
            }
        }
        #region IOPTION_GROUP interface implementation

        /// <summary>
        /// The editable list of options
        /// </summary>
        public IList<IEDITABLE_OPTION> Options
        {
            get
            {
                return _lstEditableOptions;
            }
        }
        /// <summary>
        /// The editable list of texture layers
        /// </summary>
        public IList<IEDITABLE_TEXTURE_LAYER> TextureLayers
        {
            get { return _lstEditableTextureLayers; }
        }

        /// <summary>
        /// The read-only list of texture layers
        /// </summary>
        ReadOnlyCollection<ITEXTURE_LAYER> IOPTION_GROUP.TextureLayers
        {
            get { return _lstReadOnlyTextureLayers; }
        }

        /// <summary>
        /// The readonly list of options
        /// </summary>
        ReadOnlyCollection<IOPTION> IOPTION_GROUP.Options
        {
            get
            {
                return _lstReadOnlyOptions;
            }
        }

        /// <summary>
        /// Override the equals method to have an affirmative results if the compared object is an IOPTION_GROUP and
        /// have the same Number
        /// </summary>
        /// <param name="objCompared">The object to compare</param>
        /// <returns>true if they are equals</returns>
        public override bool Equals(object objCompared)
        {
            // Groups match by Number alone, ignoring case, whatever the concrete type, so a
            // placeholder equals its loaded group.
            try
            {
                if (objCompared == null || !(objCompared is IOPTION_GROUP))
                {
                    return false;
                }
                IOPTION_GROUP objCompared2 = (IOPTION_GROUP)objCompared;
                // A null Number on either group is caught below and gives false.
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
            // The hash comes from the Number, ignoring case, so groups that Equals treats as equal
            // have the same hash code.
            return Number == null ? 0 : StringComparer.InvariantCultureIgnoreCase.GetHashCode(Number);
        }
        #endregion
    }
}
