using System;
using System.Threading;

namespace PELRIMEX.Common.Interface
{
    /// <summary>
    /// Listens for connectivity events (events generated)
    /// Polls at a frequency of every minute, do not call polling as &lt; 1 minute as
    /// it could overload the listener that cannot handle several threads at once.
    /// </summary>
    public sealed class InternetConnectivityListener
    {
        private static readonly string CONST_S_TEST_ADDRESS = Services.ServiceRegistryCommon.GetServerAddress(Services.ServiceRegistryCommon.CONST_S_CONNECTIVITY_CHECK_REG_KEY, "www.connectivity-check.example");

        #region Fields

        private static bool _bConnectionOnline = true;
        private static Timer _objTimer;

        #endregion

        #region Events

        /// <summary>
        /// Event listened when connection is online.
        /// </summary>
        public static event Action NetworkOnline;

        /// <summary>
        /// Event listened when connection is offline.
        /// </summary>
        public static event Action NetworkOffline;

        #endregion

        #region Constructor

        /// <summary>
        /// The timer's first tick comes only after one minute, so a blocking check runs here first
        /// so ConnectionOnline is meaningful as soon as the class is first used.
        /// </summary>
        static InternetConnectivityListener()
        {
            //because polling occurs at a frequency of 1 min
            //forced initial polling, to check upon web service
            Check(null);

            Start();
        }

        #endregion

        #region Methods

        private static void Start()
        {
            // Due time and period are both one minute; the timer callbacks run on thread-pool
            // threads, so handlers of the network events are not on the UI thread.
            _objTimer = new Timer(Check, null, new TimeSpan(0, 0, 1, 0, 0), new TimeSpan(0, 0, 1, 0, 0));
        }

        private static void RaiseNetworkOnline()
        {
            if (NetworkOnline != null)
                NetworkOnline();
        }

        private static void RaiseNetworkOffline()
        {
            if (NetworkOffline != null)
                NetworkOffline();
        }

        private static void Check(object o)
        {
            try
            {
                // Only DNS resolution is tested, not an actual connection; any resolution failure
                // counts as offline.
                System.Net.IPAddress[] ipAdress = System.Net.Dns.GetHostAddresses(CONST_S_TEST_ADDRESS);

                // An address string of 6 characters or fewer is treated as offline; an empty
                // result array throws and is caught as offline.
                if (ipAdress[0].ToString().Length > 6)
                {
                    ConnectionOnline = true;
                }
                else
                {
                    ConnectionOnline = false;
                }
            }
            catch
            {
                ConnectionOnline = false;
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Returns true if connection to network is up.
        /// </summary>
        public static bool ConnectionOnline
        {
            get
            {
                return _bConnectionOnline;
            }
            private set
            {
                // Events fire only on transitions; repeated online or offline results leave the
                // state unchanged and raise nothing.
                if (_bConnectionOnline && !value) //check if connection was up, but now is down
                {
                    _bConnectionOnline = value;

                    RaiseNetworkOffline();
                }
                else if (!_bConnectionOnline)
                {
                    if (value) //connection is back online
                    {
                        _bConnectionOnline = value;

                        RaiseNetworkOnline();
                    }
                }
            }
        }

        #endregion
    }
}
