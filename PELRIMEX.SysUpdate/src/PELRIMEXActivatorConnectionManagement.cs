/*
 * Runs the internet connection checks used before activation, logging through the proxy connection
 * logger. The CheckConnection overloads forward to
 * OFCConnectionUIManager.CheckConnectionAndOpenWizard and return its dialog result.
 * TryCheckConnection turns an invalid-connection exception into Abort, and logs then rethrows any
 * other exception. IsConnectionOnline returns true when
 * OFCInternetConnectionManager.TestCurrentSettings completes without that exception.
 */
using System;
using System.Windows.Forms;
using PelreNor.Windows.Proxy;
using PelreNor.Utilities.Logger;

namespace PELRIMEX.SysUpdate
{
    internal class PELRIMEXActivatorConnectionManagement
    {
        /// <summary>
        /// The retry callback and its arguments pass through unchanged, and the second argument to
        /// the manager is always null here.
        /// </summary>
        internal static System.Windows.Forms.DialogResult CheckConnection(IWin32Window objOwner, OFCConnectionRetryCallbackEmptyHandler evRetryCallback, params object[] arrArgs)
        {
            return OFCConnectionUIManager.CheckConnectionAndOpenWizard(objOwner, null, LogManager.GetProxyConnectionLogger(), evRetryCallback, arrArgs);
        }

        internal static System.Windows.Forms.DialogResult CheckConnection(IWin32Window objOwner)
        {
            return OFCConnectionUIManager.CheckConnectionAndOpenWizard(objOwner, null, LogManager.GetProxyConnectionLogger(), null, null);
        }

        internal static System.Windows.Forms.DialogResult TryCheckConnection(IWin32Window objOwner)
        {
            try
            {
                return CheckConnection(objOwner);
            }
            catch(OFCInvalidInterneConnectionException){}
            catch (Exception objErr)
            {
                try
                {
                    LogManager.LogError(string.Format("*** ERROR trying to check the internet connection before trying to activate this product (TryCheckConnection). See details below."));
                    LogManager.LogError(objErr);
                }
                catch { }

                // Logging failures are swallowed above, so the exception rethrown is still the
                // original one.
                throw objErr;
            }

            return DialogResult.Abort;
        }

        internal static bool IsConnectionOnline()
        {
            try
            {
                // Exceptions other than OFCInvalidInterneConnectionException are not caught here
                // and reach the caller.
                OFCInternetConnectionManager.TestCurrentSettings(LogManager.GetProxyConnectionLogger());
                return true;
            }
            catch (OFCInvalidInterneConnectionException)
            {
                return false;
            }
        }
    }
}
