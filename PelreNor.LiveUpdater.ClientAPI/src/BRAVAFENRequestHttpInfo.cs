namespace PelreNor.LiveUpdater.ClientAPI
{
    /// <summary>
    /// Represents and stores the needed properties for the communication with the HTTP to download the
    /// version update if the download package is not hosted on the vendor's web site.
    /// </summary>
    public class BRAVAFENRequestHttpInfo
    {
        #region "Member Variables"

        /// <summary>
        /// Used only when the request is built through the HTTP path; ignored for FTP downloads.
        /// </summary>
        private string _sHttpServer;
        private string _sHttpUser;
        /// <summary>
        /// The password is held as a plain string for the lifetime of this object and exposed
        /// through HttpPass.
        /// </summary>
        private string _sHttpPass;

        #endregion

        /// <summary>
        /// Creates a new instance of the BRAVAFENRequestHttpInfo class
        /// </summary>
        /// <param name="sHttpServer">The url of the server</param>
        /// <param name="sHttpUser">The user for the server access</param>
        /// <param name="sHttpPass">The password for the server access</param>
        public BRAVAFENRequestHttpInfo(string sHttpServer, string sHttpUser, string sHttpPass)
        {
            // Values are stored as given with no validation; null user and password are kept as
            // null.
            this._sHttpServer = sHttpServer;
            this._sHttpUser = sHttpUser;
            this._sHttpPass = sHttpPass;
        }

        /// <summary>
        /// Gets the Http Server
        /// </summary>
        public string HttpServer
        {
            get { return _sHttpServer; }
        }

        /// <summary>
        /// Gets the Http User
        /// </summary>
        public string HttpUser
        {
            get { return _sHttpUser; }
        }

        /// <summary>
        /// Gets the Http Pass
        /// </summary>
        public string HttpPass
        {
            get { return _sHttpPass; }
        }

    }
}
