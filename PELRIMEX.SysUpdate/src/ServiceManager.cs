/*
 * Wraps the calls to the registration web service for activation checks, activation and license
 * inactivation. Constructing an instance records it as CurrentInstance, which
 * ClientInformationManager uses for its own online check. Each call to the service first runs a
 * connection check that throws SoapException when the user aborts. CheckProductActivation(objData)
 * rejects a record that is not ACTIVATED, then re-verifies online only when more than three days
 * have passed since the last check stored in the INI file. It turns each service status into a
 * dialog and, for some statuses, a NotActivatedSystemException, and stores a new check date only
 * on ACTIVATED.
 */
using System;
using System.Windows.Forms;
using System.Management;
using System.Web.Services.Protocols;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;
using PELRIMEX.SysUpdate.Services;
using PELRIMEX.SysUpdate.Interface;

namespace PELRIMEX.SysUpdate
{
    class ServiceManager
    {
        #region constants

        private const long CONST_L_MAX_WEBSERVICE_SIZE = 50000000;
        /// <summary>
        /// IsAbleToCheckViaInternet allows an online check only when more than this many whole days
        /// have passed; the same value gives the next-check date in the log line.
        /// </summary>
        private const int CONST_I_NUMBER_OF_DAYS_TO_CHECK_ACTIVATION = 3;
        /// <summary>
        /// The placeholders, in order, are product version, status, activation code, today, next
        /// check date, serial number and request code.
        /// </summary>
        private const String CONST_S_CHECK_PRODUCT_ACTIVATION_LOG = "{0} - product activation checked. Status returned by service: {1}. Activation code: {2}. Date: {3}. Next verification will be on {4}. Local Serial Number: {5}. Local Request Code: {6}";

        #endregion

        #region declarations

        private IWin32Window _objOwner;
        /// <summary>
        /// Holds the most recently constructed instance. It is null before the first construction,
        /// and each new instance replaces it.
        /// </summary>
        private static ServiceManager _objCurrentInstance;
        /// <summary>
        /// Sent as the first argument of every web service call.
        /// </summary>
        private String _sWebServiceKey;

        #endregion

        #region constructor
        
        internal ServiceManager(IWin32Window objOwner, String sWebServiceKey)
        {
            _objOwner = objOwner;
            _sWebServiceKey = sWebServiceKey;

            _objCurrentInstance = this;
        }
                
        #endregion

        #region private methods

        /// <summary>
        /// The connection check runs before the proxy is created, so an aborted check throws before
        /// any service object exists.
        /// </summary>
        private PelreNorRegister GetRegisterWebService()
        {
            CheckAvailableConnection();

            PelreNorRegister objService = new PelreNorRegister();

            return objService;
        }

        private void CheckAvailableConnection()
        {
            PelreNor.Windows.Proxy.OFCInternetConnectionManager.InitializeInternetConnectionSettings();

            // Only DialogResult.Abort stops the call. Any other result lets the caller go on to
            // the service.
            DialogResult objResult = PELRIMEXActivatorConnectionManagement.TryCheckConnection(_objOwner);

            if (objResult == DialogResult.Abort)
            {
                throw new SoapException();
            }
        }

        #endregion

        #region internal public methods

        /// <summary>
        /// Check the product activation if the system has already been activated.
        /// </summary>
        /// <param name="objData">Information about license, generated request code, etc.</param>
        internal void CheckProductActivation(PELRIMEXActivationDataVO objData)
        {
            // A record that is not ACTIVATED locally is upgraded and rejected without contacting
            // the service.
            try
            {
                if ((objData.Result == null) ||
                    (objData.Result.ActivateStatus != OFCActivationStatus.ACTIVATED))
                {
                    objData.UpgradeVersion();

                    throw new NotActivatedSystemException();
                }
            }
            catch (NullReferenceException)
            {
                objData.UpgradeVersion();
                throw new NotActivatedSystemException();
            }

            // A recent online check, or an INI write that never happened, decides this. Returning
            // here leaves the record as it is.
            if (!IsAbleToCheckViaInternet(objData.ProductSeed))
            {
                return;
            }

            // A SoapException, including the one from an aborted connection check, is swallowed,
            // so the method returns normally. NotActivatedSystemException is rethrown, and any
            // other exception is logged and swallowed.
            try
            {
                OFCActivationResult objResult = CheckProductActivation(objData.GeneratedRequestCode, objData.SerialNumber);

                String sLog =
                    String.Format(CONST_S_CHECK_PRODUCT_ACTIVATION_LOG,
                                  objData.ProductVersion,
                                  objResult.ActivateStatus.ToString(),
                                  objResult.ActivationCode,
                                  DateTime.Today,
                                  DateTime.Today.AddDays(CONST_I_NUMBER_OF_DAYS_TO_CHECK_ACTIVATION),
                                  objData.SerialNumber,
                                  objData.GeneratedRequestCode);

                // The line is written through LogError for every status, including success.
                LogManager.LogError(sLog);

                Boolean bUpdateLastInternetCheck = false;

                // UpgradeVersion runs for every non-ACTIVATED status before the switch, including
                // the ones that only show a warning.
                if (objResult.ActivateStatus != OFCActivationStatus.ACTIVATED)
                {
                    objData.UpgradeVersion();
                }

                // ACTIVATED records today's date. The INVALID statuses, platform mismatch, missing
                // seed, UNKNOWN and unlisted values show a warning and return normally without
                // recording a date, so the next call checks again. The remaining statuses throw
                // NotActivatedSystemException.
                switch (objResult.ActivateStatus)
                {
                    case OFCActivationStatus.ACTIVATED:
                        bUpdateLastInternetCheck = true;
                        break;

                    case OFCActivationStatus.ALREADYASSOCIATEDSERIALNUMBER:

                        // Unless DoNotShowDialog is set, the wizard keys are cleared so the
                        // activation wizard appears again today.
                        if (!objData.DoNotShowDialog)
                        {
                            ClientInformationManager.EnsureDisplayWizardToday(objData.ProductSeed);
                        }

                        MessageBox.Show(String.Format(Properties.Resources.msgAlreadyAssociatedSerialNumber, objData.SerialNumber),
                                Properties.Resources.CONST_S_MSG_ERROR_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Error);

                        throw new NotActivatedSystemException();

                    case OFCActivationStatus.DEACTIVATED:

                        if (!objData.DoNotShowDialog)
                        {
                            ClientInformationManager.EnsureDisplayWizardToday(objData.ProductSeed);
                        }

                        // DEACTIVATED is the only failing status whose server result is stored in
                        // objData.
                        objData.Result = objResult;

                        MessageBox.Show(String.Format(Properties.Resources.msgDeactivated, objData.SerialNumber),
                                Properties.Resources.CONST_S_MSG_ERROR_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Error);

                        throw new NotActivatedSystemException();

                    case OFCActivationStatus.INVALIDREQUESTCODE:
                    case OFCActivationStatus.INVALIDSERIALNUMBER:
                    case OFCActivationStatus.INVALIDACTIVATIONCODE:
                        MessageBox.Show(String.Format(Properties.Resources.msgInvalidData, objResult.ActivationCode, objData.GeneratedRequestCode, objData.SerialNumber),
                            Properties.Resources.CONST_S_MSG_ERROR_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        break;

                    case OFCActivationStatus.OFCPRODUCTPLATFORMDONOTMATCH:
                        MessageBox.Show(String.Format(Properties.Resources.msgPlatformDontMatch, objData.ProductVersion, objData.ProductSeed),
                            Properties.Resources.CONST_S_MSG_ERROR_CAPTION,  MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        break;

                    case OFCActivationStatus.PRODUCTNOTPAID:
                        MessageBox.Show(String.Format(Properties.Resources.msgProductNotPaid, objData.SerialNumber),
                            Properties.Resources.CONST_S_MSG_ERROR_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Warning);

                        throw new NotActivatedSystemException();

                    case OFCActivationStatus.PURCHASENOTEXISTS:
                        MessageBox.Show(String.Format(Properties.Resources.msgPurchaseDontExist, objData.SerialNumber),
                            Properties.Resources.CONST_S_MSG_ERROR_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Warning);

                        throw new NotActivatedSystemException();

                    case OFCActivationStatus.SEEDPRODUCTDONOTEXIST:
                        MessageBox.Show(String.Format(Properties.Resources.msgProductSeedDontExist, objData.ProductVersion, objData.ProductSeed),
                                Properties.Resources.CONST_S_MSG_ERROR_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        break;

                    case OFCActivationStatus.UNKNOWNSERIALNUMBER:

                        MessageBox.Show(String.Format(Properties.Resources.msgUnknownSerialNumber, objData.SerialNumber),
                                Properties.Resources.CONST_S_MSG_ERROR_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Error);

                        throw new NotActivatedSystemException();

                    case OFCActivationStatus.UNKNOWN:
                        MessageBox.Show(String.Format(Properties.Resources.msgUnknownError, objData.ProductVersion,
                                        objData.SerialNumber, objData.GeneratedRequestCode, objResult.ActivationCode),
                                        Properties.Resources.CONST_S_MSG_ERROR_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        break;

                    default:
                        MessageBox.Show(String.Format(Properties.Resources.msgUnknownError, objData.ProductVersion,
                                        objData.SerialNumber, objData.GeneratedRequestCode, objResult.ActivationCode),
                                        Properties.Resources.CONST_S_MSG_ERROR_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        break;
                }

                if (bUpdateLastInternetCheck)
                {
                    // Storing today's date here is what keeps IsAbleToCheckViaInternet false for
                    // the next three days.
                    ClientInformationManager.SetLastInternetCheckToInstallIniFile(objData.ProductSeed, DateTime.Today);
                }
            }
            catch (SoapException)
            {
            }
            catch (NotActivatedSystemException objInternalException)
            {
                throw objInternalException;
            }
            catch (Exception objInternalException)
            {
                LogManager.LogError(objInternalException);
            }
        }

        internal OFCActivationResult CheckProductActivation(String sRequestCode, String sSerialNumber)
        {
            // Each call creates a new proxy after its own connection check, and a failure
            // propagates to the caller.
            return GetRegisterWebService().CheckProductActivation(_sWebServiceKey, sRequestCode, sSerialNumber);
        }

        internal Boolean IsAbleToCheckViaInternet(String sProductSeed)
        {
            DateTime objLastCheck = GetLastInternetCheck(sProductSeed);

            // For example, a last check three days ago gives 3, which is not above 3, so false;
            // four days ago gives true. A missing date gives DateTime.MinValue, so the difference
            // is large and a check is allowed.
            if ((DateTime.Today - objLastCheck).Days <= CONST_I_NUMBER_OF_DAYS_TO_CHECK_ACTIVATION)
            {
                return false;
            }

            return true;
        }

        internal DateTime GetLastInternetCheck(String sProductSeed)
        {
            String sLastInternetCheck = ClientInformationManager.GetLastInternetCheckFromInstallIniFile(sProductSeed);

            DateTime dtLastInternetCheck;
            if (DateTime.TryParse(sLastInternetCheck, out dtLastInternetCheck))
            {
                return dtLastInternetCheck;
            }

            return DateTime.MinValue;
        }

        /// <summary>
        /// Tries to send the request code to OFC PIC portal.
        /// </summary>
        /// <param name="objData">Object containing information about the serial number, generated request cod, year, etc.</param>
        internal void TryToActivateProduct(PELRIMEXActivationDataVO objData)
        {
            try
            {
                // The using block disposes the proxy even when the status check below throws.
                using (PelreNorRegister objService = GetRegisterWebService())
                {
                    OFCActivationResult objResult =
                        (objService).TryGenerateActivationCode
                            (_sWebServiceKey, objData.GeneratedRequestCode,
                            objData.SerialNumber, objData.ActivationCodeInputedByUser);

                    objData.Result = objResult;

                    if (objData.Result.ActivateStatus != OFCActivationStatus.ACTIVATED)
                    {
                        // The exception message is the status name. Failures that are not status
                        // failures become "-1" in the second catch.
                        throw new NotActivatedSystemException(objData.Result.ActivateStatus.ToString());
                    }
                }
            }
            catch (NotActivatedSystemException objException)
            {
                throw objException;
            }
            catch (Exception)
            {
                throw new NotActivatedSystemException("-1");
            }
        }

        internal Boolean InactivateLicense(String sSerialNumber, String sRequestCode, String sReason)
        {
            // Reports the result as a bool instead of throwing, logging both the attempt and its
            // outcome.
            try
            {
                LogManager.LogError(String.Format("** Attempting to inactivate the Serial Number {0} - Reason {1} in the server **", sSerialNumber, sReason));

                GetRegisterWebService().InactivateLicense(_sWebServiceKey, sSerialNumber, sRequestCode, sReason);

                LogManager.LogError(String.Format("** Successfully inactivated the Serial Number {0} - Reason {1} in the server **", sSerialNumber, sReason));
                return true;
            }
            catch (Exception objException)
            {
                LogManager.LogError(String.Format("** The system was unable to inactivate the Serial Number {0} - Reason: {1} in the server. See details below **", sSerialNumber, sReason));
                LogManager.LogError(objException);
                return false;
            }
        }

        #endregion        

        public static ServiceManager CurrentInstance
        {
            // Returns null until a ServiceManager has been constructed.
            get { return ServiceManager._objCurrentInstance; }
        }
    }
}
