using System;
using System.Collections.Generic;
using System.Web;
using System.Windows.Forms;
using PelreNor.LiveUpdater.ClientAPI;
using PelreNor.Utilities.Logger;
using System.Net.NetworkInformation;
using PelreNor.Utilities.Packager;

namespace PelreNor.LiveUpdater.ClientAPI
{
    /// <summary>
    /// Represents the version check and update process 
    /// </summary>
    public static class BRAVAFENLiveUpdaterDefaultInterface
    {

        #region "Constants"

        /// <summary>
        /// Constant int value indicating the the checking or updating
        /// was canceled since the IRestoreFromTray objects's only possible
        /// value for its WindowState property is System.Windows.Forms.FormWindowState.Minimized.
        /// </summary>
        public const int G_I_WINDOW_MINIMIZED_VALUE = -1;

        /// <summary>
        /// Constant int value indicating the the checking or updating
        /// was not found and thus finished without any result.
        /// </summary>
        public const int G_I_NO_UPDATES_AVAILABLE_VALUE = Int32.MinValue;

        #endregion

        #region "Events"

        /// <summary>
        /// Occurs when an update is called
        /// </summary>
        public static event BeforeUpdateHandler OnBeforeUpdate;
        /// <summary>
        /// Occurs when the whole updating process if finished and the form is 
        /// minimized in the system tray. Represents the form's Deactivate event
        /// </summary>
        public static event TrayEventHandler MinimizingToTray;
        /// <summary>
        /// Occurs when the whole updating process if finished and the form is 
        /// restored from the system tray. Represents the form's TrayControl.DoubleClick event
        /// </summary>
        public static event TrayEventHandler RestoringFromTray;
        /// <summary>
        /// Occurs when the whole updating process if finished. Represents the form's 
        /// Closing &amp; Closed events.
        /// </summary>
        public static event UpdateFinishedHandler UpdateFinished;
        /// <summary>
        /// Occurs when the whole updating process is cancelled in any way. Represents the form's 
        /// Closing &amp; Closed events IF the user cancelled the process.
        /// </summary>
        public static event UpdateCancelledHandler UpdateCancelled;

        #endregion
        #region "Member Variables"
        /// <summary>
        /// Shared by every call on this static class; each public entry point overwrites it, so
        /// logging from an earlier process still running in the tray goes to the most recently
        /// supplied logger.
        /// </summary>
        private static OFCILogger _objCurrentLogger = null;
        #endregion

        #region "Internal Methods"
        /// <summary>
        /// Raises the MinimizingToTray event
        /// </summary>
        /// <param name="objArgs">Contains the references of the minimized object</param>
        internal static void MinimizeToTray(TrayEventHandlerArgs objArgs)
        {
            // Raising is skipped when no handler is attached, so the Handled flag on the args
            // stays false and the caller decides the default behaviour.
            if (MinimizingToTray != null)
            {
                MinimizingToTray(objArgs);
            }
        }

        /// <summary>
        /// Raises the RestoringFromTray event
        /// </summary>
        /// <param name="objArgs">Contains the references of the minimized object</param>
        internal static void RestoreFromTray(TrayEventHandlerArgs objArgs)
        {
            // Same pattern as MinimizeToTray: without subscribers the args come back unchanged.
            if (RestoringFromTray != null)
            {
                RestoringFromTray(objArgs);
            }
        }

        /// <summary>
        /// Raises the UpdateFinished event
        /// </summary>
        internal static void CallUpdateFinished(Dictionary<string, OFCUpdateRequestStatus> mapStatusByNumber, int iResult,
            bool bCancelledByUser, bool bHadErrors)
        {
            // A new result object is built per raise, but it shares the map passed in.
            if (UpdateFinished != null)
            {
                UpdateFinished(new UpdateProcessResult(mapStatusByNumber, iResult, bCancelledByUser, bHadErrors));
            }
        }

        /// <summary>
        /// Raises the UpdateCancelled event
        /// </summary>
        internal static void CallUpdateCancelled(Dictionary<string, OFCUpdateRequestStatus> mapStatusByNumber,
            int iResult, bool bCancelledByUser, bool bHadErrors)
        {
            if (UpdateCancelled != null)
            {
                // Cancellation is reported through its own event; UpdateFinished is not raised by
                // this method.
                UpdateCancelled(new UpdateProcessResult(mapStatusByNumber, iResult, bCancelledByUser, bHadErrors));
            }
        }
        #endregion
        #region "Method checking Product"
        /// <summary>
        /// Initializes a class object that gets the current version of a product,
        /// checks if it must be updated, and if so, asks for confirmation from the user to do it.
        /// </summary>
        /// <param name="objOwner">The form that calls the method, so it can be closed when the
        /// window is minimized.</param>
        /// <param name="objServiceInfo">The configuration object containing the needed info for the web
        /// service</param>
        /// <param name="objProductInfo">The configuration object containing the needed info for the product</param>
        /// <param name="sUpdatePath">The local temporal path to save the update package</param>
        /// <param name="objLogger">The ILogger object that will be used to log all the logging activities.</param>
        /// <param name="objFtpInfo">Represents the ftp configuration file</param>
        public static OFCUpdateRequestStatus CheckProductVersion(IWin32Window objOwner, BRAVAFENLiveUpdaterServiceInfo objServiceInfo,
            BRAVAFENLiveUpdaterProductInfo objProductInfo, string sUpdatePath, OFCILogger objLogger, BRAVAFENRequestFtpInfo objFtpInfo)
        {
            // FTP overload: passes null for the HTTP settings so the request uses FTP only.
            return (CheckProductVersion(objOwner, objServiceInfo, objProductInfo, sUpdatePath, objLogger, objFtpInfo, null));
        }

        /// <summary>
        /// Initializes a class object that gets the current version of a product,
        /// checks if it must be updated, and if so, asks for confirmation from the user to do it.
        /// </summary>
        /// <param name="objOwner">The form that calls the method, so it can be closed when the
        /// window is minimized.</param>
        /// <param name="objServiceInfo">The configuration object containing the needed info for the web
        /// service</param>
        /// <param name="objProductInfo">The configuration object containing the needed info for the product</param>
        /// <param name="sUpdatePath">The local temporal path to save the update package</param>
        /// <param name="objLogger">The ILogger object that will be used to log all the logging activities.</param>
        /// <param name="objHttpInfo">Represents the http configuration file</param>
        public static OFCUpdateRequestStatus CheckProductVersion(IWin32Window objOwner, BRAVAFENLiveUpdaterServiceInfo objServiceInfo,
            BRAVAFENLiveUpdaterProductInfo objProductInfo, string sUpdatePath, OFCILogger objLogger, BRAVAFENRequestHttpInfo objHttpInfo)
        {
            // HTTP overload: passes null for the FTP settings so the request uses HTTP only.
            return (CheckProductVersion(objOwner, objServiceInfo, objProductInfo, sUpdatePath, objLogger, null, objHttpInfo));
        }

        /// <summary>
        /// Initializes a class object that gets the current version of a product,
        /// checks if it must be updated, and if so, asks for confirmation from the user to do it.
        /// </summary>
        /// <param name="objOwner">The form that calls the method, so it can be closed when the
        /// window is minimized.</param>
        /// <param name="objServiceInfo">The configuration object containing the needed info for the web
        /// service</param>
        /// <param name="objProductInfo">The configuration object containing the needed info for the product</param>
        /// <param name="sUpdatePath">The local temporal path to save the update package</param>
        /// <param name="objLogger">The ILogger object that will be used to log all the logging activities.</param>
        /// <param name="objFtpInfo">Represents the ftp configuration file</param>
        /// <param name="objHttpInfo">Represents the http configuration file</param>
        public static OFCUpdateRequestStatus CheckProductVersion(IWin32Window objOwner, BRAVAFENLiveUpdaterServiceInfo objServiceInfo,
            BRAVAFENLiveUpdaterProductInfo objProductInfo, string sUpdatePath, OFCILogger objLogger, BRAVAFENRequestFtpInfo objFtpInfo,
            BRAVAFENRequestHttpInfo objHttpInfo)
        {
            // Set before anything else so that failures during the connection check and version
            // query are logged through this logger.
            _objCurrentLogger = objLogger;

            //First check if there is a connection
            OFCLiveUpdaterController.CheckConnection(objOwner);


            // The server is asked twice: once here for whether an update is needed and again below
            // for the package header shown to the user.
            if (OFCLiveUpdaterController.IsUpdateRequired(objServiceInfo,
                objProductInfo))
            {
                OFCPckgHeader objUpdateInfo = OFCLiveUpdaterController.GetCurrentProductInfo(objServiceInfo, objProductInfo);
                BRAVAFENVersionWarningForm objForm = new BRAVAFENVersionWarningForm(objUpdateInfo);
                // Any result other than Yes, including closing the dialog, ends the process as
                // Cancelled.
                if (objForm.ShowDialog(objOwner) == DialogResult.Yes)
                {
                    //The updade process started
                    if (OnBeforeUpdate != null)
                    {
                        BRAVAFENLiveUpdaterEventArgs objArgs = new BRAVAFENLiveUpdaterEventArgs();
                        OnBeforeUpdate(objArgs);
                        // A subscriber can veto the update after the user agreed; the outcome is
                        // indistinguishable from the user declining.
                        if (!objArgs.CanStart)
                            return OFCUpdateRequestStatus.Cancelled;

                    }

                    // The final null argument is passed through unchanged; the single request is
                    // wrapped in an array because the download form handles batches.
                    OFCUpdateRequest objRequest = new OFCUpdateRequest(objServiceInfo,
                        objProductInfo,
                        objUpdateInfo,
                        sUpdatePath,
                        objFtpInfo,objHttpInfo,null);

                    OFCDownloadUpdateForm objDownloadForm = new OFCDownloadUpdateForm(new OFCUpdateRequest[] {objRequest},
                        false, true, false);
                    // Blocks until the download form closes or is hidden to the tray, so the
                    // status read next may still be in progress if the form was minimized.
                    objDownloadForm.ShowDialog(objOwner);
                    return objRequest.Status;
                }
                return OFCUpdateRequestStatus.Cancelled;
            }
            // Also returned when no update is required, without showing any dialog or raising
            // OnBeforeUpdate.
            return OFCUpdateRequestStatus.AlreadyUpdated;
        }
        #endregion
        #region "Method checking library"
        /// <summary>
        /// Initializes a class object that receives a collection of OFCUpdateRequest objects
        /// to check if they should be updated or not.
        /// </summary>
        /// <param name="objOwner">The form that calls the method, so it can be closed when the
        /// window is minimized.</param>
        /// <param name="arrRequests">The collection of OFCUpdateRequest objects that will
        /// be queried for version update status.</param>
        /// <param name="bAutoStartInstall">A boolean value that indicates if the component
        /// installation must start immediately after the download completes (true) or if it
        /// must be left waiting for the user to call it (false).</param>
        /// <param name="objLogger">The ILogger object that will be used to log all the logging activities.</param>
        public static UpdateProcessResult CheckVersions(IWin32Window objOwner, OFCUpdateRequest[] arrRequests,
            bool bAutoStartInstall, OFCILogger objLogger)
        {
            //reset the local variable
            _objCurrentLogger = objLogger;

            //The update process started
            if (OnBeforeUpdate != null)
            {
                // Unlike CheckProductVersion, the veto here is checked before the warning dialog,
                // so no window is shown when a subscriber refuses.
                BRAVAFENLiveUpdaterEventArgs objArgs = new BRAVAFENLiveUpdaterEventArgs();
                OnBeforeUpdate(objArgs);
                // A veto is reported as cancelled by the user with a count of 0 and an empty map.
                if (!objArgs.CanStart)
                    return new UpdateProcessResult(0, true, false);

            }

            // The warning lists all requests at once; the user accepts or declines the whole
            // batch.
            BRAVAFENVersionWarningForm objWarningForm = new BRAVAFENVersionWarningForm(arrRequests);
            if (objWarningForm.ShowDialog(objOwner) == DialogResult.Yes)
            {
                OFCDownloadUpdateForm objDownloadForm = new OFCDownloadUpdateForm(arrRequests,
                    bAutoStartInstall, false, true);
                objDownloadForm.ShowDialog(objOwner);

                //If the operation has been minimized to the tray, the information will be unknown
                if (objDownloadForm.IsClosed)
                {
                    // Only a closed form has final values, so the success count, cancel flag and
                    // error flag are read only in this branch.
                    return new UpdateProcessResult(objDownloadForm.StatusByNumberMap,
                        objDownloadForm.SucessfulyInstalledLibraries, objDownloadForm.Cancelled,
                        objDownloadForm.HadErrors);
                }
                else
                {
                    // The form is still alive in the tray; the map is shared with it and may keep
                    // changing after this result is returned.
                    return new UpdateProcessResult(objDownloadForm.StatusByNumberMap,
                        G_I_WINDOW_MINIMIZED_VALUE, false, false);
                }
            }
            // Declining the warning dialog produces the same result as an OnBeforeUpdate veto.
            return new UpdateProcessResult(0, true, false);

        }

        /// <summary>
        /// Initializes a class object that receives a collection of OFCUpdateRequest objects
        /// to check if they should be updated or not.
        /// </summary>
        /// <param name="objOwner">The form that calls the method, so it can be closed when the
        /// window is minimized.</param>
        /// <param name="arrRequests">The collection of OFCUpdateRequest objects that will
        /// be queried for version update status.</param>
        /// <param name="bAutoStartInstall">A boolean value that indicates if the component
        /// installation must start immediately after the download completes (true) or if it
        /// must be left waiting for the user to call it (false).</param>
        /// <param name="objLogger">The ILogger object that will be used to log all the logging activities.</param>
        public static UpdateProcessResult UpdateProducts(IWin32Window objOwner, OFCUpdateRequest[] arrRequests,
            bool bAutoStartInstall, OFCILogger objLogger)
        {
            //save the logger
            _objCurrentLogger = objLogger;

            //The update process started
            if (OnBeforeUpdate != null)
            {
                // Skips the consent dialog entirely; only the OnBeforeUpdate veto can stop the
                // download.
                BRAVAFENLiveUpdaterEventArgs objArgs = new BRAVAFENLiveUpdaterEventArgs();
                OnBeforeUpdate(objArgs);
                // Here a veto is reported with CancelledByUser false, unlike CheckVersions which
                // reports true for the same case.
                if (!objArgs.CanStart)
                    return new UpdateProcessResult(0, false, false);

            }

            OFCDownloadUpdateForm objDownloadForm = new OFCDownloadUpdateForm(arrRequests,
                    bAutoStartInstall, false, true);
            // Same blocking behaviour as in CheckVersions: returns when the form closes or is
            // minimized.
            objDownloadForm.ShowDialog(objOwner);

            //if the operation has been minimized to the tray, the information will be unknown
            if (objDownloadForm.IsClosed)
            {
                return new UpdateProcessResult(objDownloadForm.StatusByNumberMap,
                    objDownloadForm.SucessfulyInstalledLibraries, objDownloadForm.Cancelled,
                    objDownloadForm.HadErrors);
            }
            else
            {
                // Callers must compare ResultCount with G_I_WINDOW_MINIMIZED_VALUE to detect this
                // case.
                return new UpdateProcessResult(objDownloadForm.StatusByNumberMap,
                    G_I_WINDOW_MINIMIZED_VALUE, false, false);
            }
        }

        #endregion
        #region "Internal use code"
        /// <summary>
        /// Method to log an error
        /// </summary>
        /// <param name="excError">The exception to log</param>
        internal static void LogError(Exception excError)
        {
            if (_objCurrentLogger != null)
            {
                // A fresh GUID is used as the entry key so every logged error gets a distinct
                // identifier.
                _objCurrentLogger.LogError(Guid.NewGuid().ToString(), excError);
            }
        }

        /// <summary>
        /// Method to log a string for the current object.
        /// </summary>
        /// <param name="sItemName">Represents the friendly name of the object to which
        /// the log message belongs</param>
        /// <param name="sItemNumber">Represents the component number of the object to which
        /// the log message belongs</param>
        /// <param name="sMessage">The string to log</param>
        internal static void LogMessage(string sItemName, string sItemNumber, string sMessage)
        {
            if (_objCurrentLogger != null)
            {
                // Produces entries like "Viewer (42): Download complete"; a null name or number is
                // concatenated as an empty string.
                _objCurrentLogger.LogMessage(sItemName + " (" + sItemNumber + "): " + sMessage);
            }
        }

        #endregion



    }
}
