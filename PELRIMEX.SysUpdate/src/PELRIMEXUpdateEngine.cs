/*
 * Builds three 26-character activation request codes from a machine identifier, the product serial
 * number, the product seed and a one-letter Windows version tag. DoGenerateCode first gathers
 * three hardware identifiers. For V1 data these are a pseudo-MAC made from the disk volume serial
 * and processor IDs, plus two adapter MACs; other versions use WMI and NetworkInterface MAC
 * addresses. GetMixUpString picks characters from each input at a sequence's CodeOne positions,
 * SetMixUpString scatters them into the field buffers at CodeTwo positions, and GetRequestCode
 * joins each buffer, showing unset slots as '-'. Hardware values that cannot be read are replaced
 * by a placeholder or an empty string.
 */
using System;
using System.Text;
using System.Net.NetworkInformation;
using System.Management;
using System.IO;

namespace PELRIMEX.SysUpdate
{
    internal sealed class PELRIMEXUpdateEngine
    {
        private const string CONST_S_MAC_ADRESS_WMI_PATH = "Win32_NetworkAdapterConfiguration";
        private const string CONST_S_WIN_PROCCESS_WMI_PATH = "Win32_Processor";
        private const string CONST_S_MAC_ADRESS_CONFIG_KEY = "MacAddress";
        private const string CONST_S_WIN_VERSION_CONFIG_KEY = "WindowsVersion";
        private const string CONST_S_EMPTY_MAC_ADRESS = "EMPTY_MAC_ADDRESS";

        /// <summary>
        /// Twelve hex digits, the length of a MAC address without separators; the V1 pseudo-MAC is
        /// padded or cut to this length before being split into six colon-separated pairs.
        /// </summary>
        private const int CONST_I_MACADDRESS_LENGTH = 12;

        /// <summary>
        /// Position sequences: CodeOne lists which characters are picked from a source string, and
        /// CodeTwo lists which request-code slots receive them; for the OS version only CodeOne is
        /// used, and it serves as slot positions.
        /// </summary>
        private readonly OFCSerialNumberSequence _objSerialNumber;
        private readonly OFCMacAdressSequence _objMacAdress;
        private readonly OFCProductSeedSequence _objProductSeed;
        private readonly OFCOSVerionSequence _objOSVersion;

        private string _sSerialNumber;
        private string _sProductSeed;
        /// <summary>
        /// One 26-slot buffer per request code, kept as fields, so slots that a call does not write
        /// keep what an earlier call on this instance left in them.
        /// </summary>
        private string[] _arrRequestCode1;
        private string[] _arrRequestCode2;
        private string[] _arrRequestCode3;

        /// <summary>
        /// Serial number and seed are stored as given; they are trimmed and uppercased only when
        /// characters are picked from them.
        /// </summary>
        internal PELRIMEXUpdateEngine(string sSerialNumber, string sProductSeed)
        {
            _sSerialNumber = sSerialNumber;
            _sProductSeed = sProductSeed;

            _objSerialNumber = new OFCSerialNumberSequence();
            _objMacAdress = new OFCMacAdressSequence();
            _objProductSeed = new OFCProductSeedSequence();
            _objOSVersion = new OFCOSVerionSequence();

            _arrRequestCode1 = new string[26];
            _arrRequestCode2 = new string[26];
            _arrRequestCode3 = new string[26];
        }

        /// <summary>
        /// The three outputs differ only in which hardware identifier feeds them: main, first
        /// alternate or second alternate. Writes happen in the order seed, hardware, serial, OS
        /// tag, so if two sequences share a slot the later write wins. Every source must be long
        /// enough for its CodeOne positions, or the indexing throws.
        /// </summary>
        internal void DoGenerateCode(PELRIMEXActivationDataVO objActivationData, ref string sRequestCode, ref string sRequestCodeAlternate1, ref string sRequestCodeAlternate2)
        {
            string sSerialNumber = string.Empty;
            string sMacAdress = string.Empty;
            string sMacAdress2 = string.Empty;
            string sMacAdress3 = string.Empty;
            string sProductSeed = string.Empty;
            string sMacAdressAlternate1 = string.Empty;
            string sMacAdressAlternate2 = string.Empty;

            string sMacAddressAlternate3 = string.Empty;

            // Naming shifts here: sMacAdressAlternate1 receives the main identifier,
            // sMacAdressAlternate2 the first alternate, and sMacAddressAlternate3 the second.
            FillClientMacAdress(objActivationData, ref sMacAdressAlternate1, ref sMacAdressAlternate2, ref sMacAddressAlternate3);

            string sOSTag = GetSystemOperacionalTag(ClientInformationManager.GetClientWinVersion());
            sSerialNumber = GetMixUpString(_sSerialNumber, _objSerialNumber.CodeOne);
            sMacAdress = GetMixUpString(sMacAdressAlternate1, _objMacAdress.CodeOne);
            sMacAdress2 = GetMixUpString(sMacAdressAlternate2, _objMacAdress.CodeOne);
            sMacAdress3 = GetMixUpString(sMacAddressAlternate3, _objMacAdress.CodeOne);

            sProductSeed = GetMixUpString(_sProductSeed, _objProductSeed.CodeOne);

            SetMixUpString(sProductSeed, _arrRequestCode1, _objProductSeed.CodeTwo);
            SetMixUpString(sProductSeed, _arrRequestCode2, _objProductSeed.CodeTwo);
            SetMixUpString(sProductSeed, _arrRequestCode3, _objProductSeed.CodeTwo);

            SetMixUpString(sMacAdress, _arrRequestCode1, _objMacAdress.CodeTwo);
            SetMixUpString(sMacAdress2, _arrRequestCode2, _objMacAdress.CodeTwo);
            SetMixUpString(sMacAdress3, _arrRequestCode3, _objMacAdress.CodeTwo);

            SetMixUpString(sSerialNumber, _arrRequestCode1, _objSerialNumber.CodeTwo);
            SetMixUpString(sSerialNumber, _arrRequestCode2, _objSerialNumber.CodeTwo);
            SetMixUpString(sSerialNumber, _arrRequestCode3, _objSerialNumber.CodeTwo);

            // The tag is a single letter, so the OS sequence can hold only one position; a second
            // position would read past the tag and throw.
            SetMixUpString(sOSTag, _arrRequestCode1, _objOSVersion.CodeOne);
            SetMixUpString(sOSTag, _arrRequestCode2, _objOSVersion.CodeOne);
            SetMixUpString(sOSTag, _arrRequestCode3, _objOSVersion.CodeOne);

            sRequestCode = GetRequestCode(_arrRequestCode1);
            sRequestCodeAlternate1 = GetRequestCode(_arrRequestCode2);
            sRequestCodeAlternate2 = GetRequestCode(_arrRequestCode3);
        }

        /// <summary>
        /// Version V1 uses the disk/processor pseudo-MAC, while None and any other value use the
        /// older adapter lookup; in both cases the chosen values are then written to the log
        /// through LogError.
        /// </summary>
        private void FillClientMacAdress(PELRIMEXActivationDataVO objActivationData, ref string sMacAddress, ref string sMacAddressAlternate1, ref string sMacAddressAlternate2)
        {
            switch (objActivationData.Version)
            {
                case PELRIMEXActivationDataVersion.V1:
                    FillClientHDAndProcessorSerialNumber(ref sMacAddress, ref sMacAddressAlternate1, ref sMacAddressAlternate2);
                    break;
                case PELRIMEXActivationDataVersion.None:
                default:
                    OldFillClientMacAdress(ref sMacAddress, ref sMacAddressAlternate1, ref sMacAddressAlternate2);
                    break;
            }

            LogManager.LogError(string.Format("***FillClientMacAdress - Main MacAddress: {0}. Alternate1: {1}. Alternate2: {2}", sMacAddress, sMacAddressAlternate1, sMacAddressAlternate2));
        }

        /// <summary>
        /// Example: disk serial ABCD1234 and processor ID XYZ give ABCD1234ZYX, which is padded to
        /// ABCD1234ZYXF and formatted as AB:CD:12:34:ZY:XF. With both reads empty the result is
        /// FF:FF:FF:FF:FF:FF.
        /// </summary>
        private void FillClientHDAndProcessorSerialNumber(ref string sMacAddress, ref string sMacAddressAlternate1, ref string sMacAddressAlternate2)
        {
            string sProcessorSerialNumber = GetProcessorSerialNumber();
            string sHDSerialNumber = GetHDSerialNumber();

            // The disk serial comes first, then the processor ID reversed; with an 8-character
            // volume serial, the last four of the 12 characters come from the end of the processor
            // ID.
            string sHDAndProcessorSerialNumber = string.Format("{0}{1}", sHDSerialNumber, Reverse(sProcessorSerialNumber));

            for (; sHDAndProcessorSerialNumber.Length < CONST_I_MACADDRESS_LENGTH; sHDAndProcessorSerialNumber += "F") { }  //acrescenta o preenchimento em caso de haver menos de 12 caracteres

            if (sHDAndProcessorSerialNumber.Length > CONST_I_MACADDRESS_LENGTH)
            {
                //pega os primeiros 12 caracteres
                sHDAndProcessorSerialNumber = sHDAndProcessorSerialNumber.Substring(0, CONST_I_MACADDRESS_LENGTH);
            }

            //formata o MacAddress com o formato 00:00:00:00:00:00
            string sMacAddressFormated = string.Empty;

            // The string is exactly 12 characters here, so stepping two at a time covers six pairs
            // and never reads past the end.
            for (int i = 0; i < sHDAndProcessorSerialNumber.Length; i++, i++)
            {
                sMacAddressFormated = string.Format("{0}{1}:", sMacAddressFormated, sHDAndProcessorSerialNumber.Substring(i, 2));
            }

            // Drops the trailing colon left by the last pair.
            sMacAddressFormated = sMacAddressFormated.Substring(0, sMacAddressFormated.Length - 1);

            sMacAddress = sMacAddressFormated;

            LogManager.LogError(string.Format("***FillClientHDAndProcessorSerialNumber - Using main MacAddress {0} from the HD Serial Number [{1}] and the Processor Serial Number [{2}]", sMacAddressFormated, sHDSerialNumber, sProcessorSerialNumber));

            ManagementClass objMacAdressClass = new ManagementClass(CONST_S_MAC_ADRESS_WMI_PATH);
            ManagementObjectCollection objMacAdressCollection = objMacAdressClass.GetInstances();

            int iCounter = 0;
            sMacAddressAlternate1 = string.Empty;
            sMacAddressAlternate2 = string.Empty;

            // The alternates are the first two adapter configurations, in WMI enumeration order,
            // whose MacAddress is non-null and non-empty; the loop stops at the next non-null
            // entry once both are found. An entry that fails to read is skipped.
            foreach (ManagementObject objManagementObject in objMacAdressCollection)
            {
                try
                {
                    if (objManagementObject[CONST_S_MAC_ADRESS_CONFIG_KEY] != null)
                    {
                        if (iCounter == 0)
                        {
                            sMacAddressAlternate1 = objManagementObject[CONST_S_MAC_ADRESS_CONFIG_KEY].ToString();

                            if (!string.IsNullOrEmpty(sMacAddressAlternate1))
                            {
                                iCounter++;
                            }
                        }
                        else if (iCounter == 1)
                        {
                            sMacAddressAlternate2 = objManagementObject[CONST_S_MAC_ADRESS_CONFIG_KEY].ToString();

                            if (!string.IsNullOrEmpty(sMacAddressAlternate2))
                            {
                                iCounter++;
                            }
                        }
                        else
                        {
                            break;
                        }
                    }
                }
                catch { }
            }

            // A missing alternate becomes the EMPTY_MAC_ADDRESS placeholder, so later character
            // picking gets a non-empty string.
            if (string.IsNullOrEmpty(sMacAddressAlternate1))
            {
                sMacAddressAlternate1 = CONST_S_EMPTY_MAC_ADRESS;
            }

            if (string.IsNullOrEmpty(sMacAddressAlternate2))
            {
                sMacAddressAlternate2 = CONST_S_EMPTY_MAC_ADRESS;
            }
        }

        /// <summary>
        /// Returns the characters in reverse order, e.g. abc becomes cba; null input throws.
        /// </summary>
        public static string Reverse(string sValue)
        {
            char[] chars = sValue.ToCharArray();
            Array.Reverse(chars);

            return new string(chars);
        }

        /// <summary>
        /// Prefers a fixed drive whose name starts with C:; if none matches, the first scan keeps
        /// the last fixed drive it saw. With no fixed drive at all, C: is queried anyway.
        /// </summary>
        private string GetHDSerialNumber()
        {
            DriveInfo[] objDrivesInfo = System.IO.DriveInfo.GetDrives();

            DriveInfo objDriveToCheck = null;

            for (int i = 0; i < objDrivesInfo.Length; i++)
            {
                if (objDrivesInfo[i].DriveType == DriveType.Fixed)
                {
                    objDriveToCheck = objDrivesInfo[i];

                    if (objDriveToCheck != null &&
                        objDriveToCheck.Name.StartsWith("C:", StringComparison.InvariantCultureIgnoreCase))
                    {
                        break;
                    }
                }
            }

            if (objDriveToCheck == null)
            {
                for (int i = 0; i < objDrivesInfo.Length; i++)
                {
                    if (objDrivesInfo[i].DriveType == DriveType.Fixed)
                    {
                        objDriveToCheck = objDrivesInfo[i];

                        if (objDriveToCheck != null)
                        {
                            break;
                        }
                    }
                }
            }

            string sDriveName = string.Empty;

            if (objDriveToCheck != null)
            {
                // DriveInfo names end in a backslash (C:\), while the WMI logical-disk device ID
                // has none (C:).
                sDriveName = objDriveToCheck.Name.Replace(@"\", string.Empty);
            }
            else
            {
                sDriveName = "C:";
            }

            string sSerialNumber = string.Empty;

            // Any failure, including a null VolumeSerialNumber, is logged and yields an empty
            // string, which the pseudo-MAC builder absorbs through its F padding.
            try
            {
                using (ManagementObject objVolume = new ManagementObject(string.Format(@"win32_logicaldisk.deviceid=""{0}""", sDriveName)))
                {
                    objVolume.Get();
                    sSerialNumber = objVolume["VolumeSerialNumber"].ToString();
                }
            }
            catch (Exception objError)
            {
                LogManager.LogError(string.Format("*** ERROR trying to get the Serial Number from the Hard Drive [{0}]. Returning EMPTY. See details below.", sDriveName));
                LogManager.LogError(objError);

                return string.Empty;
            }

            return sSerialNumber;
        }

        /// <summary>
        /// Concatenates the ProcessorId of every processor instance in enumeration order; if any
        /// read fails, the partial result is discarded and an empty string is returned.
        /// </summary>
        private string GetProcessorSerialNumber()
        {
            string serial = string.Empty;

            try
            {
                using (ManagementClass managClass = new ManagementClass(CONST_S_WIN_PROCCESS_WMI_PATH))
                {
                    using (ManagementObjectCollection managCollec = managClass.GetInstances())
                    {
                        foreach (ManagementObject managObj in managCollec)
                        {
                            serial += managObj.Properties["ProcessorId"].Value.ToString();
                            managObj.Dispose();
                        }
                    }
                }
            }
            catch (Exception objError)
            {
                LogManager.LogError(string.Format("*** ERROR trying to get the Serial Number from the Processors. Returning EMPTY. See details below."));
                LogManager.LogError(objError);

                return string.Empty;
            }

            return serial;
        }

        /// <summary>
        /// Main address: the first IP-enabled adapter configuration with a non-blank MacAddress;
        /// failing that, the first interface that is up and whose description lacks Virtual and
        /// Pseudo; failing both, the placeholder. The first alternate is the first configuration
        /// with any non-blank MacAddress, and the second alternate is always the placeholder.
        /// </summary>
        private void OldFillClientMacAdress(ref string sMacAddress, ref string sMacAddressAlternate1, ref string sMacAddressAlternate2)
        {
            ManagementClass objMacAdressClass = new ManagementClass(CONST_S_MAC_ADRESS_WMI_PATH);
            ManagementObjectCollection objMacAdressCollection = objMacAdressClass.GetInstances();

            foreach (ManagementObject objManagementObject in objMacAdressCollection)
            {
                try
                {
                    // Entries whose IPEnabled or MacAddress cannot be read or cast throw, and the
                    // empty catch skips them.
                    if ((bool)objManagementObject["IPEnabled"])
                    {
                        sMacAddress = objManagementObject[CONST_S_MAC_ADRESS_CONFIG_KEY].ToString();

                        if (sMacAddress.Trim().Length != 0)
                        {
                            LogManager.LogError(string.Format("***OLDFillClientMacAddress - Using main MacAddress {0} from the ManagementObject object {1}.", sMacAddress, objManagementObject.Path));
                            break;
                        }
                    }

                }
                catch { }
            }

            // sMacAddress may still hold a blank value read above, so the check trims instead of
            // testing only for empty.
            if (sMacAddress.Trim().Length == 0)
            {
                try
                {
                    NetworkInterface[] arrNetworkInterfaces = NetworkInterface.GetAllNetworkInterfaces();

                    foreach (NetworkInterface objNetworkInterface in arrNetworkInterfaces)
                    {
                        if (objNetworkInterface.OperationalStatus == OperationalStatus.Up &&
                            !objNetworkInterface.Description.Contains("Virtual") &&
                            !objNetworkInterface.Description.Contains("Pseudo"))
                        {
                            // PhysicalAddress.ToString gives uppercase hex with no separators,
                            // e.g. 001122AABBCC, which the loop below turns into
                            // 00:11:22:AA:BB:CC.
                            string sAddress = objNetworkInterface.GetPhysicalAddress().ToString();

                            if (!string.IsNullOrEmpty(sAddress))
                            {
                                string sMacAddressFormated = string.Empty;

                                for (int i = 0; i < sAddress.Length; i++, i++)
                                {
                                    sMacAddressFormated = string.Format("{0}{1}:", sMacAddressFormated, sAddress.Substring(i, 2));
                                }

                                sMacAddressFormated = sMacAddressFormated.Substring(0, sMacAddressFormated.Length - 1);

                                sMacAddress = sMacAddressFormated;

                                LogManager.LogError(string.Format("***OLDFillClientMacAddress - Using main MacAddress {0} from the objNetworkInterface object {1}. NOTE: the first and second try have failed", sMacAddressFormated, objNetworkInterface.Description));
                                break;
                            }
                        }
                    }
                }
                catch (Exception) { }

                // Reached only when neither the WMI pass nor the NetworkInterface pass produced a
                // usable address.
                if (sMacAddress.Trim().Length == 0)
                {
                    LogManager.LogError("WARNING! See #6827 - The system was not able to get the MAIN MAC ADDRESS (all 2 temptives have failed). Setting default value (CONST_S_EMPTY_MAC_ADRESS)");
                    sMacAddress = CONST_S_EMPTY_MAC_ADRESS;
                }
            }

            // Enumerates the same collection again without the IPEnabled filter; entries with a
            // null MacAddress throw on ToString and are skipped.
            foreach (ManagementObject objManagementObject in objMacAdressCollection)
            {
                try
                {

                    sMacAddressAlternate1 = objManagementObject[CONST_S_MAC_ADRESS_CONFIG_KEY].ToString();

                    if (sMacAddressAlternate1.Trim().Length != 0)
                    {
                        break;
                    }

                }
                catch { }
            }

            if (sMacAddressAlternate1.Trim().Length == 0)
            {
                LogManager.LogError("WARNING! The system was not able to get the ALTERNATE 1 MAC ADDRESS (the very first mac address). Setting default value (CONST_S_EMPTY_MAC_ADRESS)");
                sMacAddressAlternate1 = CONST_S_EMPTY_MAC_ADRESS;
            }

            sMacAddressAlternate2 = CONST_S_EMPTY_MAC_ADRESS;
        }

        /// <summary>
        /// Example: " ab-12 " with positions {0, 3} becomes AB-12 and returns A1. Each position
        /// must be below the trimmed length, or the indexing throws.
        /// </summary>
        private string GetMixUpString(string sString, params int[] arrPositions)
        {
            sString = sString.Trim().ToUpper();
            StringBuilder objStr = new StringBuilder(arrPositions.Length);

            for (int i = 0; i < arrPositions.Length; i++)
            {
                objStr.Append(sString[arrPositions[i]]);
            }

            return objStr.ToString();
        }

        /// <summary>
        /// The i-th character of the trimmed, uppercased input goes to slot arrPositions[i]; e.g.
        /// XY with positions {5, 2} sets slot 5 to X and slot 2 to Y. The input needs at least as
        /// many characters as there are positions, and each position must be below 26.
        /// </summary>
        private void SetMixUpString(string sString, string[] arrRequestCode, int[] arrPositions)
        {
            sString = sString.Trim().ToUpper();

            for (int i = 0; i < arrPositions.Length; i++)
            {
                arrRequestCode[arrPositions[i]] = Convert.ToString(sString[i]);
            }
        }

        /// <summary>
        /// Case-sensitive substring tests run in a fixed order and the first match wins; e.g.
        /// Windows XP Professional gives T, and a name matching none gives W.
        /// </summary>
        private string GetSystemOperacionalTag(string sWinName)
        {
            if (sWinName.Trim().Contains("Vista"))
            {
                return "R";
            }
            else if (sWinName.Trim().Contains("XP"))
            {
                return "T";
            }
            else if (sWinName.Trim().Contains("2003"))
            {
                return "S";
            }
            else if (sWinName.Trim().Contains("2000"))
            {
                return "U";
            }
            else if (sWinName.Trim().Contains("Me"))
            {
                return "V";
            }

            return "W";
        }

        /// <summary>
        /// Each written slot holds one character, so a 26-slot buffer yields a 26-character code
        /// with - in the slots no sequence wrote.
        /// </summary>
        private string GetRequestCode(string[] arrRequestCode)
        {
            StringBuilder objStr = new StringBuilder();

            for (int i = 0; i < arrRequestCode.Length; i++)
            {
                objStr.Append(arrRequestCode[i] == null ? "-" : arrRequestCode[i].ToString());
            }

            return objStr.ToString();
        }
    }
}
