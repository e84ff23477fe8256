// Replacement for the absent MelnoNia client library (the vendor's sign-in client), written from
// its callers in this part: it holds the session of the signed-in user.
using System;

namespace MelnoNia.Client
{
    /// <summary>
    /// Holds the session of the user signed in to the MelnoNia sign-in service.
    /// </summary>
    public class NETClientController
    {
        #region Fields

        private static readonly NETClientController _objCurrent = new NETClientController();

        private volatile NetWS.NETSessionInfo _objSessionInfo;

        #endregion

        #region Constructors

        private NETClientController()
        {
        }

        #endregion

        #region Methods

        /// <summary>
        /// Keeps the session opened by a successful login.
        /// </summary>
        internal void SetSessionInfo(NetWS.NETSessionInfo objSessionInfo)
        {
            _objSessionInfo = objSessionInfo;
        }

        /// <summary>
        /// Signs the user out: the session is dropped.
        /// </summary>
        public void Logout()
        {
            _objSessionInfo = null;
        }

        #endregion

        #region Properties

        /// <summary>
        /// The controller of this process.
        /// </summary>
        public static NETClientController Current
        {
            get
            {
                return _objCurrent;
            }
        }

        /// <summary>
        /// The session of the signed-in user, or null when no user is signed in.
        /// </summary>
        public NetWS.NETSessionInfo SessionInfo
        {
            get
            {
                return _objSessionInfo;
            }
        }

        #endregion

        #region Nested types

        /// <summary>
        /// Thrown when a call needs a signed-in user and there is none.
        /// </summary>
        public class NETClientLoginIncorrectlyFieldExcetion : Exception
        {
            public NETClientLoginIncorrectlyFieldExcetion()
                : base("No user is signed in.")
            {
            }
        }

        #endregion
    }
}
