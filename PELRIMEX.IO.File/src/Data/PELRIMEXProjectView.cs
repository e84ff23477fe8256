/*
 * Describes a named view of a project with description, elevation, a floors string and an integer
 * type code, and reports an entity count through its project.
 */
namespace PELRIMEX.IO.File.Data
{
    public class PELRIMEXProjectView
    {
        private PELRIMEXProject _objProject = null;

        private string _sName = null;
        private string _sDescription = null;
        private double _dElevation = 0;
        /// <summary>
        /// Starts at -1 until Type is set.
        /// </summary>
        private int _iType = -1;

        private string _sFloors = null;

        /// <summary>
        /// Returns null for null input; otherwise copies name, description, elevation, type and
        /// floors into a new view that shares the original's project reference.
        /// </summary>
        public static PELRIMEXProjectView Clone(PELRIMEXProjectView objProjectView)
        {
            if (objProjectView == null)
                return null;

            PELRIMEXProjectView objProjectViewClone = new PELRIMEXProjectView(objProjectView.Name);
            
            objProjectViewClone._objProject = objProjectView._objProject;

            objProjectViewClone._sName = objProjectView._sName;
            objProjectViewClone._sDescription = objProjectView._sDescription;
            objProjectViewClone._dElevation = objProjectView._dElevation;
            objProjectViewClone._iType = objProjectView._iType;

            objProjectViewClone._sFloors = objProjectView._sFloors;

            return objProjectViewClone;
        }

        /// <summary>
        /// Sets only the name, leaving elevation 0, type -1, and description, floors and project
        /// null.
        /// </summary>
        public PELRIMEXProjectView(string sName)
        {
            _sName = sName;
        }

        public PELRIMEXProject Project
        {
            get { return _objProject; }
            set
            {
                _objProject = value;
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
        public double Elevation
        {
            get { return _dElevation; }
            set
            {
                _dElevation = value;
            }
        }
        /// <summary>
        /// Stored and returned as given, with no parsing of its contents.
        /// </summary>
        public string Floors
        {
            get
            {
                return _sFloors;
            }
            set
            {
                _sFloors = value;
            }
        }
        public int Type
        {
            get { return _iType; }
            set
            {
                _iType = value;
            }
        }
        /// <summary>
        /// Uses the length of the whole project's GetProducts array; with no Project assigned,
        /// reading it throws a NullReferenceException.
        /// </summary>
        public int Entities
        {
            get { return _objProject.GetProducts().Length; }
        }
    }
}
