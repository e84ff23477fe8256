/*
 * Keeps a product's trial and activation record in two places under the common application data
 * folder: a binary-serialized record file in one folder tree, and a backup DLL in a second tree
 * that is compiled at run time from a settings template with the record's values pasted in.
 * GetLocalAppInfo loads the record and, when it fails validation, rebuilds it from the backup's
 * static getters through reflection; if that also fails, it falls back to a reset record.
 * CompareAppBackupInfo loads the backup, creating it when it cannot be loaded, and checks it field
 * by field against the record; on a mismatch it resets the record and throws FreeSystemException.
 * A per-product INI file beside the record holds the serial number, the last online check date and
 * the date and result of the last wizard run. Every path comes from the product seed, and missing
 * folders are created on first use.
 */
using System;
using System.Reflection;
using System.IO;
using System.CodeDom.Compiler;
using Microsoft.CSharp;
using Microsoft.Win32;
using System.Windows.Forms;
using System.Reflection.Emit;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Serialization.Formatters.Binary;
using Gajatko.IniFiles;
using PelreNor.Utilities.Packager;
using PELRIMEX.SysUpdate.Services;
using PELRIMEX.SysUpdate.Interface;

namespace PELRIMEX.SysUpdate
{
    /// <summary>
    ///This class is responsible for checking information about the client system 
    /// and saving/editing info about the File System Information client.
    /// </summary>
    sealed class ClientInformationManager
    {
        #region Declarations

        /// <summary>
        /// Subkey opened under HKEY_LOCAL_MACHINE by GetRegistryValue; the ProductName value below
        /// is read from it as a string.
        /// </summary>
        const String CONST_S_WIN_VERSION_PATH_REGISTRY = "SOFTWARE\\Microsoft\\Windows NT\\CurrentVersion";
        const String CONST_S_WIN_VERSION_KEY = "ProductName";
        /// <summary>
        /// The record file and the INI file live in the GetAppHost folder; the backup DLL lives in
        /// the GetAppBackupHost folder.
        /// </summary>
        const String CONST_S_FILE_NAME = "OFCIDSINFO.lck";
        const String CONST_S_FILE_INI_NAME = "OFCIDSINFO.ini";
        const String CONST_S_BACKUP_FILE_NAME = "WMediaOFCSecurity.dll";

        #endregion

        #region Methods

        /// <summary>
        /// Get the Client Windows Version using registry.
        /// </summary>
        /// <returns>Client Windows version.</returns>
        internal static String GetClientWinVersion ()
        {
            // Any failure gives an empty string instead of an exception, for example a missing
            // subkey or a value that is not a string.
            try
            {
                return GetRegistryValue(CONST_S_WIN_VERSION_PATH_REGISTRY, CONST_S_WIN_VERSION_KEY);
            }
            catch (Exception)
            {
                return "";
            }
        }

        /// <summary>
        /// Gets the registry value.
        /// </summary>
        /// <param name="sPath">Registry Path.</param>
        /// <param name="sKey">Key to look for in the registry.</param>
        /// <returns>Key value.</returns>
        private static String GetRegistryValue(String sPath, String sKey)
        {
            RegistryKey objPath = Registry.LocalMachine;

            // OpenSubKey opens the key read-only and returns null when the subkey is absent, so
            // the next line then throws NullReferenceException, which GetClientWinVersion catches.
            objPath = objPath.OpenSubKey(sPath);
            return (String)objPath.GetValue(sKey);
        }

        /// <summary>
        /// Evalutes the local file that contains information about number of trial days left, serial number, 
        /// last version of the software, registration date and other information about the product.
        /// </summary>
        /// <param name="sProductSeed">Product seed that identifies the folder where the file is stored.</param>
        /// <returns>Stored information about the product.</returns>
        internal static PELRIMEXActivationDataVO GetLocalAppInfo(String sProductSeed)
        {
            // GetAppHost creates the product folder if needed, so even this read-only lookup can
            // create directories.
            String sFileName = Path.Combine(GetAppHost(sProductSeed), CONST_S_FILE_NAME);
            PELRIMEXActivationDataVO objData = null;

            try
            {
                if (File.Exists(sFileName))
                {
                    objData = Deserialize(sFileName);

                    // The attributes are applied again after every successful read, not only when
                    // the file is written.
                    FileAttributes attributes = FileAttributes.System | FileAttributes.Hidden | FileAttributes.Encrypted;
                    File.SetAttributes(sFileName, attributes);
                }
                else
                {
                    // With no file yet, a fresh record for the seed goes through the same
                    // validation below as a loaded one.
                    objData = new PELRIMEXActivationDataVO(sProductSeed);
                }
            }
            catch (Exception)
            {
                // A file that cannot be read or cast is treated the same as a missing file.
                objData = new PELRIMEXActivationDataVO(sProductSeed);
            }

            // Recovery order is serialized file, then backup DLL, then a reset record. Each step
            // starts from a new instance, so nothing from a failed load carries over.
            if (!objData.Validate(sProductSeed))
            {
                LogManager.LogError("***ERROR validating object after Deserialize operation. The system will now try to copy data from the backup file");
                
                objData = new PELRIMEXActivationDataVO(sProductSeed);
                CopyValuesFromBackupFile(objData);

                if (!objData.Validate(sProductSeed))
                {
                    LogManager.LogError("***ERROR validating object after COPY BACKUP operation. The system will initialize a new license file");

                    objData = new PELRIMEXActivationDataVO(sProductSeed);
                    objData.ResetData();
                }
            }

            // When CheckChangedNumberOfDaysInTrial is true, the backup is recompiled from the
            // current values so that a later CompareAppBackupInfo sees matching data. A failure in
            // CreateBackupFile is not caught here and reaches the caller.
            if (objData.CheckChangedNumberOfDaysInTrial())
            {
                CreateBackupFile(objData);
            }
            
            return objData;
        }

        /// <summary>
        /// Deserialize file.
        /// </summary>
        /// <param name="sFile">File with serialized information.</param>
        /// <returns>Deserialized activation data.</returns>
        internal static PELRIMEXActivationDataVO Deserialize(String sFile)
        {
            // Opened read-only. The finally block closes the stream whether deserialization
            // succeeds or throws, and any exception passes on to the caller.
            FileStream objStream = new FileStream(sFile, FileMode.Open, FileAccess.Read);

            try
            {
                BinaryFormatter objFormatter = new BinaryFormatter();

                //-------------------------------------------------------------
                //Do not remove these two lines. These lines below are
                //necessary to avoid issues with different versions of PELRIMEXActivationDataVO
                //class when the user upgrades the OFC to a new version
                //-------------------------------------------------------------
                objFormatter.Binder = new AssemblyVersionIgnorerSerializationBinder();
                objFormatter.AssemblyFormat = FormatterAssemblyStyle.Simple;

                // The cast throws InvalidCastException if the stream holds another type.
                // GetLocalAppInfo treats that like an unreadable file.
                PELRIMEXActivationDataVO objResult = (PELRIMEXActivationDataVO)objFormatter.Deserialize(objStream);

                return objResult;
            }
            finally
            {
                objStream.Close();
            }
        }

        /// <summary>
        /// Serialize objItem object.
        /// </summary>
        /// <param name="objItem">Object to serialize.</param>
        internal static void SetLocalAppInfo(PELRIMEXActivationDataVO objItem)
        {
            try
            {
                BinaryFormatter objFormatter = new BinaryFormatter();
                // The path comes from the record's own ProductSeed, so this writes to the same
                // file GetLocalAppInfo reads for that seed.
                FileStream objFileStream = new FileStream(Path.Combine(GetAppHost(objItem.ProductSeed), CONST_S_FILE_NAME),
                                                          FileMode.OpenOrCreate);

                objFormatter.Serialize(objFileStream, objItem);
                objFileStream.Close();

                FileAttributes attributes = FileAttributes.System | FileAttributes.Hidden | FileAttributes.Encrypted;
                // FileStream.Name is still readable after Close. Any failure in this method is
                // only logged, so the caller gets no signal that the save did not happen.
                File.SetAttributes(objFileStream.Name, attributes);
            }
            catch (Exception objException)
            {
                LogManager.LogError("***ERROR trying to serialize the app info data file. Please read the details below:");
                LogManager.LogError(objException);
            }
        }

        /// <summary>
        /// Copies the backup DLL's stored values into objData. A missing or unloadable backup
        /// returns at once and leaves objData untouched. The bytes are loaded with
        /// Assembly.Load(byte[]) rather than from the path.
        /// </summary>
        internal static void CopyValuesFromBackupFile(PELRIMEXActivationDataVO objData)
        {
            Assembly objAssembly = null;
            String sFileName = Path.Combine(GetAppBackupHost(objData.ProductSeed), CONST_S_BACKUP_FILE_NAME);

            try
            {
                byte[] arrBytes = GetBytesFromBackupFile(sFileName);
                objAssembly = Assembly.Load(arrBytes);
            }
            catch (Exception)
            {
                return;
            }

            try
            {
                // Every getter is a public static parameterless method on the type
                // OFCSecurityBackup, invoked with a null target and no arguments. A missing type
                // makes GetType return null, and the outer catch swallows the resulting exception.
                MethodInfo methodGetPartNumber = objAssembly.GetType("OFCSecurityBackup").GetMethod("GetPartNumber");
                MethodInfo methodGetSecuranceCode = objAssembly.GetType("OFCSecurityBackup").GetMethod("GetRequestCode");
                MethodInfo methodGetAlternateCode = objAssembly.GetType("OFCSecurityBackup").GetMethod("GetRequestCodeAlternate1");
                MethodInfo methodGetAlternateCode2 = objAssembly.GetType("OFCSecurityBackup").GetMethod("GetRequestCodeAlternate2");
                MethodInfo methodGetRegisteredDate = objAssembly.GetType("OFCSecurityBackup").GetMethod("GetRegisteredDates");
                MethodInfo methodGetVersion = objAssembly.GetType("OFCSecurityBackup").GetMethod("GetVersion");
                MethodInfo methodGetLastIndex = objAssembly.GetType("OFCSecurityBackup").GetMethod("GetLastIndex");

                objData.SerialNumber = (String)methodGetPartNumber.Invoke(null, null);
                objData.GeneratedRequestCode = (String)methodGetSecuranceCode.Invoke(null, null);

                // Only the two alternate getters are checked for null. When one is absent, its
                // field keeps its current value instead of aborting the copy.
                if (methodGetAlternateCode != null)
                    objData.GeneratedRequestCodeAlternate1 = (String)methodGetAlternateCode.Invoke(null, null);

                if (methodGetAlternateCode2 != null)
                    objData.GeneratedRequestCodeAlternate2 = (String)methodGetAlternateCode2.Invoke(null, null);

                objData.ProductVersion = (String)methodGetVersion.Invoke(null, null);
                objData.SetRegisteredDate((String)methodGetRegisteredDate.Invoke(null, null));
                // Fields are assigned one at a time, so an exception partway through leaves the
                // earlier assignments in objData.
                objData.SetTrialDaysLeft((Int32)methodGetLastIndex.Invoke(null, null));

                // The online check runs only when both codes are non-blank, and Result is set only
                // for an ACTIVATED reply. ServiceManager.CurrentInstance is null until a
                // ServiceManager has been constructed; the catch below absorbs that case along
                // with network errors.
                if ((objData.GeneratedRequestCode.Trim().Length > 0) && objData.SerialNumber.Trim().Length > 0)
                {
                    try
                    {
                        OFCActivationResult objResult = ServiceManager.CurrentInstance.CheckProductActivation(objData.GeneratedRequestCode, objData.SerialNumber);

                        if (objResult.ActivateStatus == OFCActivationStatus.ACTIVATED)
                        {
                            objData.Result = objResult;
                        }
                    }
                    catch
                    {
                        //Ignore... Implemented for the case of the user does not have internet connection
                        //or if the server is not available
                    }
                }
            }
            catch
            {
                //Possible upgrade... Just let it be... hahaha
            }
        }

        /// <summary>
        /// Compares the app static data and the serialized data to detect any modification attempting to use the product for free.
        /// </summary>
        /// <param name="objData">Object containing data about the status of the product and its personalization.</param>
        internal static void CompareAppBackupInfo(PELRIMEXActivationDataVO objData)
        {
            String sRegisteredDates = objData.RegisteredDates;

            Assembly objAssembly = null;
            // The backup path is built from the same seed as the record, but in the backup folder
            // tree.
            String sFileName = Path.Combine(GetAppBackupHost(objData.ProductSeed), CONST_S_BACKUP_FILE_NAME);

            try
            {
                byte[] arrBytes = GetBytesFromBackupFile(sFileName);
                objAssembly = Assembly.Load(arrBytes);
            }
            catch (Exception)
            {
                 // When the backup cannot be read or loaded, it is compiled from the current data
                 // and loaded again. A compile failure is logged and rethrown, and a failure of
                 // the second load is not caught.
                 try
                {
                    CreateBackupFile(objData);
                }
                catch (Exception objInternalException)
                {
                    LogManager.LogError("***ERROR trying to create the backup data file. Please read the details below:");
                    LogManager.LogError(objInternalException);

                    throw objInternalException; 
                }

                byte[] arrBytes = GetBytesFromBackupFile(sFileName);
                objAssembly = Assembly.Load(arrBytes);
            }

            // A backup just created at 259 holds the current values, so this comparison normally
            // passes in that case.
            if (!CompareAppBackupInfo(objData, objAssembly))
            {
                // The warning dialog appears only for a record that is not ACTIVATED; an activated
                // record only logs. Both paths go on to reset the data and throw.
                if ((objData.Result == null) ||
                        (objData.Result.ActivateStatus != OFCActivationStatus.ACTIVATED))
                {
                    LogManager.LogError("***Error comparing serialized file and backup file. Please check the log for details****");

                    MessageBox.Show(Properties.Resources.msgErrorValidatingLicenseData,
                        Properties.Resources.msgValidationErrorCaption, MessageBoxButtons.OK,
                        MessageBoxIcon.Warning);
                }
                else
                {
                    LogManager.LogError("***IGNORED BECAUSE THE SYSTEM IS ALREADY ACTIVATED: Error comparing serialized file and backup file. Please check the log for details****");
                }

                // ResetData acts on the caller's instance, so the caller holds reset data when
                // FreeSystemException reaches it.
                objData.ResetData();
                throw new FreeSystemException();
            }
        }

        /// <summary>
        /// Create the backup file for the given data.
        /// </summary>
        /// <param name="objData">Object containing the data to serialize.</param>
        internal static void CreateBackupFile(PELRIMEXActivationDataVO objData)
        {
            // The old DLL is deleted first; File.Delete does not throw when the file is absent.
            // The template is then compiled against mscorlib only, straight to sFile on disk,
            // because the last CompilerParameters argument turns off in-memory generation.
            String sFile = Path.Combine(GetAppBackupHost(objData.ProductSeed), CONST_S_BACKUP_FILE_NAME);

            File.Delete(sFile);
            CSharpCodeProvider provider = (CSharpCodeProvider)CodeDomProvider.CreateProvider("CSharp");
            CompilerParameters objParams = new CompilerParameters(new[] { "mscorlib.dll" }, sFile, false);
            objParams.GenerateExecutable = false;

            String sProviderCode = Properties.Settings.Default.PELRIMEXSecurityAssemblyCode;

            // Each placeholder is replaced with the record's value as raw text. No placeholder is
            // a prefix of another, so the order of these replacements does not change the result.
            sProviderCode =
                sProviderCode.Replace("&SerialNumber", objData.SerialNumber);
            
            sProviderCode =
                sProviderCode.Replace("&RegisteredDates", objData.RegisteredDates);

            sProviderCode =
                sProviderCode.Replace("&ProductVersion", objData.ProductVersion);

            sProviderCode =
                sProviderCode.Replace("&RequestCodeMain", objData.GeneratedRequestCode);

            sProviderCode =
                sProviderCode.Replace("&RequestCodeAlternate1", objData.GeneratedRequestCodeAlternate1);

            sProviderCode =
                sProviderCode.Replace("&RequestCodeAlternate2", objData.GeneratedRequestCodeAlternate2);

            // TrialDaysLeft goes in as its decimal text, for example 27 becomes "27". GetLastIndex
            // later returns it as an Int32.
            sProviderCode =
                sProviderCode.Replace("&LastIndex", objData.TrialDaysLeft.ToString());

            CompilerResults objResults = null;

            // An exception thrown by the compiler call, as opposed to reported compile errors, is
            // logged and the whole method is called again. The retries continue until one call
            // gets past this point.
            try {
                objResults = provider.CompileAssemblyFromSource(objParams, new[] { sProviderCode });
            }
            catch (Exception objException)
            {
                LogManager.LogError(String.Format("**** ERROR trying to create the backup file [{0}]. The system will try again. See details below.", sFile));
                LogManager.LogError(objException);
                CreateBackupFile(objData);
                return;
            }
            

            // Compile errors are collected in objResults.Errors rather than thrown. They are
            // turned into one Exception using the resource message.
            if (objResults.Errors.Count > 0)
            {
                throw new Exception(String.Format(Properties.Resources.msgErrorCreatingBackupData, objResults.Errors.ToString()));
            }

            // The attributes are set only after a compile with no errors.
            FileAttributes attributes = FileAttributes.System | FileAttributes.Hidden | FileAttributes.Encrypted;
            File.SetAttributes(sFile, attributes);
        }

        /// <summary>
        /// Returns Serial Number from the product ini file.
        /// </summary>
        /// <returns>Serial Number in the file.</returns>
        internal static String GetSerialNumberFromInstallIniFile(String sProductSeed)
        {
            String iniFile = GetINIFileName(sProductSeed);
            
            // The section is PelreNorRALMETEC. An empty string comes back when the key is missing
            // or the file cannot be read.
            return GetIniFileString(iniFile, "PelreNorRALMETEC", "SerialNumber", "");
        }

        internal static String GetLastInternetCheckFromInstallIniFile(String sProductSeed)
        {
            String iniFile = GetINIFileName(sProductSeed);

            return GetIniFileString(iniFile, "PelreNorRALMETEC", "LastInternetCheck", "");
        }

        /// <summary>
        /// Change the Serial Number to a new one.
        /// </summary>
        /// <param name="sNewSerialNumber">New serial number.</param>
        internal static void SetSerialNumberToInstallIniFile(String sProductSeed, String sNewSerialNumber)
        {
            // The format is checked before any write. An invalid serial throws, whereas a failed
            // INI write is only shown in a dialog and swallowed.
            if (!IsSerialNumberValid(sNewSerialNumber))
            {
                throw new Exception("Invalid Serial Number format. Please enter your Serial Number in the format 999-99999999");
            }

            SaveStringToIniFile(GetINIFileName(sProductSeed), "PelreNorRALMETEC", "SerialNumber", sNewSerialNumber);
        }

        internal static void SetLastInternetCheckToInstallIniFile(String sProductSeed, DateTime dtLastInternetCheck)
        {
            // The date is written as year-month-day without zero padding, so a single-digit month
            // or day has one digit. GetLastInternetCheck reads it back with DateTime.TryParse.
            String sDate = String.Format("{0}-{1}-{2}", dtLastInternetCheck.Year, dtLastInternetCheck.Month, dtLastInternetCheck.Day);

            SaveStringToIniFile(GetINIFileName(sProductSeed), "PelreNorRALMETEC", "LastInternetCheck", sDate);
        }

        /// <summary>
        /// Check if the new Serial Number matches the pattern.
        /// </summary>
        /// <param name="sNewSerialNumber">Serial Number to be validated.</param>
        /// <returns>True if the Serial Number matches the pattern; false otherwise.</returns>
        internal static Boolean IsSerialNumberValid(String sNewSerialNumber)
        {
            /*
             * System Serial Numbers always match the pattern
             *  999-99999999
             *  
             * This method will check if the provided Serial Number matches
             * the pattern.
             */

            String sSerialNumber = sNewSerialNumber.Trim();

            // After trimming, the serial must be exactly 12 characters: 3 digits, a hyphen, then 8
            // digits. A null argument throws at Trim above.
            if (sSerialNumber.Length != 12)
            {
                return false;
            }

            // IndexOf finds the first hyphen. A serial starting with "-" or "12-" fails here, and
            // a hyphen at any position other than 3 fails in the digit loop.
            if (sSerialNumber.IndexOf("-") != 3)
            {
                return false;
            }

            for (int i = 0; i < 12; i++)
            {
                if (i != 3)
                {
                    Char cChecar = sSerialNumber[i];
                    
                    Int32 iRes = -1;
                    // Char.IsDigit also accepts decimal digits from non-Latin scripts, but
                    // Convert.ToInt32 rejects them with an exception, which becomes -1. So only 0
                    // to 9 pass. For example, "123-45678901" passes and "123-4567890A" fails at
                    // index 11.
                    try { iRes = Char.IsDigit(cChecar) ? Convert.ToInt32(cChecar.ToString()) : -1; }
                    catch { iRes = -1; }

                    if (iRes == -1)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        private static String GetAppHost(String sProductSeed)
        {
            // The resulting path is CommonApplicationData, then the RootDirectory setting, then
            // the seed. CreateDirectory also creates any missing parent folders.
            String sDir = Path.Combine(
                Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                             Properties.Settings.Default.RootDirectory), sProductSeed);

            if (!Directory.Exists(sDir))
            {
                Directory.CreateDirectory(sDir);
            }

            return sDir;
        }

        private static String GetAppBackupHost(String sProductSeed)
        {
            // The same layout under RootDirectoryBackup, so the record and its backup sit in
            // separate folder trees.
            String sDir = Path.Combine(
                Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                             Properties.Settings.Default.RootDirectoryBackup), sProductSeed);

            if (!Directory.Exists(sDir))
            {
                Directory.CreateDirectory(sDir);
            }

            return sDir;
        }

        private static String GetIniFileString(String iniFile, string category, string key, String defaultValue)
        {
            try
            {
                IniFile ini = IniFile.FromFile(iniFile);

                // A key that is present comes back as stored. A null result is replaced by
                // defaultValue.
                String sreturn = ini[category][key];

                if (sreturn == null)
                {
                    sreturn = defaultValue;
                }

                return sreturn;
            }
            catch (Exception objException)
            {
                // Any exception is logged and shown in an error dialog, and then defaultValue is
                // returned, so callers never see the exception.
                LogManager.LogError(objException);

                MessageBox.Show(string.Format(Properties.Resources.msgErrorReadingINIFile, objException.ToString()),
                                Properties.Resources.msgErrorReadingINIFileTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            return defaultValue;
        }

        private static void SaveStringToIniFile(String iniFile, string category, string key, String sValue)
        {
            try
            {
                // The whole file is loaded, one key is changed and the file is saved back. Errors
                // are shown and not rethrown, so the caller cannot tell the write failed.
                IniFile ini = IniFile.FromFile(iniFile);
                ini[category][key] = sValue;
                ini.Save(iniFile);
            }
            catch (Exception objException)
            {
                LogManager.LogError(objException);

                MessageBox.Show(string.Format(Properties.Resources.msgErrorWritingINIFile, objException.ToString()),
                                Properties.Resources.msgErrorWritingINIFileTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }


        private static byte[] GetBytesFromBackupFile(String sFileName)
        {
            // FileMode.Open throws when the file is missing. Both callers catch that and treat it
            // as an unusable backup.
            FileStream objStream = new FileStream(sFileName, FileMode.Open);
            byte[] arrBytes = new byte[objStream.Length];

            objStream.Read(arrBytes, 0, arrBytes.Length);
            objStream.Close();

            return arrBytes;
        }

        /// <summary>
        /// Returns false at the first mismatch, after logging both values. Any exception, such as a
        /// missing type or method, a null field or a wrong return type, is logged and also gives
        /// false.
        /// </summary>
        private static bool CompareAppBackupInfo(PELRIMEXActivationDataVO objData, Assembly objAssembly)
        {
            //fazer a comparacao dos dados no backup file e no assembly em execucao

            try
            {
                MethodInfo methodGetPartNumber = objAssembly.GetType("OFCSecurityBackup").GetMethod("GetPartNumber");
                MethodInfo methodGetSecuranceCode = objAssembly.GetType("OFCSecurityBackup").GetMethod("GetRequestCode");
                MethodInfo methodGetAlternateCode = objAssembly.GetType("OFCSecurityBackup").GetMethod("GetRequestCodeAlternate1");
                MethodInfo methodGetRegisteredDate = objAssembly.GetType("OFCSecurityBackup").GetMethod("GetRegisteredDates");
                MethodInfo methodGetVersion = objAssembly.GetType("OFCSecurityBackup").GetMethod("GetVersion");
                MethodInfo methodGetLastIndex = objAssembly.GetType("OFCSecurityBackup").GetMethod("GetLastIndex");

                //Talvez seja necessario um UPGRADE caso haja um Serial Number Antigo
                //e antigo não é TRIAL e ele tenta atualizar o Serial Number. Por isto, do lado de Upgrade, este formato não vai ser validado
                if (!objData.SerialNumber.Trim().Equals((String)methodGetPartNumber.Invoke(null, null)))
                {
                    LogManager.LogError(String.Format("COMPARISON ERROR: Serial Number ({0}) is different from the one serialized in the backup file ({1}). The system will stop now.",
                        objData.SerialNumber, (String)methodGetPartNumber.Invoke(null, null)));

                    return false;
                }

                // A mismatch of the main request code is accepted when
                // GeneratedRequestCodeAlternate1 matches instead. GeneratedRequestCodeAlternate2
                // is never compared.
                if (!objData.GeneratedRequestCode.Trim().Equals((String)methodGetSecuranceCode.Invoke(null, null)))
                {
                    LogManager.LogError(String.Format("COMPARISON ERROR: GeneratedRequestCode ({0}) is different from the one serialized in the backup file ({1}). Checking second request code.",
                        objData.GeneratedRequestCode, (String)methodGetSecuranceCode.Invoke(null, null)));

                    //CHECKING ALTERNATE CODE - IF MATCHES BACKUP, OK; OTHERWISE, ERROR!
                        if (!objData.GeneratedRequestCodeAlternate1.Trim().Equals((String)methodGetAlternateCode.Invoke(null, null)))
                        {
                            LogManager.LogError(String.Format("COMPARISON ERROR: GeneratedRequestCodeAlternate1 ({0}) is different from the one serialized in the backup file ({1}). The system will stop now.",
                                objData.GeneratedRequestCodeAlternate1, (String)methodGetAlternateCode.Invoke(null, null)));
                            
                            return false;
                        }
                }

                String sBackupRegisteredDate = (String)methodGetRegisteredDate.Invoke(null, null);

                // Local strings are trimmed before comparing, but the backup's values are compared
                // as returned, so a backup value with surrounding spaces never matches.
                if (!objData.RegisteredDates.Trim().Equals(sBackupRegisteredDate))
                {
                    LogManager.LogError(String.Format("COMPARISON ERROR: Registered Dates ({0}) is different from the one serialized in the backup file ({1}). The system will stop now.",
                        objData.RegisteredDates, sBackupRegisteredDate ));

                    return false;
                }

                // Trial days are compared as integers, for example local 27 against backup 27
                // passes and 27 against 28 fails.
                if (objData.TrialDaysLeft != ((Int32)methodGetLastIndex.Invoke(null, null)))
                {
                    LogManager.LogError(String.Format("COMPARISON ERROR: Trial Days Left ({0}) is different from the one serialized in the backup file ({1}). The system will stop now.",
                        objData.TrialDaysLeft, (Int32)methodGetLastIndex.Invoke(null, null)));

                    return false;
                }
            }
            catch (Exception ex)
            {
                LogManager.LogError(String.Format("COMPARISON ERROR: an unexpected error has been thrown: {0}", ex.ToString()));
                return false;
            }

            return true;
        }

        private static string GetINIFileName(String sProductSeed)
        {
            String iniFile = Path.Combine(GetAppHost(sProductSeed), CONST_S_FILE_INI_NAME);
            
            return iniFile;
        }


        #endregion

        /// <summary>
        /// Verifies if the screen that asks the user
        /// to register the product must be displayed or not today.
        /// </summary>
        /// <returns>true if the form must be displayed today; false otherwise.</returns>
        internal static Boolean AlreadyShowActivationWizardToday(String sProductSeed)
        {
            // The time of day is ignored; only year, month and day are compared with today. An
            // empty or unparseable entry gives false, meaning the wizard should be shown.
            String sLastVersion = GetIniFileString(GetINIFileName(sProductSeed), "PelreNorRALMETEC", "LastRegistryWizardDate", "");

            DateTime objLastDate;
            if (DateTime.TryParse(sLastVersion, out objLastDate))
            {
                if (objLastDate.Year == DateTime.Today.Year)
                {
                    if (objLastDate.Month == DateTime.Today.Month)
                    {
                        if (objLastDate.Day == DateTime.Today.Day)
                        {
                            //The form must not be displayed today
                            return true;
                        }
                    }
                }

                return false;
            }
            else
            {
                return false;
            }
        }


        /// <summary>
        /// Saves the activation result for today.
        /// </summary>
        /// <param name="enumActivatorResult">Result obtained when showing the user form asking to provide the activation code.</param>
        internal static void SetActivatiorResultForToday(String sProductSeed, PELRIMEXActivatorResult enumActivatorResult)
        {
            // Uses the same unpadded year-month-day format, which AlreadyShowActivationWizardToday
            // parses back.
            String sCurrentDate = String.Format("{0}-{1}-{2}", DateTime.Today.Year, DateTime.Today.Month, DateTime.Today.Day);

            SaveStringToIniFile(GetINIFileName(sProductSeed), "PelreNorRALMETEC", "LastRegistryWizardDate", sCurrentDate);
            // The enum is stored as its integer value, which GetActivatorResultForToday converts
            // back.
            SaveStringToIniFile(GetINIFileName(sProductSeed), "PelreNorRALMETEC", "LastRegistryWizard", ((Int32)enumActivatorResult).ToString());

        }

        internal static void EnsureDisplayWizardToday(String sProductSeed)
        {
            // Blank values fail TryParse, so AlreadyShowActivationWizardToday returns false and
            // GetActivatorResultForToday returns ErrorResult until a new result is saved.
            SaveStringToIniFile(GetINIFileName(sProductSeed), "PelreNorRALMETEC", "LastRegistryWizardDate", String.Empty);
            SaveStringToIniFile(GetINIFileName(sProductSeed), "PelreNorRALMETEC", "LastRegistryWizard", String.Empty);

        }

        /// <summary>
        /// Gets the result obtained by the last activation/digit of SN, if it was done today. If not, returns PELRIMEXActivatorResult.ErrorResult.
        /// </summary>
        /// <returns>Result of the Activation, if the activation was obtained today; PELRIMEXActivatorResult.ErrorResult otherwise.</returns>
        internal static PELRIMEXActivatorResult GetActivatorResultForToday(String sProductSeed)
        {
            // A stored result is used only if the stored date is today; otherwise ErrorResult is
            // returned.
            if (!AlreadyShowActivationWizardToday(sProductSeed))
            {
                return PELRIMEXActivatorResult.ErrorResult;
            }
            String sLastResult = GetIniFileString(GetINIFileName(sProductSeed), "PelreNorRALMETEC", "LastRegistryWizard", "");

            try
            {
                // An empty or non-numeric value throws and becomes ErrorResult. Any integer that
                // parses is cast to the enum, even one with no named member.
                Int32 iResult = Convert.ToInt32(sLastResult);

                return (PELRIMEXActivatorResult)iResult;
            }
            catch
            {
                return PELRIMEXActivatorResult.ErrorResult;
            }
        }
    }
}
