namespace PELRIMEX.Core.Entities
{
    /// <summary>
    /// Drawing layer with display state and graphic settings; a new layer is hidden, unfrozen,
    /// unlocked, with empty line type and color and zero line weight.
    /// </summary>
    public class Layer : ILAYER
    {
        #region Constructors
        /// <summary>
        /// Constructor of the class Layer
        /// </summary>
        public Layer()
        {
            _sName = string.Empty;
            _bVisible = false;
            _bFrozen = false;
            _bLocked = false;
            _sLineType = string.Empty;
            _sColor = string.Empty;
            _dLineWeight = 0;
        }
        #endregion

        #region private variables

        private string _sName;
        private bool _bVisible;
        private bool _bFrozen;
        private bool _bLocked;
        private string _sLineType;
        /// <summary>
        /// The line weight field has no access modifier, so it is private like the others.
        /// </summary>
        private string _sColor;double _dLineWeight;

        #endregion

        #region public methods

        /// <summary>
        /// Method to assign easily the values of the variables
        /// </summary>
        /// <param name="sName"></param>
        /// <param name="bVisible"></param>
        /// <param name="bFrozen"></param>
        /// <param name="bLocked"></param>
        /// <param name="sLineType"></param>
        /// <param name="sColor"></param>
        /// <param name="dLineWeight"></param>
        public void SetLayerData(string sName, bool bVisible, bool bFrozen, bool bLocked, string sLineType, string sColor, double dLineWeight)
        {
            // Sets all seven fields at once with no checks, so null strings or any line weight are
            // accepted as given.
            _sName = sName;
            _bVisible = bVisible;
            _bFrozen = bFrozen;
            _bLocked = bLocked;
            _sLineType = sLineType;
            _sColor = sColor;
            _dLineWeight = dLineWeight;
        }

        #endregion

        #region accessors

        /// <summary>
        /// This private variable is use to stock the name of the layer used for the graphic association.
        /// </summary>
        public string Name
        {
            get { return _sName; }
            set { _sName = value; }
        }
        /// <summary>
        /// This private variable is use to stock display status of the enitities contain on the layer.
        /// </summary>
        public bool Visible
        {
            get { return _bVisible; }
            set { _bVisible = value; }
        }
        /// <summary>
        /// This private variable is use to stock freeze status of the enitities contain on the layer.
        /// </summary>
        public bool Frozen
        {
            get { return _bFrozen; }
            set { _bFrozen = value; }
        }
        /// <summary>
        /// This private variable is use to stock lock status of the enitities contain on the layer.
        /// </summary>
        public bool Locked
        {
            get { return _bLocked; }
            set { _bLocked = value; }
        }
        /// <summary>
        /// This private variable is use to stock the line type used for the graphic association.
        /// </summary>
        public string LineType
        {
            get { return _sLineType; }
            set { _sLineType = value; }
        }
        /// <summary>
        /// This private variable is use to stock the color used for the graphic association.
        /// </summary>
        public string Color
        {
            get { return _sColor; }
            set { _sColor = value; }
        }
        /// <summary>
        /// This private variable is use to stock the line weight used for the graphic association.
        /// </summary>
        public double LineWeight
        {
            get { return _dLineWeight; }
            set { _dLineWeight = value; }
        }

        #endregion
    }
}
