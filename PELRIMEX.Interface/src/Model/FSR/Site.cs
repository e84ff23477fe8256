using System.Collections.Generic;

namespace PELRIMEX.Interface.Model.FSR
{
    /// <summary>
    /// A site of the FSR check: its name, description and construction type, the drawing objects
    /// (their ids) that belong to it, and its parameters.
    /// </summary>
    public class Site
    {
        #region Members
        private string _sName;
        private string _sDescription;
        private int _iSelectedConstructionType;
        /// <summary>
        /// Ids are kept as object, so any id type fits. The list is created here and exposed
        /// without a setter, so callers add and remove in place.
        /// </summary>
        private List<object> _lstElementsUniqueIds = new List<object>();
        /// <summary>
        /// Each site owns its own context from construction. The context cannot be replaced, only
        /// filled.
        /// </summary>
        private SiteContext _objContext = new SiteContext();
        #endregion

        #region Constructor
        public Site(string sName, string sDescription, int iSelectedConstructionType)
        {
            _sName = sName;
            _sDescription = sDescription;
            _iSelectedConstructionType = iSelectedConstructionType;
        }
        #endregion

        #region Properties
        public string Name
        {
            get { return _sName; }
            set { _sName = value; }
        }

        public string Description
        {
            get { return _sDescription; }
            set { _sDescription = value; }
        }

        public int SelectedConstructionType
        {
            get { return _iSelectedConstructionType; }
            set { _iSelectedConstructionType = value; }
        }

        public List<object> ElementsUniqueIds
        {
            get { return _lstElementsUniqueIds; }
        }

        public SiteContext Context
        {
            get { return _objContext; }
        }
        #endregion
    }
}
