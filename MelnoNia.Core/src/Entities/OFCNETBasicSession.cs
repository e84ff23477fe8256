/*
 * Represents one user's login session, carried as an encrypted key string. A session is built
 * empty, or from an existing key that is decrypted to reload the user and access time, or from
 * email and password. In the last case a key is generated only if the credentials load. The key
 * packs a random prefix, the user ID, a separator and the access ticks. IsValid reverses that
 * layout and can also test the time since the last logged login against the stored timeout. A
 * per-process random internal key skips all parsing.
 */
using System;
using System.Security.Cryptography;
using PelreNor.Basics.Entities;
using PelreNor.Exception;
using PelreNor.WebLogging.Services;
using PririNor.Utilities;


namespace MelnoNia.Core.Entities
{
    public class OFCNETBasicSession : OFCSessionKey
    {
        private DateTime _dtCurrentAccess;
        private OFC_USER _objUser;

        public OFCNETBasicSession()
        {
            Clear();
        }

        public OFCNETBasicSession(string sKey)
        {
            Clear();
            Key = sKey;
            LoadBySessionKey();
        }

        internal OFCNETBasicSession(string sUserEmail, string sUserPassword, Action<Exception> evOnError)
        {
            Clear();
            // On false no key is generated, and errors reach the caller only through evOnError.
            if (User.LoadWithCredentials(sUserEmail, sUserPassword, evOnError))
                GenerateKey();
        }

        private void Clear()
        {
            _objUser = new OFC_USER();
            _dtCurrentAccess = DateTime.Now;
        }

        #region OFCSessionKey Members

        public override void GenerateKey()
        {
            // A key needs a saved user, because the user ID is written into it.
            if ((_objUser == null) || (_objUser.IsNew()))
                throw new OFCInvalidValueException();
            string sRandomNumber = GenerateRandomNumber();
            string sSeparator = GetSeparator();
            string sUser_ID = User.ID.ToString();
            string sAccessTicksValue = CurrentAccess.Ticks.ToString();
            // Example plain text for user 42: six random characters, then 42|638000000000000000.
            // IsValid and LoadBySessionKey strip exactly six characters before parsing.
            this.Key = GSRijndaelEncrypter.Encrypt(sRandomNumber + sUser_ID + sSeparator + sAccessTicksValue, GetEncripterKey());
        }

        public override bool IsValid(bool bCheckSessionExpiration)
        {
            if ((_objUser == null) || (this.Key == null)) throw new OFCInvalidSessionKeyException();
            if (this.Key == InternalSystemKey) return true;
            string sKey = GSRijndaelEncrypter.Decrypt(this.Key, GetEncripterKey());
            // Drops the six-character prefix, then reads the user ID and the ticks in that order.
            sKey = sKey.Remove(0, 6);
            string sValue = GetValueFromKey(ref sKey);
            string sData = GetValueFromKey(ref sKey);
            if (sValue.CompareTo(User.ID.ToString()) != 0) return false; //Check the user id
            if (sData != CurrentAccess.Ticks.ToString()) return false; //Check the number of ticks sent
            if (bCheckSessionExpiration)
            {//Check session timeout
                // Elapsed seconds since the user's last login log entry must not exceed the stored
                // timeout. An equal count still passes.
                TimeSpan objSpan = DateTime.Now - GetLastServiceDate();
                if (objSpan.TotalSeconds > GetSessionTimeoutSeconds())
                    return false;
            }
            return true;
        }

        #endregion

        #region OFCISessionOwner<OFC_USER> Members

        public override int GetIDOwner()
        {
            if (_objUser == null) return 0;
            return _objUser.ID;
        }

        #endregion


        #region Private methods
        private string GetEncripterKey()
        {
            return "ENCRYPTION_KEY_PLACEHOLDER";
        }

        private string GenerateRandomNumber()
        {
            byte[] arrBytes = new byte[6];
            using (RNGCryptoServiceProvider objGenerator = new RNGCryptoServiceProvider())
            {
                objGenerator.GetBytes(arrBytes);
            }
            string sResult = "";
            foreach (byte bValue in arrBytes)
                sResult += Convert.ToChar(bValue % 68).ToString();
            return sResult;
        }

        private string GetSeparator()
        {
            return "|";
        }

        /// <summary>
        /// Takes characters up to the first space or separator, removing each from sKey, then
        /// removes a following separator. The foreach walks the original string, so the removals do
        /// not disturb it. Example: "42|99" returns "42" and leaves sKey as "99".
        /// </summary>
        private string GetValueFromKey(ref string sKey)
        {
            string sResult = "";
            foreach (char i in sKey)
            {
                if ((i.CompareTo(' ') == 0) || (i.ToString().CompareTo(GetSeparator()) == 0))
                    break;
                sResult += i;
                sKey = sKey.Remove(0, 1);
            }
            if ((sKey.Trim().Length > 0) && (sKey[0] == GetSeparator()[0]))
                sKey = sKey.Remove(0, 1);
            return sResult;
        }

        private void LoadBySessionKey()
        {
            if ((_objUser == null) || ((this.Key == null)))
                throw new OFCInvalidSessionKeyException();
            // The internal system key loads no user record and marks the session with user ID
            // -9999.
            if (this.Key == InternalSystemKey)
            {
                User.ID = -9999;
                return;
            }
            string sKey = GSRijndaelEncrypter.Decrypt(this.Key, GetEncripterKey());
            sKey = sKey.Remove(0, 6);
            string sID = GetValueFromKey(ref sKey);
            string sTicks = GetValueFromKey(ref sKey);
            User.ID = Convert.ToInt32(sID);
            User.Load();
            // With ticks present, the access time comes from the key instead of Clear, which lets
            // IsValid match it later.
            if (sTicks.Trim().Length > 0)
                _dtCurrentAccess = DateTime.FromBinary(Convert.ToInt64(sTicks));
        }

        private DateTime GetLastServiceDate()
        {
            return LogServices.GetLastLogDate(User.ID, OFCNETLoginServices.G_S_LOGIN_EVENT_NUMBER);
        }

        private int GetSessionTimeoutSeconds()
        {
            return OFCNETLoginServices.GetSessionTimeout();
        }
        #endregion

        #region Properties

        public override DateTime GetCurrentAccess()
        {
            return _dtCurrentAccess;
        }

        public DateTime CurrentAccess
        {
            get { return _dtCurrentAccess; }
        }

        public OFC_USER User
        {
            get { return _objUser; }
            set { _objUser = value; }
        }

        /// <summary>
        /// Built from 32 random bytes once per process, so a key equal to it is recognized only
        /// within the same run.
        /// </summary>
        private static readonly string _sInternalSystemKey = CreateInternalSystemKey();

        private static string CreateInternalSystemKey()
        {
            byte[] arrBytes = new byte[32];
            using (RNGCryptoServiceProvider objGenerator = new RNGCryptoServiceProvider())
            {
                objGenerator.GetBytes(arrBytes);
            }
            return Convert.ToBase64String(arrBytes);
        }

        private static string InternalSystemKey
        {
            get { return _sInternalSystemKey; }
        }
        #endregion
    }
}
