/*
 * Runs the license check for a product, identified by its seed string, and decides whether to open
 * the activation wizard. StartProgram loads the stored activation data, fills in the serial number
 * and request codes, and runs the usage check. The calls in its try block report a free, trial or
 * missing-serial state by throwing, and each catch picks an online activation check, the wizard or
 * a fixed result. On those paths finally saves the data with a backup, and every returned result
 * is cached per seed in a static map that GetCurrentActivationStatus reads. The other public
 * members read or change the same stored data for one seed.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;

using PELRIMEX.SysUpdate.Interface;
using PELRIMEX.SysUpdate.Services;
using PELRIMEX.SysUpdate.Properties;

namespace PELRIMEX.SysUpdate
{
    public class PELRIMEXUpdateManager
    {
        /// <summary>
        /// Relative folder that GetDefaultRoamingPath joins under the user's roaming
        /// ApplicationData folder.
        /// </summary>
        const string CONST_S_XML_ROAMING_PATH = @"pelrenor\PELRIMEX\";

        /// <summary>
        /// Both maps are keyed by product seed with a case-insensitive comparer, so "abc" and "ABC"
        /// share an entry. They last only for the process.
        /// </summary>
        private static Dictionary<string, PELRIMEXActivatorResult> _mapActivatorResult = new Dictionary<string, PELRIMEXActivatorResult>(StringComparer.InvariantCultureIgnoreCase);
        private static Dictionary<string, int> _mapTrialDays = new Dictionary<string, int>(StringComparer.InvariantCultureIgnoreCase);

        public static PELRIMEXActivatorResult StartProgram(IWin32Window objParent, string sWebServiceKey, string sProductSeed, string sProductName)
        {
            return StartProgram(objParent, sWebServiceKey, sProductSeed, sProductName, ActivationWizardType.Regular);
        }

        /// <summary>
        /// The stored count is 0 for a seed not seen before, and StartProgram writes it back, so
        /// this overload keeps whatever an earlier call set.
        /// </summary>
        public static PELRIMEXActivatorResult StartProgram(IWin32Window objParent, string sWebServiceKey, string sProductSeed, string sProductName, ActivationWizardType enumWizardType)
        {
            return StartProgram(objParent, sWebServiceKey, sProductSeed, sProductName, enumWizardType, GetDefaultTrialDays(sProductSeed));
        }

        /// <summary>
        /// Failures in GetLocalAppInfo or the ServiceManager constructor happen before the try and
        /// reach the caller. A try block that ends without throwing means a full license: control
        /// skips every catch and returns ProfessionalProductResult after finally.
        /// </summary>
        public static PELRIMEXActivatorResult StartProgram(IWin32Window objParent, string sWebServiceKey, string sProductSeed, string sProductName, ActivationWizardType enumWizardType, int iNumberOfDaysInTrial)
        {
            SetDefaultTrialDays(sProductSeed, iNumberOfDaysInTrial);

            ServiceManager objService = new ServiceManager(objParent, sWebServiceKey);
            PELRIMEXActivationDataVO objData = ClientInformationManager.GetLocalAppInfo(sProductSeed);
            // Paired with Restore in finally, so it is undone on every exit from the try,
            // including the returns inside the catch blocks.
            ResourceOverride objOverride = new ResourceOverride();

            try
            {
                FillCurrentLicenseData(objData, sProductName);
                
                CheckFreeDays(objData);                

            }
            catch (FreeSystemException)
            {
                try
                {
                    // If the online check returns normally, this catch ends without returning, and
                    // the method falls through to ProfessionalProductResult.
                    objService.CheckProductActivation(objData);
                }
                catch (NotActivatedSystemException)
                {
                    // Only a not-activated answer opens the wizard, at the option step. objData is
                    // passed by ref, so finally saves whatever object the wizard path leaves
                    // there.
                    PELRIMEXActivatorResult enumResultControl = ShowActivationWizard(objParent, sWebServiceKey, sProductSeed, ref objData, StepControl.StepOption, enumWizardType);
                    SetActivationStatus(enumResultControl, sProductSeed);

                    return enumResultControl;
                }
                catch (Exception objEx)
                {
                    LogManager.LogError(objEx);

                    PELRIMEXActivatorResult enumResult = PELRIMEXActivatorResult.FreeProductResult;
                    SetActivationStatus(enumResult, sProductSeed);

                    return enumResult;
                }
            }
            catch (TrialSystemException)
            {
                try
                {
                    // Same handling as the free branch, except that a failed online check falls
                    // back to TrialProductResult.
                    objService.CheckProductActivation(objData);
                }
                catch (NotActivatedSystemException)
                {
                    PELRIMEXActivatorResult enumResultControl = ShowActivationWizard(objParent, sWebServiceKey, sProductSeed, ref objData, StepControl.StepOption, enumWizardType);
                    SetActivationStatus(enumResultControl, sProductSeed);

                    return enumResultControl;
                }
                catch (Exception objEx2)
                {
                    LogManager.LogError(objEx2);

                    PELRIMEXActivatorResult enumResult = PELRIMEXActivatorResult.TrialProductResult;
                    SetActivationStatus(enumResult, sProductSeed);

                    return enumResult;
                }
            }
            catch (NoSerialNumberException)
            {
                PELRIMEXActivatorResult enumResult;
                try
                {
                    // With no serial found anywhere, the wizard opens straight at the serial
                    // number step and no online check is made.
                    enumResult = ShowActivationWizard(objParent, sWebServiceKey, sProductSeed, ref objData, StepControl.StepChangeSerialNumber, enumWizardType);
                }
                catch (Exception objEx3)
                {
                    LogManager.LogError(objEx3);

                    enumResult = PELRIMEXActivatorResult.ErrorResult;
                }

                SetActivationStatus(enumResult, sProductSeed);

                return enumResult;
            }
            catch (Exception objEx4)
            {
                // Catches other exceptions thrown in the try block. Exceptions raised inside the
                // catch blocks above, such as from the wizard in the free or trial branch, are not
                // caught here and reach the caller once finally has run.
                LogManager.LogError(objEx4);

                PELRIMEXActivatorResult enumResult = PELRIMEXActivatorResult.ErrorResult;
                SetActivationStatus(enumResult, sProductSeed);

                return enumResult;
            }
            finally
			{
                // Runs after a catch has computed its return value, so changes that the wizard or
                // the usage check made to objData are saved. Only the backup write is guarded; a
                // failing save or Restore replaces the pending result with its exception.
                ClientInformationManager.SetLocalAppInfo(objData);

                try
                {
                    ClientInformationManager.CreateBackupFile(objData);
                }
                catch (Exception objEx5)
                {
                    LogManager.LogError("***ERROR trying to create the backup data file. Please read the details below:");
                    LogManager.LogError(objEx5);
                }

                objOverride.Restore();
			}

            PELRIMEXActivatorResult enumfinalResult = PELRIMEXActivatorResult.ProfessionalProductResult;
            SetActivationStatus(enumfinalResult, sProductSeed);

            return enumfinalResult;
        }

        public static void EnsureDisplayWizardToday(string sProductSeed)
        {
            ClientInformationManager.EnsureDisplayWizardToday(sProductSeed);
        }

        /// <summary>
        /// A read failure is logged and turns into an empty string, which InactivateLicense then
        /// uses in its confirmation and server call.
        /// </summary>
        public static string GetCurrentSerialNumber(string sProductSeed)
        {
            try
            {
                return ClientInformationManager.GetSerialNumberFromInstallIniFile(sProductSeed);
            }
            catch (Exception objEx)
            {
                LogManager.LogError(objEx);

                return string.Empty;
            }            
        }

        /// <summary>
        /// Works on a freshly loaded copy, which also writes the serial back to the install ini
        /// file. A missing serial throws NoSerialNumberException to the caller.
        /// </summary>
        public static string GetMainRequestCode(string sProductSeed)
        {
            PELRIMEXActivationDataVO objActivationData = ClientInformationManager.GetLocalAppInfo(sProductSeed);

            FillCurrentLicenseData(objActivationData);

            return objActivationData.GeneratedRequestCode;
        }

        /// <summary>
        /// Reads only the in-process cache; for a seed that StartProgram has not handled yet, the
        /// result is ErrorResult.
        /// </summary>
        public static PELRIMEXActivatorResult GetCurrentActivationStatus(string sProductSeed)
		{
            return GetActivationStatus(sProductSeed);
		}

        /// <summary>
        /// -1 marks any failure, including a missing serial, so callers must test for it before
        /// using the value as a day count. The value is the one in the loaded data, since
        /// CheckProgramCanBeUsed does not run on this path.
        /// </summary>
        public static int GetTrialDaysLeft(string sProductSeed)
        {
            try
            {
                PELRIMEXActivationDataVO objActivationData = ClientInformationManager.GetLocalAppInfo(sProductSeed);

                FillCurrentLicenseData(objActivationData);

                return objActivationData.TrialDaysLeft;
            }
            catch
            {
                return -1;
            }
        }

        public static int GetUsedDays(string sProductSeed)
        {
            try
            {
                PELRIMEXActivationDataVO objActivationData = ClientInformationManager.GetLocalAppInfo(sProductSeed);

                FillCurrentLicenseData(objActivationData);

                return objActivationData.NumberOfDaysUsed;
            }
            catch
            {
                return -1;
            }
        }

        internal static int GetDefaultTrialDays(string sProductSeed)
        {
            if (_mapTrialDays.ContainsKey(sProductSeed))
            {
                return _mapTrialDays[sProductSeed];
            }

            return 0;
        }

        internal static void SetDefaultTrialDays(string sProductSeed, int iTrialDays)
        {
            _mapTrialDays[sProductSeed] = iTrialDays;
        }

        /// <summary>
        /// The product name comes before the web service key here, unlike in StartProgram. A
        /// license that is already activated returns ProfessionalProductResult after a message and
        /// a log entry, with no network call.
        /// </summary>
        public static PELRIMEXActivatorResult ActivateLicense(IWin32Window objParent, string sProductName, string sWebServiceKey, string sProductSeed)
        {
            EnsureDisplayWizardToday(sProductSeed);

            string sCurrentSerial = GetCurrentSerialNumber(sProductSeed);
            PELRIMEXActivationDataVO objData = ClientInformationManager.GetLocalAppInfo(sProductSeed);

            if (objData.Result != null &&
                objData.Result.ActivateStatus == OFCActivationStatus.ACTIVATED)
            {
                MessageBox.Show(Resources.msgActivationNotAvailable, Resources.msgLicenseManagementCaption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                LogManager.LogError(string.Format("** Attempt to Activate the already-activated Serial Number {0} was made **", sCurrentSerial));

                return PELRIMEXActivatorResult.ProfessionalProductResult;
            }

            return StartProgram(objParent, sWebServiceKey, sProductSeed, sProductName, ActivationWizardType.Regular);
        }

        /// <summary>
        /// Local data changes only after the server confirms the inactivation; every earlier exit
        /// returns false with the activation data unchanged.
        /// </summary>
        public static bool InactivateLicense(IWin32Window objParent, string sWebServiceKey, string sProductSeed)
        {
            string sCurrentSerial = GetCurrentSerialNumber(sProductSeed);
            // Computed before the status check, so a missing serial throws here even when the
            // license is not activated.
            string sCurrentRequestCode = GetMainRequestCode(sProductSeed);
            PELRIMEXActivationDataVO objData = ClientInformationManager.GetLocalAppInfo(sProductSeed);

            if (objData.Result == null ||
                objData.Result.ActivateStatus != OFCActivationStatus.ACTIVATED)
            {
                MessageBox.Show(Resources.msgInactivationNotAvailable, Resources.msgLicenseManagementCaption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                LogManager.LogError(string.Format("** Attempt to inactivate the non-activated Serial Number {0} was made **", sCurrentSerial));

                return false;
            }

            string sConfirmation = string.Format(Resources.msgInactivationConfirm, sCurrentSerial);
            if (MessageBox.Show(sConfirmation, Resources.msgLicenseManagementCaption, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
            {
                return false;
            }

            LogManager.LogError(string.Format("** Starting inactivate Serial Number {0} process **", sCurrentSerial));

            ServiceManager objService = new ServiceManager(objParent, sWebServiceKey);	
            if (!objService.InactivateLicense(sCurrentSerial, sCurrentRequestCode, Resources.msgLicenseInactivationReason))
            {
                MessageBox.Show(Resources.msgInactivationServerError, Resources.msgLicenseManagementCaption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);

                return false;
            }

            // Status and activation code are cleared before ResetData, then the data and its
            // backup are written. Unlike in StartProgram, a failing backup write is not caught
            // here.
            objData.Result.ActivateStatus = OFCActivationStatus.DEACTIVATED;
            objData.Result.ActivationCode = string.Empty;
            objData.ResetData();

            ClientInformationManager.SetLocalAppInfo(objData);
            ClientInformationManager.CreateBackupFile(objData);

            LogManager.LogError(string.Format("** Successfully inactivated the Serial Number {0} **", sCurrentSerial));

            return true;
        }

        private static PELRIMEXActivatorResult ShowActivationWizard(IWin32Window objParent, string sWebServiceKey, string sProductSeed, ref PELRIMEXActivationDataVO objData, StepControl objStep, ActivationWizardType enumWizardType)
        {
            return ShowActivationWizard(objParent, sWebServiceKey, sProductSeed, ref objData, objStep, enumWizardType, true);
        }

        /// <summary>
        /// Checks in order: the result already recorded today, then the corporate licence, and only
        /// then the wizard.
        /// </summary>
        private static PELRIMEXActivatorResult ShowActivationWizard(IWin32Window objParent, string sWebServiceKey, string sProductSeed, ref PELRIMEXActivationDataVO objData, StepControl objStep, ActivationWizardType enumWizardType, bool bCanShowLITEWarning)
        {
            PELRIMEXActivatorResult enumActivatorResult;

            // If the wizard already ran today and the stored result is free or trial, that result
            // is reused without showing anything. Any other stored result falls through.
            if (ClientInformationManager.AlreadyShowActivationWizardToday(objData.ProductSeed))
            {
                enumActivatorResult = ClientInformationManager.GetActivatorResultForToday(objData.ProductSeed);

                if (enumActivatorResult != PELRIMEXActivatorResult.ProfessionalProductResult)
                {
                    enumActivatorResult = ClientInformationManager.GetActivatorResultForToday(objData.ProductSeed);
                }

                if (enumActivatorResult == PELRIMEXActivatorResult.FreeProductResult ||
                    enumActivatorResult == PELRIMEXActivatorResult.TrialProductResult)
                {
                    return enumActivatorResult;
                }
            }

            CorporateSerialNumberServices objCorporateSerialServices = new CorporateSerialNumberServices();
            // Passed by ref, so the service may replace objData. A professional result returns
            // before the wizard and is not recorded as today's result.
            enumActivatorResult = objCorporateSerialServices.ActiveCorporateLicence(ref objData, sProductSeed);
            if (enumActivatorResult == PELRIMEXActivatorResult.ProfessionalProductResult)
            {
                return enumActivatorResult;
            }

            objData.DoNotShowDialog = enumWizardType == ActivationWizardType.Silent;

            PELRIMEXActivatorWizard objWizard = new PELRIMEXActivatorWizard(sWebServiceKey, objData, objStep, bCanShowLITEWarning);
            // A cancelled wizard returns early, so neither the reminder nor today's record
            // happens.
            if (objWizard.ShowDialog(objParent) == DialogResult.Cancel)
            {
                return PELRIMEXActivatorResult.CancelProductResult;
            }

            CheckTrialAndShowReminder(objParent, objData);

            ClientInformationManager.SetActivatiorResultForToday(objData.ProductSeed, objWizard.ActivatorResult);

            return objWizard.ActivatorResult;
        }

        /// <summary>
        /// Runs only after a silent wizard, and only with 1 to 3 trial days left. With 3 days the
        /// reminder shows; 4 returns at the first range check; 0 or a negative count returns at the
        /// second.
        /// </summary>
        private static void CheckTrialAndShowReminder(IWin32Window objParent, PELRIMEXActivationDataVO objData)
        {
            if (!objData.DoNotShowDialog)
            {
                return;
            }

            if (objData.TrialDaysLeft > 3)
            {
                return;
            }

            if (objData.TrialDaysLeft <= 0)
            {
                return;
            }

            PELRIMEXEvaluationReminder objWizard = new PELRIMEXEvaluationReminder();
            objWizard.ShowDialog(objParent, objData);
        }

        public static string GetDefaultRoamingPath()
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), CONST_S_XML_ROAMING_PATH);
        }

        private static void FillCurrentLicenseData(PELRIMEXActivationDataVO objData, string sProductName)
        {
            objData.ProductVersion = sProductName;

            FillCurrentLicenseData(objData);
        }
        /// <summary>
        /// Takes the serial from the install ini file first, then from objData, then from the
        /// backup file. For example, an empty ini value and a stored "ABC " give "ABC". If both are
        /// blank, the backup copy is tried, and a serial that is still blank throws
        /// NoSerialNumberException. The chosen serial is written back to the ini file before the
        /// request codes are generated from it.
        /// </summary>
        private static void FillCurrentLicenseData(PELRIMEXActivationDataVO objData)
        {
            string sSerialNumber = ClientInformationManager.GetSerialNumberFromInstallIniFile(objData.ProductSeed);
            if (sSerialNumber.Trim().Length == 0)
            {
                sSerialNumber = objData.SerialNumber.Trim();
            }
            if (sSerialNumber.Trim().Length == 0)
            {
                ClientInformationManager.CopyValuesFromBackupFile(objData);
                if (objData.SerialNumber.Trim().Length == 0)
                {
                    throw new NoSerialNumberException();
                }
            }
            else
            {
                objData.SerialNumber = sSerialNumber;
            }

            ClientInformationManager.SetSerialNumberToInstallIniFile(objData.ProductSeed, objData.SerialNumber);

            FillRequestCodes(objData);
        }

        /// <summary>
        /// When CheckProgramCanBeUsed throws to report a free or trial state, the save below is
        /// skipped, and StartProgram's finally saves the data instead.
        /// </summary>
        private static void CheckFreeDays(PELRIMEXActivationDataVO objData)
        {
            objData.CheckProgramCanBeUsed();

            ClientInformationManager.SetLocalAppInfo(objData);
        }

        /// <summary>
        /// The engine is built from the serial and seed, so the serial must be set first. All three
        /// codes start empty and are filled by ref; any output the engine leaves unset stays empty.
        /// </summary>
        internal static void FillRequestCodes(PELRIMEXActivationDataVO objActivationData)
        {
            PELRIMEXUpdateEngine objEngine = new PELRIMEXUpdateEngine(objActivationData.SerialNumber, objActivationData.ProductSeed);

            string sResult = string.Empty;
            string sResultAlternate1 = string.Empty;
            string sResultAlternate2 = string.Empty;

            objEngine.DoGenerateCode(objActivationData, ref sResult, ref sResultAlternate1, ref sResultAlternate2);

            objActivationData.GeneratedRequestCode = sResult;
            objActivationData.GeneratedRequestCodeAlternate1 = sResultAlternate1;
            objActivationData.GeneratedRequestCodeAlternate2 = sResultAlternate2;
        }

        /// <summary>
        /// Called on every path where StartProgram returns a result, overwriting any earlier entry
        /// for the seed.
        /// </summary>
        private static void SetActivationStatus(PELRIMEXActivatorResult enumActivatorResult, string sSeed)
        {
            _mapActivatorResult[sSeed] = enumActivatorResult;
        }

        private static PELRIMEXActivatorResult GetActivationStatus(string sSeed)
        {
            if (_mapActivatorResult.ContainsKey(sSeed))
            {
                return _mapActivatorResult[sSeed];
            }

            return PELRIMEXActivatorResult.ErrorResult;
        }
    }
}
