/*
 * Describes a room in a project, identified by a GUID, with name, description, ceiling height and
 * links to its project and view. Rooms start with empty texts and a 2.8 ceiling height, and
 * Entities reads its count from the linked project.
 */
namespace PELRIMEX.IO.File.Data
{
    public class PELRIMEXProjectRoom
    {
        private PELRIMEXProject _objProject = null;

        private PELRIMEXProjectView _objProjectView = null;

        private System.Guid _oGuid;

        private string _sName = null;

        private string _sDescription = null;
        private double _dCeilingHeight = 0;

        /// <summary>
        /// Returns null for null input. The clone keeps the original's GUID, project, texts and
        /// ceiling height, so both report the same identity; its ProjectView is not copied and
        /// stays null.
        /// </summary>
        public static PELRIMEXProjectRoom Clone(PELRIMEXProjectRoom objProjectRoom)
        {
            if (objProjectRoom == null)
                return null;

            PELRIMEXProjectRoom objProjectRoomClone = new PELRIMEXProjectRoom();

            objProjectRoomClone._oGuid = objProjectRoom._oGuid;
            objProjectRoomClone._objProject = objProjectRoom._objProject;

            objProjectRoomClone._sName = objProjectRoom._sName;

            objProjectRoomClone._sDescription = objProjectRoom._sDescription;
            objProjectRoomClone._dCeilingHeight = objProjectRoom._dCeilingHeight;

            return objProjectRoomClone;
        }

        public PELRIMEXProjectRoom()
        {
            _oGuid = System.Guid.NewGuid();

            _sName = string.Empty;

            _sDescription = string.Empty;
            _dCeilingHeight = 2.8;
        }
        /// <summary>
        /// Parses the text with the System.Guid constructor, which throws for null or badly
        /// formatted input before any other field is set.
        /// </summary>
        public PELRIMEXProjectRoom(string sGuid)
        {
            _oGuid = new System.Guid(sGuid);

            _sName = string.Empty;

            _sDescription = string.Empty;
            _dCeilingHeight = 2.8;
        }
        public System.Guid Guid
        {
            get { return _oGuid; }
        }
        public PELRIMEXProject Project
        {
            get { return _objProject; }
            set
            {
                _objProject = value;
            }
        }

        public PELRIMEXProjectView ProjectView
        {
            get { return _objProjectView; }
            set
            {
                _objProjectView = value;
            }
        }

        public string Name
        {
            get { return _sName; }
            set
            {
                _sName = value;
            }
        }

        public string Description
        {
            get { return _sDescription; }
            set
            {
                _sDescription = value;
            }
        }
        public double CeilingHeight
        {
            get 
            { 
                return _dCeilingHeight; 
            }
            set
            {
                _dCeilingHeight = value;
            }
        }
        /// <summary>
        /// Returns the length of the project's GetProducts array, not a count filtered to this
        /// room; Project must be set, or reading this throws.
        /// </summary>
        public int Entities
        {
            get { return _objProject.GetProducts().Length; }
        }
    }
}
