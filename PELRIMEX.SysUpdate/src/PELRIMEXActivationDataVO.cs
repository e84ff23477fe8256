/*
 * Keeps one product's activation data (seed, serial number, request codes, the code the user typed
 * and the web-service result) together with a nested tracker that records each day of trial use as
 * an encrypted date. CheckProgramCanBeUsed drives the daily check: FillStatus compares the backup
 * info, runs CheckStatus, recomputes the days left and saves a backup file. The check reports its
 * outcome only by exception, TrialSystemException while trial days remain and FreeSystemException
 * otherwise. RegisteredDates and SetRegisteredDate turn the date list into a hyphen-joined string
 * and back.
 */
using System;

namespace PELRIMEX.SysUpdate
{
    /// <summary>
    /// Serializable so the whole object, including the nested status with its encrypted date slots,
    /// can be stored and read back; Version and UpgradeVersion bring a stored copy of another data
    /// version up to V1.
    /// </summary>
    [Serializable]
    internal sealed class PELRIMEXActivationDataVO
    {
        private const PELRIMEXActivationDataVersion CONST_I_CURRENT_VO_VERSION = PELRIMEXActivationDataVersion.V1;

        private PELRIMEXActivationDataVersion _enumVersion;
        private string _sProductVersion;
        private string _sProductSeed;
        private string _sSerialNumber;
        private string _sGeneratedRequestCode;
        private string _sGeneratedRequestCodeAlternate1;
        private string _sGeneratedRequestCodeAlternate2;
        private string _ActivationCodeInputedByUser;
        private ActivationStatus _objActivationStatus;
        /// <summary>
        /// Null until set through Result; while it is null, ActivationCodeValidated returns an
        /// empty string.
        /// </summary>
        private PELRIMEX.SysUpdate.Services.OFCActivationResult _objActivationResult;

        private bool _bDoNotShowDialog;

        /// <summary>
        /// The seed decides the default trial length through the nested status, and the version
        /// starts at V1, so UpgradeVersion does nothing for a newly built object.
        /// </summary>
        internal PELRIMEXActivationDataVO(string sProductSeed)
        {
            _enumVersion = PELRIMEXActivationDataVersion.V1;
            _sProductVersion = string.Empty;
            _sSerialNumber = string.Empty;
            _sGeneratedRequestCode = string.Empty;
            _sGeneratedRequestCodeAlternate1 = string.Empty;
            _sGeneratedRequestCodeAlternate2 = string.Empty;
            _ActivationCodeInputedByUser = string.Empty;
            _sProductSeed = sProductSeed;
            _objActivationStatus = new ActivationStatus(sProductSeed);
            _objActivationResult = null;
        }

        /// <summary>
        /// Turns the status into a fully used trial; see ResetStatus for what a later check then
        /// does.
        /// </summary>
        internal void ResetData()
        {
            ActivationStatus.ResetStatus(ref _objActivationStatus);
        }

        /// <summary>
        /// Never returns normally: it ends by throwing TrialSystemException while trial days remain
        /// or FreeSystemException otherwise. Any other exception is logged, shown to the user in a
        /// message box and turned into FreeSystemException, so callers only have to handle these
        /// two types.
        /// </summary>
        internal void CheckProgramCanBeUsed()
        {
            try
            {
                ActivationStatus.FillStatus(ref _objActivationStatus, this);
            }
            catch (FreeSystemException objError)
            {
                throw objError;
            }
            catch (TrialSystemException objError)
            {
                throw objError;
            }
            catch (Exception objError)
            {
                LogManager.LogError(
                    string.Format("*** UNEXPECTED ERROR in the methodd ActivationStatus.FillStatus. The error message was: {0}. See more details below", objError.Message));
                LogManager.LogError(objError);
                System.Windows.Forms.MessageBox.Show(objError.ToString());
                throw new FreeSystemException();
            }
        }

        /// <summary>
        /// True only when a seed is stored, it matches the given seed by a case-sensitive ordinal
        /// comparison, and the status object exists.
        /// </summary>
        internal bool Validate(string sOriginalProductSeed)
        {
            if (string.IsNullOrEmpty(_sProductSeed))
            {
                return false;
            }
            if (!_sProductSeed.Equals(sOriginalProductSeed))
            {
                return false;
            }
            if (_objActivationStatus == null)
            {
                return false;
            }

            return true;
        }

        internal void SetRegisteredDate(string sValue)
        {
            _objActivationStatus.SetRegisteredDate(sValue);
        }

        internal void SetTrialDaysLeft(int iValue)
        {
            _objActivationStatus.SetTrialDaysLeft(iValue);
        }

        internal void VerifyAndInitializeUsedDates()
        {
            _objActivationStatus.VerifyAndInitializeUsedDates();
        }

        /// <summary>
        /// Returns at once when the version already equals V1; otherwise it logs a warning, sets V1
        /// and has FillRequestCodes regenerate the request codes from this object.
        /// </summary>
        internal void UpgradeVersion()
        {
            if (_enumVersion == CONST_I_CURRENT_VO_VERSION)
            {
                return;
            }
            LogManager.LogError(
                string.Format("**** WARNING: the system will do an UPGRADE into the system activation data. The current version is [{0}]. The new version will be: [{1}]. The Request Code will be regenerated.",
                                _enumVersion.ToString(),
                                CONST_I_CURRENT_VO_VERSION.ToString()));
            _enumVersion = CONST_I_CURRENT_VO_VERSION;
            PELRIMEXUpdateManager.FillRequestCodes(this);
        }

        internal bool CheckChangedNumberOfDaysInTrial()
        {
            return _objActivationStatus.CheckChangedNumberOfDaysInTrial(_sProductSeed);
        }



        internal PELRIMEXActivationDataVersion Version { get { return _enumVersion; } }

        /// <summary>
        /// Returns the same stored value as ProductVersion, with no formatting applied.
        /// </summary>
        internal string ProductVersionFormatted { get { return _sProductVersion; } }

        internal string ProductVersion
        {
            get { return _sProductVersion; }
            set { _sProductVersion = value; }
        }

        internal string SerialNumber
        {
            get
            {
                // A null serial is returned as an empty string, so callers can call Trim on the
                // result without a null check.
                if (_sSerialNumber != null)
                {
                    return _sSerialNumber;
                }
                return string.Empty;
            }
            set { _sSerialNumber = value; }
        }

        internal string GeneratedRequestCode
        {
            get { return _sGeneratedRequestCode; }
            set { _sGeneratedRequestCode = value; }
        }

        internal string GeneratedRequestCodeAlternate1
        {
            get { return _sGeneratedRequestCodeAlternate1; }
            set { _sGeneratedRequestCodeAlternate1 = value; }
        }

        internal string GeneratedRequestCodeAlternate2
        {
            get { return _sGeneratedRequestCodeAlternate2; }
            set { _sGeneratedRequestCodeAlternate2 = value; }
        }

        internal int TrialDaysLeft { get { return _objActivationStatus.TrialDaysLeft; } }

        internal int NumberOfDaysUsed { get { return _objActivationStatus.NumberOfDaysUsed; } }

        internal string ActivationCodeInputedByUser
        {
            get { return _ActivationCodeInputedByUser; }
            set { _ActivationCodeInputedByUser = value; }
        }

        internal string ActivationCodeValidated
        {
            get
            {
                if (_objActivationResult != null)
                {
                    return _objActivationResult.ActivationCode;
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Hyphen-joined date list in the format that SetRegisteredDate reads back.
        /// </summary>
        internal string RegisteredDates { get { return _objActivationStatus.RegisteredDate; } }

        internal  PELRIMEX.SysUpdate.Services.OFCActivationResult Result
        {
            get { return _objActivationResult; }
            set { _objActivationResult = value; }
        }

        internal string ProductSeed
        {
            get { return _sProductSeed; }
            set { _sProductSeed = value; }
        }

        internal bool DoNotShowDialog
        {
            get { return _bDoNotShowDialog; }
            set { _bDoNotShowDialog = value; }
        }



        /// <summary>
        /// Tracks trial use as an array with one slot per trial day, filled in order with today's
        /// date encrypted by the class key, plus the used count, days left and trial length.
        /// </summary>
        [Serializable]
        private class ActivationStatus
        {
            private const string CONST_S_KEY = "<ENCRYPTION_KEY_PLACEHOLDER>";

            private string[] _lstUsedDates;
            private int _iNumberOfDaysUsed;
            private int _iTrialDaysLeft;
            private int _iNumberOfDaysInTrial;

            /// <summary>
            /// Static, so shared by every instance: FillStatus points it at the status being
            /// checked, and CheckStatus and the finally block in FillStatus write through it.
            /// </summary>
            private static ActivationStatus _objCurrentStatus;

            /// <summary>
            /// The trial length comes from the seed's default; the date list stays null until
            /// VerifyAndInitializeUsedDates creates it.
            /// </summary>
            internal ActivationStatus(string sProductSeed)
            {
                _iNumberOfDaysInTrial = PELRIMEXUpdateManager.GetDefaultTrialDays(sProductSeed);
                _iTrialDaysLeft = _iNumberOfDaysInTrial;
                _iNumberOfDaysUsed = 0;
                _lstUsedDates = null;
            }

            /// <summary>
            /// Leaves an exhausted trial: no days left, used equal to the trial length, an empty
            /// list. A later CheckStatus on a 30-day trial finds used 30 not below length 0, raises
            /// it to 31, hits the end test, pins it back to 30 and throws FreeSystemException.
            /// </summary>
            internal static void ResetStatus(ref ActivationStatus objStatus)
            {
                objStatus._iTrialDaysLeft = 0;
                objStatus._iNumberOfDaysUsed = objStatus._iNumberOfDaysInTrial;
                objStatus._lstUsedDates = new string[0];
            }

            /// <summary>
            /// Because CheckStatus always throws, the catch block always rethrows, and the finally
            /// block is the only place where days left are recomputed and the backup file is
            /// written.
            /// </summary>
            internal static void FillStatus(ref ActivationStatus objStatus, PELRIMEXActivationDataVO objData)
            {
                _objCurrentStatus = objStatus;
                try
                {
                    ClientInformationManager.CompareAppBackupInfo(objData);
                }
                catch (NullReferenceException) { } // ignore - just do not show any warning and let the normal process continue
                try
                {
                    _objCurrentStatus.CheckStatus();
                }
                catch (Exception objError)
                {
                    throw objError;
                }
                finally
                {
                    objStatus._iNumberOfDaysUsed = _objCurrentStatus._iNumberOfDaysUsed;
                    objStatus._lstUsedDates = _objCurrentStatus._lstUsedDates;
                    // Days left are trial length minus days used, clamped at 0; e.g. 12 used of 30
                    // leaves 18, while 31 used (a longer list read in through SetRegisteredDate)
                    // would give -1 and is stored as 0.
                    objStatus._iTrialDaysLeft = objStatus._iNumberOfDaysInTrial - objStatus._iNumberOfDaysUsed;
                    if (objStatus._iTrialDaysLeft < 0)
                    {
                        objStatus._iTrialDaysLeft = 0;
                    }
                    // whatever happened, we have to updated and save the file.
                    ClientInformationManager.CreateBackupFile(objData);
                }
            }

            /// <summary>
            /// Acts only when no list exists: one slot per trial day, zero days used and today's
            /// encrypted date in slot 0. An existing list, even an empty one, is left as is, and a
            /// trial length of 0 gives an empty array with no slot written.
            /// </summary>
            internal void VerifyAndInitializeUsedDates()
            {
                if (_lstUsedDates == null)
                {
                    _lstUsedDates = new string[_iNumberOfDaysInTrial];
                    _iNumberOfDaysUsed = 0;
                    if (_lstUsedDates.Length > 0)
                    {
                        _lstUsedDates[_iNumberOfDaysUsed] = GetEncriptedDateTimeToday();
                    }
                }
            }

            /// <summary>
            /// Reads the RegisteredDate format: the last character (the trailing hyphen) is
            /// dropped, the rest is split on hyphens, and only non-empty parts count as used days.
            /// Example: slots [a, b, null] are stored as "a-b--", become "a-b-", and split into [a,
            /// b, ""], giving three slots and 2 days used. A blank string clears both the list and
            /// the count.
            /// </summary>
            internal void SetRegisteredDate(string sValue)
            {
                if (sValue.Trim().Length == 0)
                {
                    _iNumberOfDaysUsed = 0;
                    _lstUsedDates = new string[0];
                    return;
                }
                sValue = sValue.Substring(0, sValue.Length - 1);
                _lstUsedDates = sValue.Split('-');
                _iNumberOfDaysUsed = 0;
                foreach (string sTempValue in _lstUsedDates)
                {
                    if (sTempValue != "" && sTempValue != "-")
                    {
                        _iNumberOfDaysUsed++;
                    }
                }
            }

            internal void SetTrialDaysLeft(int iValue)
            {
                _iTrialDaysLeft = iValue;
            }

            /// <summary>
            /// Returns false when the seed's default trial length still equals the stored one, or
            /// when a positive length is already stored. Only a stored length of 0 or less that now
            /// differs is replaced: the list is recreated at the new size with today in slot 0,
            /// while the used count and days left stay as they were. Example: stored 0, default now
            /// 15 gives a 15-slot list and true.
            /// </summary>
            internal bool CheckChangedNumberOfDaysInTrial(string sProductSeed)
            {
                int iValue = PELRIMEXUpdateManager.GetDefaultTrialDays(sProductSeed);
                if (iValue == _iNumberOfDaysInTrial)
                {
                    return false;
                }
                if (_iNumberOfDaysInTrial > 0)
                {
                    return false;
                }
                _iNumberOfDaysInTrial = iValue;
                _lstUsedDates = new string[_iNumberOfDaysInTrial];
                _lstUsedDates[0] = GetEncriptedDateTimeToday();
                return true;
            }

            /// <summary>
            /// Always ends in an exception: FreeSystemException when the trial length is 0 or the
            /// slots are used up, TrialSystemException otherwise. If the slot at the used count
            /// already holds today's date, the day is already counted and nothing changes;
            /// otherwise the count moves on and today is written into the next slot.
            /// </summary>
            private void CheckStatus()
            {
                VerifyAndInitializeUsedDates();
                try
                {
                    if (_iNumberOfDaysInTrial == 0)
                    {
                        throw new FreeSystemException();
                    }
                    // Guards the same-day test so that it never reads past the end of the list.
                    if (_iNumberOfDaysUsed < _lstUsedDates.Length)
                    {
                        // Trace for a 30-day trial: on the first run slot 0 holds today from
                        // initialization, so used stays 0. The next day slot 0 differs, used
                        // becomes 1 and slot 1 gets the date; a second run that day matches slot 1
                        // and changes nothing.
                        if (_lstUsedDates[_iNumberOfDaysUsed].Equals(GetEncriptedDateTimeToday()))
                        {
                            throw new TrialSystemException();
                        }
                    }
                    _iNumberOfDaysUsed++;
                    // Once the last slot is passed, the count is pinned to the trial length (used
                    // reaching 30 on a 30-slot list), and the finally block in FillStatus then
                    // sets days left to 0.
                    if (_iNumberOfDaysUsed >= _lstUsedDates.Length)
                    {
                        _iNumberOfDaysUsed = _iNumberOfDaysInTrial;
                        _objCurrentStatus._iNumberOfDaysUsed = _iNumberOfDaysInTrial;
                        throw new FreeSystemException();
                    }
                    _lstUsedDates[_iNumberOfDaysUsed] = GetEncriptedDateTimeToday();
                    throw new TrialSystemException();
                }
                catch (IndexOutOfRangeException objException)
                {
                    // Each of these handlers logs the failure and treats the trial as ended by
                    // setting days used to the full length before throwing FreeSystemException.
                    LogManager.LogError(
                        string.Format("***ERROR in PELRIMEXActivationDataVO.CheckStatus(): IndexOutOfRangeException. Probably the size of the array _lstUsedDates ({0}) does not support the index _iNumberOfDaysUsed ({1}). Details: {2}", _lstUsedDates.Length, _iNumberOfDaysUsed, objException));
                    _objCurrentStatus._iNumberOfDaysUsed = _iNumberOfDaysInTrial;
                    throw new FreeSystemException();
                }
                catch (ArgumentOutOfRangeException objException)
                {
                    LogManager.LogError(
                        string.Format("***ERROR in PELRIMEXActivationDataVO.CheckStatus(): ArgumentOutOfRangeException. Probably the size of the array _lstUsedDates ({0}) does not support the index _iNumberOfDaysUsed ({1}). Details: {2}", _lstUsedDates.Length, _iNumberOfDaysUsed, objException));
                    _objCurrentStatus._iNumberOfDaysUsed = _iNumberOfDaysInTrial;
                    throw new FreeSystemException();
                }
                catch (NullReferenceException objException)
                {
                    LogManager.LogError(
                        string.Format("***ERROR in PELRIMEXActivationDataVO.CheckStatus(): NullReferenceException. Probably the array _lstUsedDates is null or there was an error trying to encrypt the value from DateTime.Today. Details: {0}", objException));
                    _objCurrentStatus._iNumberOfDaysUsed = _iNumberOfDaysInTrial;
                    throw new FreeSystemException();
                }
                catch (FormatException objException)
                {
                    LogManager.LogError(
                        string.Format("***ERROR in PELRIMEXActivationDataVO.CheckStatus(): FormatException. Probably there was an error trying to encrypt the value from DateTime.Today. Details: {0}", objException));
                    _objCurrentStatus._iNumberOfDaysUsed = _iNumberOfDaysInTrial;
                    throw new FreeSystemException();
                }
                catch (ArgumentNullException objException)
                {
                    LogManager.LogError(
                        string.Format("***ERROR in PELRIMEXActivationDataVO.CheckStatus(): ArgumentNullException. Probably there was an error trying to encrypt the value from DateTime.Today. Details: {0}", objException));
                    _objCurrentStatus._iNumberOfDaysUsed = _iNumberOfDaysInTrial;
                    throw new FreeSystemException();
                }
            }

            /// <summary>
            /// Encrypts the current culture's text form of today's date (midnight) with the class
            /// key; CheckStatus detects a second run on the same day by comparing slots with this
            /// result.
            /// </summary>
            private static string GetEncriptedDateTimeToday()
            {
                return PririNor.Utilities.GSRijndaelEncrypter.Encrypt(DateTime.Today.ToString(), CONST_S_KEY);
            }

            /// <summary>
            /// Equal when the used counts match and each of this object's slots equals the other's
            /// slot at the same index; a non-status or null argument, a null list or entry, or a
            /// shorter other list raises inside the try and yields false.
            /// </summary>
            public override bool Equals(object obj)
            {
                try
                {
                    ActivationStatus objStatus = (ActivationStatus)obj;
                    if (_iNumberOfDaysUsed != objStatus._iNumberOfDaysUsed)
                    {
                        return false;
                    }

                    for (int iIndex = 0; iIndex < _lstUsedDates.Length; iIndex++)
                    {
                        if (!_lstUsedDates[iIndex].Equals(objStatus._lstUsedDates[iIndex]))
                        {
                            return false;
                        }
                    }
                }
                catch (Exception)
                {
                    return false;
                }
                return true;
            }

            public override int GetHashCode()
            {
                return base.GetHashCode();
            }



            internal int TrialDaysLeft { get { return _iTrialDaysLeft; } }

            internal int NumberOfDaysUsed { get { return _iNumberOfDaysUsed; } }

            internal string RegisteredDate
            {
                get
                {
                    string sData = string.Empty;
                    foreach (string sDate in _lstUsedDates)
                    {
                        sData = sData + sDate + "-";
                    }
                    return sData;
                }
            }
        }
    }

    internal class NoSerialNumberException : Exception
    {
        public NoSerialNumberException()
        {
        }
    }

    /// <summary>
    /// Thrown by the trial check to report that the trial is over or has no days; it carries no
    /// data.
    /// </summary>
    internal class FreeSystemException : Exception
    {
        public FreeSystemException()
        {
        }
    }

    /// <summary>
    /// Thrown by the trial check while trial days remain, including a repeat run on the same day.
    /// </summary>
    internal class TrialSystemException : Exception
    {
        public TrialSystemException()
        {
        }
    }

    internal class NotActivatedSystemException : Exception
    {
        internal NotActivatedSystemException()
        {
        }

        internal NotActivatedSystemException(string sMessage)
            : base(sMessage)
        {
        }
    }
}
