using System;

namespace PelreNor.LiveUpdater.ClientAPI
{
    /// <summary>
    /// Represents and stores the properties for a product on the user's machine.
    /// </summary>
    public class BRAVAFENLiveUpdaterProductInfo
    {

        #region "Member Variables"

        private string _sProductGUID;
        private string _sLanguageNumber;
        private string _sPlatformNumber;
        private string _sLocalVersion;
        private string _sUserSerialNumber;
        private string _sSoftwareGUID;
        private string _sSoftwareVersion;
        /// <summary>
        /// Comparison value sent with the version string; the second constructor fixes it to the
        /// earliest date it supports.
        /// </summary>
        private DateTime _dtLocalVersion;

        #endregion

        /// <summary>
        /// Creates a new instance of the BRAVAFENLiveUpdaterProductInfo class
        /// </summary>
        /// <param name="sProductGUID">The Product GUID, the request version will be of this
        /// product</param>
        /// <param name="sLanguageNumber">The language number, the request version will be
        /// for this language</param>
        /// <param name="sPlatformNumber">The platform number, the request version will be
        /// on this platform(like mac/windows)</param>
        /// <param name="sLocalVersion">The local version number, the current installed version
        /// on the user's machine</param>
        /// <param name="sSoftwareGUID">The Software GUID, the application Id of this software</param>
        /// <param name="sSoftwareVersion">The Software Version</param>
        /// <param name="sUserSerialNumber">The user's serial number</param>
        /// <param name="dtLocalVersion">The date of the local version</param>
        public BRAVAFENLiveUpdaterProductInfo(string sProductGUID, string sLanguageNumber,
            string sPlatformNumber, string sLocalVersion,
            string sSoftwareGUID, string sSoftwareVersion, string sUserSerialNumber,
            DateTime dtLocalVersion)
        {
            // Strings are stored as given; none are validated or trimmed, so empty or null values
            // reach the server unchanged.
            this._sLanguageNumber = sLanguageNumber;
            this._sLocalVersion = sLocalVersion;
            this._sPlatformNumber = sPlatformNumber;
            this._sProductGUID = sProductGUID;
            this._sSoftwareGUID = sSoftwareGUID;
            this._sSoftwareVersion = sSoftwareVersion;
            this._sUserSerialNumber = sUserSerialNumber;
            this._dtLocalVersion = dtLocalVersion;
        }

        /// <summary>
        /// Creates a new instance of the BRAVAFENLiveUpdaterProductInfo class
        /// with the local information given. The sLocalVersion is created
        /// automatically so the local component will always ask for a new update.
        /// Date also is set to the minimum date.
        /// </summary>
        /// <param name="sProductGUID">The Product GUID, the request version will be of this
        /// product</param>
        /// <param name="sLanguageNumber">The language number, the request version will be
        /// for this language</param>
        /// <param name="sPlatformNumber">The platform number, the request version will be
        /// on this platform(like mac/windows)</param>
        /// <param name="sSoftwareGUID">The Software GUID, the application Id of this software</param>
        /// <param name="sSoftwareVersion">The Software Version</param>
        /// <param name="sUserSerialNumber">The user's serial number</param>
        public BRAVAFENLiveUpdaterProductInfo(string sProductGUID, string sLanguageNumber,
            string sPlatformNumber, string sSoftwareGUID, string sSoftwareVersion, string sUserSerialNumber)
        {
            this._sLanguageNumber = sLanguageNumber;
            this._sPlatformNumber = sPlatformNumber;
            this._sProductGUID = sProductGUID;
            this._sSoftwareGUID = sSoftwareGUID;
            this._sSoftwareVersion = sSoftwareVersion;
            this._sUserSerialNumber = sUserSerialNumber;
            // A random GUID never equals a real version string, so the server always sees this
            // product as out of date and offers the current package.
            this._sLocalVersion = Guid.NewGuid().ToString();
            // The first of January 1900 is converted to UTC and truncated to the date, so the time
            // part is zero but the day can shift back by one on machines east of UTC.
            this._dtLocalVersion = new DateTime(1900, 1, 1).ToUniversalTime().Date;
        }

        /// <summary>
        /// Gets the Product GUID
        /// </summary>
        public string ProductGUID
        {
            get { return _sProductGUID; }
        }

        /// <summary>
        /// Gets the language number
        /// </summary>
        public string LanguageNumber
        {
            get { return _sLanguageNumber; }
        }

        /// <summary>
        /// Gets the platform number
        /// </summary>
        public string PlatformNumber
        {
            get { return _sPlatformNumber; }
        }

        /// <summary>
        /// Gets the Local Version number
        /// </summary>
        public string LocalVersion
        {
            // May be a random GUID rather than a version when built with the short constructor.
            get { return _sLocalVersion; }
        }

        /// <summary>
        /// Gets the Local Version Date
        /// </summary>
        public DateTime LocalVersionDate
        {
            get { return _dtLocalVersion; }
        }


        /// <summary>
        /// Gets the Software GUID
        /// </summary>
        public string SoftwareGUID
        {
            get { return _sSoftwareGUID; }
        }

        /// <summary>
        /// Gets the software version
        /// </summary>
        public string SoftwareVersion
        {
            get { return _sSoftwareVersion; }
        }

        /// <summary>
        /// Gets the user's serial number
        /// </summary>
        public string UserSerialNumber
        {
            // Sent to the server with the request; the class does not mask or validate it.
            get { return _sUserSerialNumber; }
        }
    }
}
