/*
 * Keeps one warehouse client and its auto-checker in static fields, and runs a BackgroundWorker
 * cycle that checks for new messages at the interval set in the user settings. Initialize must run
 * first, because SetAutoCheckOwner and the start guard rely on the checker it creates. Each worker
 * sleeps for half the interval, checks, sleeps for the other half, and then its completion handler
 * clears the worker field and starts the next worker. Cancelling or an error breaks that chain. A
 * check does nothing until an owner has been set.
 */
using System;
using System.ComponentModel;
using System.Threading;
using PELRIMEX.Common.Interface.Properties;
using PELRIMEX.Warehouse.Client;
using MelnoNia.Client.NetWS;

namespace PELRIMEX.Common.Interface.Services
{
    public class ServiceWarehouse
    {
        /// <summary>
        /// Holds the single running worker, and null when no cycle is active. DoStartAutoChecker
        /// starts a worker only while this is null, which keeps a second cycle from starting.
        /// </summary>
        static BackgroundWorker                 _objWarehouseAutoChecker;
        static WarehouseClient                  _objWarehouseClient;
        static AutoChecker                      _objWarehouseAutoCheckerClient;
        private static IAutoCheckerOwner        _objAutoCheckerOwner;

        public static void Initialize()
        {
            // A repeated call returns early, so a new interval setting is not picked up here;
            // RestartWarehouseAutoChecker starts the cycle again later.
            if (null != _objWarehouseClient)
            {
                return;
            }

            _objWarehouseClient             = new WarehouseClient(ServiceLogger.Logger);
            _objWarehouseAutoCheckerClient  = new AutoChecker(_objWarehouseClient);

            // An interval of zero or less turns auto-checking off, and the client is still
            // created.
            if (ServiceMain.UserSettings.Warehouse_CheckMessagesInterval > 0)
            {
                StartWarehouseAutoChecker();
            }
        }

        public static void SetAutoCheckOwner(IAutoCheckerOwner objAutoCheckerOwner)
        {
            _objAutoCheckerOwner = objAutoCheckerOwner;
            _objWarehouseAutoCheckerClient.SetOwner(objAutoCheckerOwner);
        }

        public static bool IsCheckingMessages()
        {
            // Returns false before Initialize, when the checker does not exist yet.
            return _objWarehouseAutoCheckerClient != null && _objWarehouseAutoCheckerClient.IsChecking;
        }

        public static void RestartWarehouseAutoChecker()
        {
            // Stop only sets a flag, so the old worker may still be sleeping or checking. If a
            // check is in progress, the start guard skips the new worker. Otherwise a new worker
            // starts at once, and the cancelled old one ends without starting another.
            StopWarehouseAutoChecker();
            StartWarehouseAutoChecker();
        }

        public static WarehouseClient WarehouseClient
        {
            get
            {
                return _objWarehouseClient;
            }
        }

        public static void StopWarehouseAutoChecker()
        {
            if (null != _objWarehouseAutoChecker)
            {
                // CancelAsync does not wake a sleeping thread. The worker sees the request only
                // after its current sleep or check.
                _objWarehouseAutoChecker.CancelAsync();
                _objWarehouseAutoChecker = null;
            }
        }

        public static void StartWarehouseAutoChecker()
        {
            DoStartAutoChecker();
        }

        public static LoginSession WarehouseLoginFromSettings()
        {
            string sUserName, sPassword;
            sUserName = ServiceMain.UserSettings.Warehouse_WarehouseUser;
            sPassword = ServiceMain.UserSettings.Warehouse_WarehousePassword;

            // If either credential is missing, null is returned and AutoChecker.RequestLogin falls
            // back to asking the owner.
            if (string.IsNullOrEmpty(sUserName) || string.IsNullOrEmpty(sPassword))
            {
                return null;
            }

            try
            {
                var session = MelnoNia.Client.Controllers.DefaultServiceConnector.GetDefaultClient().Login(ServiceMain.WebServiceKey, sUserName, sPassword);
                return new LoginSession(session.Key, new PELRIMEX.Warehouse.Core.WarehouseUser(session.User.ID, session.User.Email, session.User.Name));
            }
            catch (Exception ex)
            {
                // A failed login is logged and swallowed, so the caller gets null in the same way
                // as with missing credentials.
                ServiceLogger.LogError(ex);
            }

            return null;
        }
        
        private static void DoStartAutoChecker()
        {
            // Each condition blocks a start: a worker already running, no Initialize, a check
            // still in progress, no settings loaded, or auto-checking turned off.
            if (null == _objWarehouseAutoChecker &&
                null != _objWarehouseAutoCheckerClient &&
                !_objWarehouseAutoCheckerClient.IsChecking &&
                null != ServiceMain.UserSettings &&
                ServiceMain.UserSettings.Warehouse_CheckMessagesInterval > 0)
            {
                _objWarehouseAutoChecker                            = new BackgroundWorker();
                _objWarehouseAutoChecker.WorkerSupportsCancellation = true;
                _objWarehouseAutoChecker.DoWork                     += _objWarehouseAutoChecker_DoWork;
                _objWarehouseAutoChecker.RunWorkerCompleted         += _objWarehouseAutoChecker_RunWorkerCompleted;
                _objWarehouseAutoChecker.RunWorkerAsync();
            }
        }

        static void _objWarehouseAutoChecker_DoWork(object sender, DoWorkEventArgs e)
        {
            // The interval is in minutes and is split around the check. For an interval of 10,
            // this is 10 * 1000 * 60 / 2 = 300000 ms, so the worker waits 5 minutes, checks, then
            // waits about 5 more. The interval is read once per worker.
            var iWaitTimeInMilliSeconds = ServiceMain.UserSettings.Warehouse_CheckMessagesInterval * 1000 * 60 / 2;

            // time for checks to see changed preferences
            Thread.Sleep(iWaitTimeInMilliSeconds);
            // An exception thrown here ends DoWork and arrives in the completed handler as
            // e.Error.
            _objWarehouseAutoCheckerClient.CheckNewMessages(ServiceMain.UserSettings.Warehouse_LeaveMessageOnServer);

            // wait settings interval time if the worker is not cancelled already
            if (!((BackgroundWorker)sender).CancellationPending)
            {
                Thread.Sleep(iWaitTimeInMilliSeconds);
            }
            // The worker clears CancellationPending before the completed handler runs, so a stop is
            // passed on as e.Cancelled.
            e.Cancel = ((BackgroundWorker)sender).CancellationPending;
        }

        static void _objWarehouseAutoChecker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // An error ends the cycle without a reschedule. Clearing the field lets a later Start
            // or Restart begin a new one.
            if (null != e.Error)
            {
                _objWarehouseAutoChecker = null;
                return;
            }

            // restart timer if the worker was not cancelled
            if (!e.Cancelled)
            {
                // A cancelled worker does not reschedule, which is how a stop ends the cycle.
                // Clearing the field here lets the next worker start.
                _objWarehouseAutoChecker = null;
                StartWarehouseAutoChecker();
            }
        }

        /// <summary>
        /// Tracks whether a check is in progress. For one check it registers itself and the owner
        /// as listeners on the client, and it removes them all when the client reports that the
        /// check has ended.
        /// </summary>
        class AutoChecker : ILoginRequester, ICheckNewMessagesListener, IWarehouseClientListener
        {
            private WarehouseClient     _objClient;
            private bool                _bIsChecking;
            private IAutoCheckerOwner   _objOwner;

            public AutoChecker(WarehouseClient objClient)
            {
                _objClient      = objClient;
                _bIsChecking    = false;
            }

            public void SetOwner(IAutoCheckerOwner objOwner)
            {
                _objOwner = objOwner;
            }

            public bool IsChecking
            {
                get
                {
                    return _bIsChecking;
                }
            }

            public void CheckNewMessages(bool bLeaveMessagesOnServer)
            {
                // A call made while an earlier check is still in progress is ignored.
                if (!_bIsChecking)
                {
                    _bIsChecking = true;

                    // Without an owner the flag is reset at once and nothing is checked. The owner
                    // is cast to both listener interfaces, so an owner that lacks either one
                    // causes an InvalidCastException.
                    if (null != _objOwner)
                    {
                        _objClient.AddListener((IWarehouseClientListener)_objOwner);
                        _objClient.AddListener((IWarehouseClientListener)this);
                        _objClient.AddListener((ICheckNewMessagesListener)_objOwner);
                        _objClient.AddListener((ICheckNewMessagesListener)this);
                        try
                        {
                            _objClient.CheckNewMessages(ServiceMain.WebServiceKey, this, bLeaveMessagesOnServer);
                        }
                        catch (System.Exception ex)
                        {
                            // Clears the flag before rethrowing, so that the next worker's check
                            // is not blocked.
                            _bIsChecking = false;
                            throw ex;
                        }
                    }
                    else
                    {
                        _bIsChecking = false;
                    }
                }
            }

            /// <summary>
            /// Runs from the failure and finished callbacks, and is the only place that clears the
            /// flag after a successful start.
            /// </summary>
            private void CheckingFinished()
            {
                _objClient.RemoveListener((IWarehouseClientListener)this);
                _objClient.RemoveListener((IWarehouseClientListener)_objOwner);
                _objClient.RemoveListener((ICheckNewMessagesListener)this);
                _objClient.RemoveListener((ICheckNewMessagesListener)_objOwner);

                _bIsChecking = false;
            }

            public LoginSession RequestLogin()
            {
                LoginSession objLogin = ServiceWarehouse.WarehouseLoginFromSettings();

                if( null == objLogin )
                {
                    // The fallback uses the owner kept in the outer class's static field, which
                    // SetAutoCheckOwner sets together with this instance's owner.
                    objLogin = _objAutoCheckerOwner.RequestLogin();
                }

                return objLogin;
            }

            public void DownloadMissingDocumentsFilesFailed()
            {
                CheckingFinished();
            }

            public void DownloadMissingDocumentsFilesFinished()
            {
                CheckingFinished();
            }

            public void DownloadMissingDocumentsFilesStarted()
            {
            }

            public void DownloadDocumentFailed(PELRIMEX.Warehouse.Core.Document objDocument)
            {
            }

            public void DownloadDocumentFinished(PELRIMEX.Warehouse.Core.Document objDocument)
            {
            }

            public void DownloadDocumentProgressChanged(PELRIMEX.Warehouse.Core.Document objDocument, int iPctRead)
            {
            }

            public void DownloadDocumentStarted(PELRIMEX.Warehouse.Core.Document objDocument)
            {
            }

            public void GetNewMessagesFailed()
            {
                CheckingFinished();
            }

            /// <summary>
            /// Receiving messages does not end the check. It ends only when the missing-document
            /// download finishes or fails, or when a failure callback runs.
            /// </summary>
            public void GetNewMessagesFinished(PELRIMEX.Warehouse.Core.Message[] arrNewMessages)
            {
            }

            public void GetNewMessagesStarted()
            {
            }


            public void InvalidRequester()
            {
                CheckingFinished();
            }


            public void WarehouseServerNotAvailable(string sReason)
            {
                CheckingFinished();
            }

            public void WarehouseWrongCoreVersion()
            {
                CheckingFinished();
            }
        }
    }
}
