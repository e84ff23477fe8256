namespace PELRIMEX.Interface.Model.FSR
{
    /// <summary>
    /// One drawing object offered by the BIM filter, with the building and site it belongs to, its
    /// elevation and its handle; ObjItem is the drawing object itself.
    /// </summary>
    public class BimFilItem
    {
        #region Members
        private BimFilItem_TYPE _enumType;
        private string _sParentBuildName;
        private string _sParentSiteName;
        private string _sElevation;
        private string _sHandleSketch;
        private object _objItem = null;
        private bool _bIsSelected = false;
        #endregion

        #region Constructor
        public BimFilItem(BimFilItem_TYPE enumType, string sParentBuildName, string sParentSiteName, string sElevation, string sHandleSketch)
        {
            _enumType = enumType;
            _sParentBuildName = sParentBuildName;
            _sParentSiteName = sParentSiteName;
            _sElevation = sElevation;
            _sHandleSketch = sHandleSketch;
        }
        #endregion

        #region Properties
        public BimFilItem_TYPE Type
        {
            get { return _enumType; }
        }

        public string ParentBuildName
        {
            get { return _sParentBuildName; }
        }

        public string ParentSiteName
        {
            get { return _sParentSiteName; }
        }

        public string Elevation
        {
            get { return _sElevation; }
        }

        public string HandleSketch
        {
            get { return _sHandleSketch; }
        }

        public object ObjItem
        {
            get { return _objItem; }
            set { _objItem = value; }
        }

        /// <summary>
        /// Checked by the user in the BIM filter window.
        /// </summary>
        public bool IsSelected
        {
            get { return _bIsSelected; }
            set { _bIsSelected = value; }
        }
        #endregion
    }
}
