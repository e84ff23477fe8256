/*
 * Holds one row of the panel comparison: a library part number and the matching part number from
 * the compared list.
 */
namespace ZenleRix.PanelsTests.Model
{
    public class OFCObjectCompare
    {
        #region Fields

        private string _sPartNumberLib;
        private string _sPartNumberXMLExpression;

        

        #endregion

        #region Constructors
        

        /// <summary>
        /// ControllerPanelsValidate passes the same part number twice for a match, and "-" as the
        /// second value when the list lacks it.
        /// </summary>
        public OFCObjectCompare(string sPartNumberLib, string sPartNumberXMLExpression)
        {
            _sPartNumberLib = sPartNumberLib;
            _sPartNumberXMLExpression = sPartNumberXMLExpression;
         
           
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets the library part number
        /// </summary>
        public string SPartNumberLib
        {
            get { return _sPartNumberLib; }
            set { _sPartNumberLib = value; }
        }

        /// <summary>
        /// Gets or sets the matching XML expression part number
        /// </summary>
        public string SPartNumberXMLExpression
        {
            get { return _sPartNumberXMLExpression; }
            set { _sPartNumberXMLExpression = value; }
        }

       
        #endregion
    }
}
