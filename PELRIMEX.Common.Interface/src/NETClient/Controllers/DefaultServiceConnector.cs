// Replacement for the absent MelnoNia client library (the vendor's sign-in client), written from
// its callers in this part: the connection to the sign-in service.
using System.ServiceModel;
using MelnoNia.Client.NetWS;
using PELRIMEX.Common.Interface.Services;

namespace MelnoNia.Client.Controllers
{
    /// <summary>
    /// Creates the clients of the sign-in service.
    /// </summary>
    public static class DefaultServiceConnector
    {
        #region Constants

        /// <summary>
        /// The value under HKCU\SOFTWARE\PelreNor\PELRIMEX.Common.Interface (ServiceRegistryCommon)
        /// that holds the address of the sign-in service.
        /// </summary>
        public const string CONST_S_SERVICE_URL_REG_KEY = "MELNONIA_SERVICE_URL";

        private const string CONST_S_DEFAULT_SERVICE_URL = "http://cloud.vendor.example/MelnoNia/NETLoginService.svc";

        #endregion

        #region Methods

        /// <summary>
        /// Gets a new client of the sign-in service, at the address the settings hold. The caller
        /// closes it.
        /// </summary>
        public static NETLoginServiceClient GetDefaultClient()
        {
            string sUrl = ServiceRegistryCommon.GetServerAddress(CONST_S_SERVICE_URL_REG_KEY, CONST_S_DEFAULT_SERVICE_URL);
            return new NETLoginServiceClient(new BasicHttpBinding(), new EndpointAddress(sUrl));
        }

        #endregion
    }
}
