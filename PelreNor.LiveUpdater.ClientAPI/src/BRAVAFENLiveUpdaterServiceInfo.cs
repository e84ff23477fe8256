namespace PelreNor.LiveUpdater.ClientAPI
{
    /// <summary>
    /// Represents and stores the needed properties for the communication with the server.
    /// </summary>
    public class BRAVAFENLiveUpdaterServiceInfo
    {

        #region "Member Variables"

        /// <summary>
        /// Expected to be the full address of the ASMX service endpoint.
        /// </summary>
        private string _sServiceUrl;
        /// <summary>
        /// Null means no service key is used; the value is passed on as given.
        /// </summary>
        private string _sServiceKey;
        private string _sSessionKey;

        #endregion

        /// <summary>
        /// Creates a new instance of the BRAVAFENLiveUpdaterServiceInfo class
        /// </summary>
        /// <param name="sServiceUrl">The url of the web service, for instance: http://localhost/Service/service.asmx
        /// </param>
        /// <param name="sServiceKey">The service key for the server to make the conection, if
        /// none is used then it's set to null</param>
        /// <param name="sSessionKey">The session key for the server to make the conection, if
        /// none is used then it's set to null</param>
        public BRAVAFENLiveUpdaterServiceInfo(string sServiceUrl, string sServiceKey,
            string sSessionKey)
        {
            // All three values are stored unchecked; an empty string is kept and not treated like
            // null.
            this._sServiceUrl = sServiceUrl;
            this._sServiceKey = sServiceKey;
            this._sSessionKey = sSessionKey;
        }


        /// <summary>
        /// Creates a new instance of the BRAVAFENLiveUpdaterServiceInfo class
        /// </summary>
        /// <param name="sServiceUrl">The url of the web service, for instance: http://localhost/Service/service.asmx
        /// </param>
        /// <param name="sServiceKey">The service key for the server to make the conection, if
        /// none is used then it's set to null</param>
        public BRAVAFENLiveUpdaterServiceInfo(string sServiceUrl, string sServiceKey)
        {
            this._sServiceUrl = sServiceUrl;
            this._sServiceKey = sServiceKey;
            // The two-argument form always leaves the session key null, meaning no session key is
            // sent.
            this._sSessionKey = null;
        }


        /// <summary>
        /// Gets the service Url
        /// </summary>
        public string ServiceUrl
        {
            get { return _sServiceUrl; }
        }

        /// <summary>
        /// Gets the web service key
        /// </summary>
        public string ServiceKey
        {
            get { return _sServiceKey; }
        }

        /// <summary>
        /// Gets the web service session key
        /// </summary>
        public string SessionKey
        {
            get { return _sSessionKey; }
        }


    }
}
