/*
 * Describes a named project group with an editable description and a link back to its owning
 * project; the name is fixed once the constructor sets it.
 */
namespace PELRIMEX.IO.File.Data
{
    public class PELRIMEXProjectGroup
    {
        private PELRIMEXProject _objProject = null;

        private string _sName = null;
        private string _sDescription = null;

        /// <summary>
        /// Returns null for null input; otherwise a new group with the same name and description
        /// that refers to the same project object rather than a copy of it.
        /// </summary>
        public static PELRIMEXProjectGroup Clone(PELRIMEXProjectGroup objProjectGroup)
        {
            if (objProjectGroup == null)
                return null;

            PELRIMEXProjectGroup objProjectGroupClone = new PELRIMEXProjectGroup(objProjectGroup.Name);

            objProjectGroupClone._objProject = objProjectGroup._objProject;
            
            objProjectGroupClone._sName = objProjectGroup._sName;
            objProjectGroupClone._sDescription = objProjectGroup._sDescription;
       
            return objProjectGroupClone;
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
        }
        public string Description
        {
            get { return _sDescription; }
            set
            {
                _sDescription = value;
            }
        }
        public PELRIMEXProjectGroup(string sName)
        {
            _sName = sName;
        }
    }
}
