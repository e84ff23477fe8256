namespace PelreNor.LiveUpdater.ClientAPI
{
    /// <summary>
    /// Represents and stores the needed properties for the communication with the FTP to download the
    /// version update if the download package is not hosted on the vendor's web site.
    /// </summary>
    public class BRAVAFENRequestFtpInfo
    {

        #region "Member Variables"

        /// <summary>
        /// Used only when the request is built through the FTP path; ignored for HTTP downloads.
        /// </summary>
        private string _sFtpServer;
        private string _sFtpUser;
        /// <summary>
        /// The password is held as a plain string for the lifetime of this object and exposed
        /// through FtpPass.
        /// </summary>
        private string _sFtpPass;
        #endregion

        /// <summary>
        /// Creates a new instance of the BRAVAFENRequestFtpInfo class
        /// </summary>
        /// <param name="sFtpServer">The url of the server</param>
        /// <param name="sFtpUser">The user for the server access</param>
        /// <param name="sFtpPass">The password for the server access</param>
        public BRAVAFENRequestFtpInfo(string sFtpServer, string sFtpUser, string sFtpPass)
        {
            // Values are stored as given with no validation; null user and password are kept as
            // null.
            this._sFtpServer = sFtpServer;
            this._sFtpUser = sFtpUser;
            this._sFtpPass = sFtpPass;
        }

        /// <summary>
        /// Gets the Ftp Server
        /// </summary>
        public string FtpServer
        {
            get { return _sFtpServer; }
        }

        /// <summary>
        /// Gets the Ftp User
        /// </summary>
        public string FtpUser
        {
            get { return _sFtpUser; }
        }

        /// <summary>
        /// Gets the Ftp Pass
        /// </summary>
        public string FtpPass
        {
            get { return _sFtpPass; }
        }

    }
}
