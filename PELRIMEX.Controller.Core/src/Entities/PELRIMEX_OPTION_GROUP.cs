/* Contains the entity behavior and state of an OptionGroup.
 */

using System;
 using System.Collections.Generic;
 using System.Collections.ObjectModel;

using PELRIMEX.Core.Entities;
using PELRIMEX.Core.Requirements;

namespace PELRIMEX.Controller.Core.Entities
{
    /// <summary>
    /// A numbered group of options with its own texture layers. Its identity is the group number,
    /// compared ignoring case.
    /// </summary>
    public class PELRIMEX_OPTION_GROUP : IEDITABLE_OPTION_GROUP
    {
        
        #region Attributes

        protected ILIBRARY _objLibrary;
        protected String _sNumber;
        protected String _sName;
        private ReadOnlyCollection<ITEXTURE_LAYER> _lstReadOnlyTextureLayers;
        private GenericDualList<IEDITABLE_TEXTURE_LAYER, ITEXTURE_LAYER> _lstEditableTextureLayers;
        protected ReadOnlyCollection<IOPTION> _lstReadOnlyOptions;
        protected GenericDualList<IEDITABLE_OPTION, IOPTION> _lstEditableOptions;

        #endregion

        public PELRIMEX_OPTION_GROUP(ILIBRARY objLibrary)
        {
            InitializeDefault();

            _objLibrary = objLibrary; //IR005
        }

        public PELRIMEX_OPTION_GROUP(ILIBRARY objLibrary, String sNumber)
        {
            InitializeDefault();

            // Set after InitializeDefault, because that method resets the number to an empty
            // string.
            _sNumber = sNumber;
            _objLibrary = objLibrary; //IR005
        }

        /// <summary>
        /// Initializes attributes to common default values.
        /// </summary>
        private void InitializeDefault()
        {
            _sNumber = String.Empty;
            _sName = String.Empty;
            // Each read-only collection and its editable list share one source list, so additions
            // through either editable path are visible through the IOPTION_GROUP members.
            List<IOPTION> lstSourceOptions = new List<IOPTION>();
            _lstReadOnlyOptions = new ReadOnlyCollection<IOPTION>(lstSourceOptions);
            _lstEditableOptions = new GenericDualList<IEDITABLE_OPTION, IOPTION>(lstSourceOptions);

            List<ITEXTURE_LAYER> lstSourceList = new List<ITEXTURE_LAYER>();
            _lstReadOnlyTextureLayers = new ReadOnlyCollection<ITEXTURE_LAYER>(lstSourceList);
            _lstEditableTextureLayers = new GenericDualList<IEDITABLE_TEXTURE_LAYER, ITEXTURE_LAYER>(lstSourceList);
        }

        /// <summary>
        /// Adds the option to the sub groups of this group.
        /// 
        /// PELRIMEX-MR-xxx-006 Library Option Configuration
        /// </summary>
        /// <param name="objOption"></param>
        public void AddOption(IEDITABLE_OPTION objOption)
        {
            // Options are appended without any duplicate check. The option's SubGroup is not set
            // here.
            _lstEditableOptions.Add(objOption);
        }

        /// <summary>
        /// Adds the given layer to this option group.
        /// </summary>
        /// <param name="objLayer"></param>
        public void AddLayer(IEDITABLE_TEXTURE_LAYER objLayer)
        {
            _lstEditableTextureLayers.Add(objLayer);
        }

        #region Property Methods

        /// <summary>
        /// Gets the library that this optionGroup resides in (or will reside in, first time registered in the Library)
        /// 
        /// PELRIMEX-MR-xxx-004 Library Option Group Numbering
        /// </summary>
        public ILIBRARY Library
        {
            get { return _objLibrary; }
        }

        /// <summary>
        /// Gets the unique number identifier for the optionGroup instance
        /// 
        /// PELRIMEX-MR-xxx-004 Library Option Group Numbering
        /// </summary>
        public String Number
        {
            get { return _sNumber; }
            // The setter is internal, so only this assembly can renumber a group.
            internal set { _sNumber = value; }
        }

        /// <summary>
        /// Sets or gets the name value associated with the optionGroup instance
        /// </summary>
        public String Name
        {
            get { return _sName; }
            set { _sName = value; }
        }

        /// <summary>
        /// Sets or gets the list of options that apply to this group.
        /// </summary>
        public IList<IEDITABLE_OPTION> Options
        {
            get { return _lstEditableOptions; }
        }

        public IList<IEDITABLE_TEXTURE_LAYER> TextureLayers
        {
            get { return _lstEditableTextureLayers; }
        }

        #region IOPTION_GROUP Members
        ReadOnlyCollection<ITEXTURE_LAYER> IOPTION_GROUP.TextureLayers
        {
            get { return _lstReadOnlyTextureLayers; }
        }

        ReadOnlyCollection<IOPTION> IOPTION_GROUP.Options
        {
            get { return _lstReadOnlyOptions; }
        }
        #endregion

        #endregion

        public override Boolean Equals(Object objCompared)
        {
            try
            {
                // Returns false for null and for any object that is not an IOPTION_GROUP.
                if (objCompared == null || !(objCompared is IOPTION_GROUP))
                {
                    return false;
                }
                else
                {
                    IOPTION_GROUP objCast = (IOPTION_GROUP)objCompared;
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
            return _sNumber == null ? 0 : StringComparer.InvariantCultureIgnoreCase.GetHashCode(_sNumber);
        }
    }
}
