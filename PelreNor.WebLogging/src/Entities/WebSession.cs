namespace PelreNor.WebLogging.Entities
{
    /// <summary>
    /// A visitor's session on a web application: its session code and the key of the service
    /// (application) it belongs to, and the user who owns it once someone logs in.
    /// </summary>
    public class WebSession
    {
        private int _iID;
        private string _sCode;
        private string _sServiceKey;
        private int _iOwnerID;

        public WebSession(string sCode, string sServiceKey)
        {
            _sCode = sCode;
            _sServiceKey = sServiceKey;
        }

        internal WebSession(int iID, string sCode, string sServiceKey, int iOwnerID)
            : this(sCode, sServiceKey)
        {
            _iID = iID;
            _iOwnerID = iOwnerID;
        }

        #region Properties

        public int ID
        {
            get { return _iID; }
        }

        public string Code
        {
            get { return _sCode; }
        }

        public string ServiceKey
        {
            get { return _sServiceKey; }
        }

        /// <summary>
        /// The owning user's ID; 0 while nobody has logged in.
        /// </summary>
        public int OwnerID
        {
            get { return _iOwnerID; }
        }

        #endregion
    }
}
