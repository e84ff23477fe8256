using System.Windows.Forms;

using PelreNor.Utilities.Packager;
using PelreNor.LiveUpdater.ClientAPI;
using PelreNor.Utilities.WebServices;
using PelreNor.Windows.Proxy;

namespace PelreNor.LiveUpdater.ClientAPI
{
    public static class OFCLiveUpdaterController
    {
        /// <summary>
        /// Query the Service Provider and return the update info about the specified current system.
        /// </summary>
        /// <param name="objServiceInfo">The Service Provider to Query</param>
        /// <param name="objProductInfo">The Current System to query about the update info</param>
        public static OFCPckgHeader GetCurrentProductInfo( BRAVAFENLiveUpdaterServiceInfo objServiceInfo, BRAVAFENLiveUpdaterProductInfo objProductInfo )
        {
            OFCDynamicService objService = new OFCDynamicService(objServiceInfo);

            return objService.GetUserProductUpdatePackageInfo(objProductInfo);
        }

        /// <summary>
        /// Query the Service Provider and return the update package.
        /// </summary>
        /// <param name="objServiceInfo">The Service Provider to Query</param>
        /// <param name="objProductInfo">The Current System to query about the update info</param>
        /// <param name="objOwner">Optional</param>
        /// <param name="objUpdateMethod">Optional</param>
        /// <param name="objDownloadFinishedMethod">Optional</param>
        public static OFCPckg GetUpdatePackage
            ( BRAVAFENLiveUpdaterServiceInfo objServiceInfo, BRAVAFENLiveUpdaterProductInfo objProductInfo,
            OFCIProgressClientOwner objOwner, OFCServiceProgressUpdateEventHandler objUpdateMethod,
            OFCServiceDownloadFinishedEventHandler objDownloadFinishedMethod)
        {
            OFCDynamicService objService = new OFCDynamicService(objServiceInfo,
                objOwner, objUpdateMethod, objDownloadFinishedMethod);
            return objService.GetUserProductUpdatePackage(objProductInfo);
        }

        public static bool IsUpdateRequired( BRAVAFENLiveUpdaterServiceInfo objServiceInfo, BRAVAFENLiveUpdaterProductInfo objProductInfo )
        {
            OFCDynamicService objService = new OFCDynamicService(objServiceInfo);

            return objService.IsUserProductUpdateRequired(objProductInfo);

        }

        public static void DoUpdateSystem(OFCPckg objUpdatePackage, string sLocalRootPath)
        {
            OFCPackager.SavePackageToDirectory(objUpdatePackage, sLocalRootPath);
        }

        public static DialogResult CheckConnection(IWin32Window objOwner,
            OFCConnectionRetryCallbackEmptyHandler evRetryCallback, params object[] arrArgs)
        {
            return OFCConnectionUIManager.CheckConnectionAndOpenWizard(objOwner,
                null, null, evRetryCallback, arrArgs);
        }

        public static DialogResult CheckConnection(IWin32Window objOwner)
        {
            return OFCConnectionUIManager.CheckConnectionAndOpenWizard( objOwner, null, null, null, null );
        }

    }
}
