using System;
using System.Threading;
using MelnoNia.Client;
using MelnoNia.Client.NetWS;

namespace PELRIMEX.Common.Interface
{
    /// <summary>
    /// Useful for listening to the user login/logged events.
    /// </summary>
    public sealed class MelnoNiaLoginListener
    {
        /// <summary>
        /// Event called when the user successfully logs in.
        /// </summary>
        public static event Action<NETSessionInfo> UserLogged;
        /// <summary>
        /// Event called when the user logs out.
        /// </summary>
        public static event Action UserLogout;
        private static Timer _objTimer;
        private static bool _bIsLogged = false;

        /// <summary>
        /// The static constructor runs the first check before starting the timer, so IsLogged is
        /// accurate on first access. Handlers attached later do not see that first UserLogged
        /// event.
        /// </summary>
        static MelnoNiaLoginListener()
        {
            Check();
            Start();
        }

        private static void Start()
        {
            // The first timer tick comes 5 seconds after start, then repeats every 5 seconds on a
            // thread pool thread, so handlers run off the UI thread.
            _objTimer = new Timer(DoCheck, null, new TimeSpan(0, 0, 0, 5), new TimeSpan(0, 0, 0, 5));
        }

        private static void RaiseUserLogged(NETSessionInfo objSessionInfo)
        {
            if (UserLogged != null)
            {
                UserLogged(objSessionInfo);
            }
        }

        private static void RaiseUserLogout()
        {
            if (UserLogout != null)
            {
                UserLogout();
            }
        }

        /// <summary>
        /// Force a check to be sure it's not missing any events.
        /// </summary>
        public static void Check()
        {
            DoCheck(null);
        }

        private static void DoCheck(object o)
        {
            try
            {
                IsLogged = NETClientController.Current != null && NETClientController.Current.SessionInfo != null;
            }
            catch
            {
                // Any failure while reading the session counts as signed out, which raises
                // UserLogout if the user was signed in.
                IsLogged = false;
            }
        }

        /// <summary>
        /// Whether the user is logged or not.
        /// </summary>
        public static bool IsLogged
        {
            get
            {
                return _bIsLogged;
            }
            private set
            {
                // Only a transition raises an event. Setting the same value again does nothing.
                if (_bIsLogged && !value)
                {
                    _bIsLogged = value;
                    RaiseUserLogout();
                }
                else if (!_bIsLogged && value)
                {
                    _bIsLogged = value;
                    // The session is read a second time here, so it can differ from the one
                    // checked in DoCheck.
                    RaiseUserLogged(NETClientController.Current.SessionInfo);
                }
            }
        }
    }
}
