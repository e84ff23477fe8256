/*
 * Describes a named project phase with an editable description and a reference to its project; the
 * name can only be set through the constructor.
 */
namespace PELRIMEX.IO.File.Data
{
    public class PELRIMEXProjectPhase
    {
        private PELRIMEXProject _objProject = null;

        private string _sName = null;
        private string _sDescription = null;

        /// <summary>
        /// Returns null for null input; otherwise a new phase with the same name and description
        /// that shares the original's project reference.
        /// </summary>
        public static PELRIMEXProjectPhase Clone(PELRIMEXProjectPhase objProjectPhase)
        {
            if (objProjectPhase == null)
                return null;

            PELRIMEXProjectPhase objProjectPhaseClone = new PELRIMEXProjectPhase(objProjectPhase.Name);

            objProjectPhaseClone._objProject = objProjectPhase._objProject;

            objProjectPhaseClone._sName = objProjectPhase._sName;
            objProjectPhaseClone._sDescription = objProjectPhase._sDescription;

            return objProjectPhaseClone;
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
        public PELRIMEXProjectPhase(string sName)
        {
            _sName = sName;
        }
    }
}
