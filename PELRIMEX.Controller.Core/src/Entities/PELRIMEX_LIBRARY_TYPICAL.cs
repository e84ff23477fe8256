/* Entity behavior and state.
 */

using System;
 using PELRIMEX.Core.Services;

using PELRIMEX.Core.Entities;
using PELRIMEX.Core.Requirements;

namespace PELRIMEX.Controller.Core.Entities
{
    /// <summary>
    /// A catalogue item in a library. Its Identifier is its Number, which starts as a new GUID.
    /// Project and Thumbnail start null.
    /// </summary>
    public class PELRIMEX_LIBRARY_TYPICAL : IEDITABLE_TYPICAL
    {
        private ILIBRARY _objLibrary;
        private String _sNumber;
        private String _sName;
        private String _sDescription;
        private IThumbnail _objThumbnail;
        private IProject _objProject;
        private PELRIMEX_LIBRARY_TYPICAL_EXTENDED_PROPERTIES_MANAGER _objExtendedProperties;
        private PELRIMEX_LIBRARY_TYPICAL_GRAPHICS _objGraphics;

        /// <summary>
        /// Initializes a new instance of the Typical class.
        /// </summary>
        /// <param name="objLibrary"></param>
        public PELRIMEX_LIBRARY_TYPICAL(ILIBRARY objLibrary)
        {
            _objLibrary = objLibrary;
            // The library is assigned before the managers are created, so it is already set when
            // they receive this instance.
            InitializeAttributes();
        }

        /// <summary>
        /// Sets all attributes to default values.
        /// </summary>
        private void InitializeAttributes()
        {
            // Gives each new typical a distinct number until the setter replaces it.
            _sNumber = Guid.NewGuid().ToString();
            _sName = String.Empty;
            _sDescription = String.Empty;
            _objThumbnail = null;
            // Both managers are handed this instance, so they belong to this typical only.
            _objExtendedProperties = new PELRIMEX_LIBRARY_TYPICAL_EXTENDED_PROPERTIES_MANAGER(this);
            _objGraphics = new PELRIMEX_LIBRARY_TYPICAL_GRAPHICS(this);
        }

        /// <summary>
        /// The master library that maintains the state for the lifecycle operations of this instance.
        /// 
        /// PELRIMEX-MR-xxx-021 Library Typical
        /// </summary>
        public ILIBRARY Library
        {
            get
            {
                return _objLibrary;
            }
        }

        /// <summary>
        /// The unique number that identifies this typical.
        /// 
        /// PELRIMEX-MR-xxx-022 Library Typical Number
        /// </summary> 
        public String Number
        {
            get
            {
                return _sNumber;
            }
            set
            {
                // The setter has no check. Because Identifier returns Number, this also changes
                // the item's identifier.
                _sNumber = value;
            }
        }

        /// <summary>
        /// The name of the typical.
        /// 
        /// PELRIMEX-MR-xxx-021 Library Typical
        /// </summary>
        public String Name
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

        /// <summary>
        /// The description of the typical.
        /// 
        /// PELRIMEX-MR-xxx-021 Library Typical
        /// </summary>
        public String Description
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
        /// The thumbnail related to the typical.
        /// 
        /// PELRIMEX-MR-xxx-028 Library Typical Thumbnails.
        /// </summary>
        public IThumbnail Thumbnail
        {
            get
            {
                return _objThumbnail;
            }
            set
            {
                _objThumbnail = value;
            }
        }

        public IProject Project
        {
            get
            {
                return _objProject;
            }
            set
            {
                _objProject = value;
            }
        }

        public IEDITABLE_LIBRARY_TYPICAL_EXTENDED_PROPERTIES_MANAGER ExtendedProperties
        {
            get
            {
                return _objExtendedProperties;
            }
        }

        #region ILIBRARY_TYPICAL Members

        ILIBRARY_TYPICAL_EXTENDED_PROPERTIES_MANAGER ILIBRARY_TYPICAL.ExtendedProperties
        {
            get { return _objExtendedProperties; }
        }

        public IEDITABLE_LIBRARY_TYPICAL_GRAPHICS Graphics
        {
            get { return _objGraphics; }
        }
        ILIBRARY_TYPICAL_GRAPHICS ILIBRARY_TYPICAL.Graphics
        {
            get { return _objGraphics; }
        }
        #endregion

        #region ILIBRARY_ITEM Members

        public String Identifier
        {
            // Always the same as Number.
            get { return this.Number; }
        }

        public String EntityType
        {
            // The same type string for every typical.
            get { return LibraryTypicalServices.CONST_S_LIBRARY_ITEM_TYPE; }
        }

        #endregion
    }
}
