namespace PELRIMEX.Core.Entities
{
    /// <summary>
    /// One allowed value of a property, with its mask and group; all three start as empty strings,
    /// never null, when built by the default constructor.
    /// </summary>
    public class Generic_Value : IGENERIC_VALUE
    {
        private string _sValue;
        private string _sMask;
        private string _sGroup;

        /// <summary>
        /// Constructor of the Generic_Value
        /// </summary>
        public Generic_Value()
        {
            _sValue = string.Empty;
            _sMask = string.Empty;
            _sGroup = string.Empty;
        }

        /// <summary>
        /// Constructor of the Generic_Value
        /// </summary>
        /// <param name="sValue">Value of the value</param>
        /// <param name="sMask">Mask of the value</param>
        /// <param name="sGroup">Group of the value</param>
        public Generic_Value(string sValue, string sMask, string sGroup)
        {
            // string.Copy throws on null, so each argument must be non-null.
            _sValue = string.Copy(sValue);
            _sMask = string.Copy(sMask);
            _sGroup = string.Copy(sGroup);
        }

        /// <summary>
        /// Constructor of the Generic_Value
        /// </summary>
        /// <param name="objGenericValue">IGENERIC_VALUE to copy</param>
        public Generic_Value(IGENERIC_VALUE objGenericValue)
        {
            // Copy constructor used by GENERIC_PROPERTY to give each property its own value
            // objects; the source's three strings must be non-null.
            _sValue = string.Copy(objGenericValue.Value);
            _sMask = string.Copy(objGenericValue.Mask);
            _sGroup = string.Copy(objGenericValue.Group);
        }

        #region IGENERIC_VALUE Members

        /// <summary>
        /// Value of the generic value
        /// </summary>
        public string Value
        {
            get { return _sValue; }
            set { _sValue = value; }
        }

        /// <summary>
        /// Mask of the generic value
        /// </summary>
        public string Mask
        {
            get { return _sMask; }
            set { _sMask = value; }
        }

        /// <summary>
        /// Group of the generic value
        /// </summary>
        public string Group
        {
            get { return _sGroup; }
            set { _sGroup = value; }
        }

        #endregion
    }
}
