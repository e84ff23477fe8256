/*
 * Acts as a client for a warehouse message service: it loads application settings with defaults
 * and per-user settings, then builds a service connection and a mail connection from them.
 * Checking for messages logs in, verifies the core version, fetches messages newer than the user's
 * last check, saves them in the local inbox, and then downloads missing document files one at a
 * time, each download callback starting the next. Sending logs in, verifies the version and the
 * destination, creates a message and a document, and starts an asynchronous upload whose
 * completion callback updates the document info and sends the message. Every stage is reported to
 * one of four listener arrays, and each notification runs on its own BackgroundWorker over a
 * snapshot of the array.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELRIMEX.Warehouse.Core;
using PelreNor.Utilities.Logger;
using PririNor.Utilities;
using System.IO;
using System.Globalization;
using PELRIMEX.IO.File.Parser;
using PELRIMEX.IO.File.Data;
using System.ComponentModel;

namespace PELRIMEX.Warehouse.Client
{
    /// <summary>
    /// The connection is constructed with this instance, and the internal methods that take a
    /// DocumentDownloadInfo or upload arguments continue the flows that the asynchronous connection
    /// calls start.
    /// </summary>
    public class WarehouseClient
    {
        #region Warehouse client settings

        /// <summary>
        /// The user ID is appended to this prefix to form the per-user settings key, so user 42
        /// gets "USER_LAST_CHECK_42" in the user settings.
        /// </summary>
        private const string CONST_S_USER_LAST_CHECK_DATE_PREFIX_KEY = "USER_LAST_CHECK_";
        /// <summary>
        /// Keys in the application settings; values under the keys ending in _ENC are passed
        /// through Decrypt before the connection receives them.
        /// </summary>
        private const string CONST_S_WEBSERVICE_ADDRESS_KEY = "WAREHOUSE_WS";
        private const string CONST_S_FTP_SERVER_ADDRESS_KEY = "FTP_ADDRESS";
        private const string CONST_S_FTP_SERVER_USER_ENC_KEY = "FTP_USER_ENC";
        private const string CONST_S_FTP_SERVER_PASS_ENC_KEY = "FTP_PASS_ENC";
        private const string CONST_S_HTTP_SERVER_ADDRESS_KEY = "HTTP_ADDRESS";
        private const string CONST_S_HTTP_SERVER_USER_ENC_KEY = "HTTP_USER_ENC";
        private const string CONST_S_HTTP_SERVER_PASS_ENC_KEY = "HTTP_PASS_ENC";
        /// <summary>
        /// Returned by GetLastCheckDate when no date is stored or the stored text does not parse,
        /// so a first check asks for messages since this date.
        /// </summary>
        private static readonly DateTime CONST_DT_DEFAULT_LAST_CHECK_DATE = new DateTime(1900, 1, 1);
        /// <summary>
        /// Registered under the matching keys in the constructor and used when the application
        /// settings have no value of their own; credential defaults go through Decrypt like stored
        /// values.
        /// </summary>
        private const string CONST_S_WEBSERVICE_ADDRESS_DEFAULT_VALUE = "http://warehouse.example/Warehouse.svc";
        private const string CONST_S_FTP_SERVER_ADDRESS_DEFAULT_VALUE = "ftp://cloud.example/";
        private const string CONST_S_FTP_SERVER_USER_ENC_DEFAULT_VALUE = "ENCRYPTED_FTP_USER_PLACEHOLDER";
        private const string CONST_S_FTP_SERVER_PASS_ENC_DEFAULT_VALUE = "ENCRYPTED_FTP_PASSWORD_PLACEHOLDER";
        private const string CONST_S_HTTP_SERVER_ADDRESS_DEFAULT_VALUE = "http://cloud.example/warehousefiles/";
        private const string CONST_S_HTTP_SERVER_USER_ENC_DEFAULT_VALUE = "ENCRYPTED_HTTP_USER_PLACEHOLDER";
        private const string CONST_S_HTTP_SERVER_PASS_ENC_DEFAULT_VALUE = "ENCRYPTED_HTTP_PASSWORD_PLACEHOLDER";

        #endregion

        /// <summary>
        /// Receives every logged exception through LogError.
        /// </summary>
        private OFCILogger _objLogger;
        /// <summary>
        /// Service connection that fetches, creates, uploads, downloads and removes; it gets the
        /// decrypted credentials once, at construction.
        /// </summary>
        private WarehouseConnection _objConnection;
        /// <summary>
        /// Used to check whether a destination may receive a message and to send a message once its
        /// document is uploaded.
        /// </summary>
        private DocumentMailConnection _objMailConnection;
        /// <summary>
        /// Application-wide settings, created with the defaults dictionary, which supply every
        /// connection argument.
        /// </summary>
        private WarehouseAppSettings _objAppSettings;
        /// <summary>
        /// Per-user settings with no defaults; here they hold only the last-check dates, one key
        /// per user ID.
        /// </summary>
        private WarehouseAppSettings _objUserSettings;
        /// <summary>
        /// Local store of received messages and their downloaded document files.
        /// </summary>
        private WarehouseInbox _objInbox;
        
        /// <summary>
        /// Each array is replaced, never changed in place, when a listener is added or removed, so
        /// a notification already running keeps the array it was handed.
        /// </summary>
        private ICheckNewMessagesListener[] _arrCheckNewMessagesListeners;
        private IWarehouseClientListener[] _arrWarehouseClientListeners;
        private ISendMessageListener[] _arrSendMessageListeners;
        private IRemoveMessageListener[] _arrRemoveMessageListeners;

        /// <summary>
        /// Settings are loaded before either connection is built because all connection arguments
        /// are read from them; the listener arrays start empty so notifying before any registration
        /// loops over nothing.
        /// </summary>
        public WarehouseClient(OFCILogger objLogger)
        {
            _objLogger = objLogger;

            _arrWarehouseClientListeners = new IWarehouseClientListener[0];
            _arrSendMessageListeners = new ISendMessageListener[0];
            _arrRemoveMessageListeners = new IRemoveMessageListener[0];
            _arrCheckNewMessagesListeners = new ICheckNewMessagesListener[0];

            // Keys in this dictionary compare ignoring case, so a differently cased key would
            // still find its default.
            Dictionary<string, object> dicSettingsDefaults = new Dictionary<string,object>(StringComparer.InvariantCultureIgnoreCase);
            dicSettingsDefaults[CONST_S_WEBSERVICE_ADDRESS_KEY] = CONST_S_WEBSERVICE_ADDRESS_DEFAULT_VALUE;
            dicSettingsDefaults[CONST_S_FTP_SERVER_ADDRESS_KEY] = CONST_S_FTP_SERVER_ADDRESS_DEFAULT_VALUE;
            dicSettingsDefaults[CONST_S_FTP_SERVER_USER_ENC_KEY] = CONST_S_FTP_SERVER_USER_ENC_DEFAULT_VALUE;
            dicSettingsDefaults[CONST_S_FTP_SERVER_PASS_ENC_KEY] = CONST_S_FTP_SERVER_PASS_ENC_DEFAULT_VALUE;
            dicSettingsDefaults[CONST_S_HTTP_SERVER_ADDRESS_KEY] = CONST_S_HTTP_SERVER_ADDRESS_DEFAULT_VALUE;
            dicSettingsDefaults[CONST_S_HTTP_SERVER_USER_ENC_KEY] = CONST_S_HTTP_SERVER_USER_ENC_DEFAULT_VALUE;
            dicSettingsDefaults[CONST_S_HTTP_SERVER_PASS_ENC_KEY] = CONST_S_HTTP_SERVER_PASS_ENC_DEFAULT_VALUE;
            
            // Only the application settings get defaults; GetLastCheckDate treats a null or empty
            // user value as no stored date.
            _objAppSettings = new WarehouseAppSettings(WarehouseAppSettings.GenerateAppSettingsPath("RALMETECWarehouseClient"),dicSettingsDefaults);
            _objUserSettings = new WarehouseAppSettings(WarehouseAppSettings.GenerateUserSettingsPath("RALMETECWarehouseClient"));
            _objInbox = new WarehouseInbox();

            // Credentials are decrypted here once, so later changes to the settings do not reach
            // this connection instance.
            _objConnection = new WarehouseConnection(this, _objAppSettings.GetProperty(CONST_S_WEBSERVICE_ADDRESS_KEY),
                                                    _objAppSettings.GetProperty(CONST_S_FTP_SERVER_ADDRESS_KEY),
                                                    Decrypt(_objAppSettings.GetProperty(CONST_S_FTP_SERVER_USER_ENC_KEY)),
                                                    Decrypt(_objAppSettings.GetProperty(CONST_S_FTP_SERVER_PASS_ENC_KEY)),
                                                    _objAppSettings.GetProperty(CONST_S_HTTP_SERVER_ADDRESS_KEY),
                                                    Decrypt(_objAppSettings.GetProperty(CONST_S_HTTP_SERVER_USER_ENC_KEY)),
                                                    Decrypt(_objAppSettings.GetProperty(CONST_S_HTTP_SERVER_PASS_ENC_KEY)));
            // The mail connection is built from the same web service address as the main
            // connection.
            _objMailConnection = new DocumentMailConnection(_objAppSettings.GetProperty(CONST_S_WEBSERVICE_ADDRESS_KEY));
        }

        /// <summary>
        /// True when the inbox path computed for the document has a file extension; any exception
        /// while computing it is logged and gives false.
        /// </summary>
        public bool HasInboxProjectFile(Document objProject)
        {
            try
            {
                return Path.HasExtension(_objInbox.GetProjectFullPath(objProject));
            }
            catch (Exception ex)
            {
                LogError(ex);
                return false;
            }
        }

        /// <summary>
        /// Parses the document's inbox file; any failure, including a missing file, is logged and
        /// yields null, so callers must check for null.
        /// </summary>
        public PELRIMEXProject GetInboxPELRIMEXProject(Document objProject)
        {
            try
            {
                return PELRIMEXParser.Read(_objInbox.GetProjectFullPath(objProject));
            }
            catch (Exception ex)
            {
                LogError(ex);
                return null;
            }
        }


        #region Check new messages

        #region Public methods

        /// <summary>
        /// Runs synchronously up to starting the first missing-file download; later downloads run
        /// through DownloadFinished and DownloadFailed. When bLeaveMessagesOnServer is false, each
        /// document moved into the inbox leads to a removal attempt on the server.
        /// </summary>
        public void CheckNewMessages(string sServiceKey, ILoginRequester objLoginRequester, bool bLeaveMessagesOnServer)
        {
            LoginSession objLoginSession = objLoginRequester.RequestLogin();
            // A null session stops the check here, and only the client listeners are told.
            if (objLoginSession == null)
            {
                WarnInvalidRequester();
                return;
            }
            string sSenderSessionKey = objLoginSession.Key;
            string sMinCoreVersion = _objConnection.GetMinimumRequiredCoreVersion();
            // A null minimum version skips the compatibility check, so the check goes ahead.
            if (sMinCoreVersion != null && !IsCompatible(sMinCoreVersion))
            {
                WarnWarehouseWrongCoreVersion();
                return;
            }

            DateTime dtLastCheckDate = GetLastCheckDate(objLoginSession.User);

            WarnGetNewMessagesStarted();
            // The start time is stored as the next last-check date, not the end time, so a message
            // that reaches the server while this fetch runs is still asked for on the next check.
            DateTime dtCheckStart = DateTime.Now;
            try
            {
                Message[] arrMessages = _objConnection.GetNewMessages(sServiceKey, sSenderSessionKey, dtLastCheckDate);
                // Only the filtered list is saved, while listeners receive the full fetched array
                // in the finished notification.
                List<Message> lstMessages = _objInbox.GetListWithoutRecurring(arrMessages);
                _objInbox.SaveNewMessages(lstMessages);
                // The date advances only after the save succeeds; if the fetch or save throws, the
                // old date stays and the next check asks from it again.
                UpdateLastCheck(objLoginSession.User, dtCheckStart);
                WarnGetNewMessagesFinished(arrMessages);
            }
            catch (Exception exErr)
            {
                LogError(exErr);
                WarnGetNewMessagesFailed();
                return;
            }

            WarnDownloadMissingProjectsFilesStarted();
            try
            {
                // Files are fetched one at a time: only the first download starts here, and each
                // callback starts the one after it by position in this same list. Each download
                // gets its own file from Path.GetTempFileName, which creates an empty temporary
                // file.
                IList<Document> lstProjectsMissingFiles = _objInbox.GetMessagesMissingFiles();
                if (lstProjectsMissingFiles.Count > 0)
                {
                    Document objFirstProject = lstProjectsMissingFiles[0];
                    WarnDownloadProjectStarted(objFirstProject);
                    DocumentDownloadInfo objInfo = new DocumentDownloadInfo(sServiceKey, sSenderSessionKey, objFirstProject, Path.GetTempFileName(), lstProjectsMissingFiles, bLeaveMessagesOnServer);
                    _objConnection.DownloadDocumentAsync(objInfo);
                }
                else
                {
                    // With nothing missing, the finished notification goes out at once, without
                    // any download.
                    WarnDownloadMissingProjectsFilesFinished();
                }
            }
            catch (Exception exErr)
            {
                LogError(exErr);
                WarnDownloadMissingProjectsFilesFailed();
            }
        }


        /// <summary>
        /// Returns the inbox's message list as the inbox provides it.
        /// </summary>
        public IList<Message> GetInboxMessages()
        {
            return _objInbox.GetAllMessages();
        }

        #endregion

        #region Internal methods

        /// <summary>
        /// Callback after a download: moves the temporary file into the inbox, optionally removes
        /// the message from the server, then starts the next document in the shared list or reports
        /// the whole batch finished.
        /// </summary>
        internal void DownloadFinished(DocumentDownloadInfo objInfo)
        {
            try
            {
                try
                {
                    // A move failure is handed to DownloadFailed, which still moves on to the next
                    // document, and returns so the finished notification and removal are skipped.
                    _objInbox.MoveProjectFileToInbox(objInfo.Document, objInfo.DocumentFile);
                    WarnDownloadProjectFinished(objInfo.Document);
                }
                catch (Exception exMove)
                {
                    DownloadFailed(objInfo, exMove);
                    return;
                }
                // RemoveMessageFromServer also returns without doing anything unless every
                // attachment of the message is already in the inbox.
                if (!objInfo.LeaveMessagesOnServer)
                    RemoveMessageFromServer(objInfo.ServiceKey, objInfo.SessionKey, objInfo.Document.MessageID);

                // IndexOf gives the first matching position; with three documents, finishing index
                // 1 starts index 2, and finishing index 2 gives 3, not below 3, so the batch is
                // reported finished.
                int iProjectIndex = objInfo.Documents.IndexOf(objInfo.Document);
                if (iProjectIndex + 1 < objInfo.Documents.Count)
                {
                    Document objNextProject = objInfo.Documents[iProjectIndex + 1];
                    WarnDownloadProjectStarted(objNextProject);
                    DocumentDownloadInfo objNextProjectInfo = new DocumentDownloadInfo(objInfo.ServiceKey, objInfo.SessionKey, objNextProject, Path.GetTempFileName(), objInfo.Documents, objInfo.LeaveMessagesOnServer);
                    _objConnection.DownloadDocumentAsync(objNextProjectInfo);
                }
                else
                {
                    WarnDownloadMissingProjectsFilesFinished();
                }
            }
            catch (Exception ex)
            {
                LogError(ex);
                WarnDownloadProjectFailed(objInfo.Document);
            }
        }

        /// <summary>
        /// Logs the error, reports this document failed, and then continues with the next document
        /// in the list, so a single failure does not end the batch.
        /// </summary>
        internal void DownloadFailed(DocumentDownloadInfo objInfo, Exception excError)
        {
            try
            {
                LogError(excError);
                WarnDownloadProjectFailed(objInfo.Document);
                int iProjectIndex = objInfo.Documents.IndexOf(objInfo.Document);
                if (iProjectIndex + 1 < objInfo.Documents.Count)
                {
                    Document objNextProject = objInfo.Documents[iProjectIndex + 1];
                    WarnDownloadProjectStarted(objNextProject);
                    DocumentDownloadInfo objNextProjectInfo = new DocumentDownloadInfo(objInfo.ServiceKey, objInfo.SessionKey, objNextProject, Path.GetTempFileName(), objInfo.Documents, objInfo.LeaveMessagesOnServer);
                    _objConnection.DownloadDocumentAsync(objNextProjectInfo);
                }
                else
                {
                    WarnDownloadMissingProjectsFilesFinished();
                }
            }
            catch (Exception ex)
            {
                LogError(ex);
                WarnDownloadProjectFailed(objInfo.Document);
            }
        }

        /// <summary>
        /// Forwards download progress to the check-messages listeners.
        /// </summary>
        internal void DownloadProgressChanged(Document objDocument, int iPctRead)
        {
            WarnDownloadProjectProgressChanged(objDocument, iPctRead);
        }

        #endregion

        #region Listeners

        /// <summary>
        /// Copies the array, adds, and stores the new array; adding the same listener twice makes
        /// it receive each notification twice.
        /// </summary>
        public void AddListener(ICheckNewMessagesListener objListener)
        {
            List<ICheckNewMessagesListener> lstListeners = new List<ICheckNewMessagesListener>(_arrCheckNewMessagesListeners);
            lstListeners.Add(objListener);
            _arrCheckNewMessagesListeners = lstListeners.ToArray();
        }

        /// <summary>
        /// List.Remove drops only the first occurrence, and the array is replaced only when
        /// something was removed.
        /// </summary>
        public void RemoveListener(ICheckNewMessagesListener objListener)
        {
            List<ICheckNewMessagesListener> lstListeners = new List<ICheckNewMessagesListener>(_arrCheckNewMessagesListeners);
            if (lstListeners.Remove(objListener))
                _arrCheckNewMessagesListeners = lstListeners.ToArray();
        }

        /// <summary>
        /// One delegate type per listener interface lets the WarnListener overloads be chosen by
        /// the lambda's parameter type.
        /// </summary>
        private delegate void WarnCheckNewMessagesListenerHandler(ICheckNewMessagesListener objListener);
        /// <summary>
        /// Each notification runs on its own BackgroundWorker, so separate notifications may reach
        /// listeners in a different order from the one they were raised in.
        /// </summary>
        private void WarnGetNewMessagesStarted()
        {
            WarnListener((ICheckNewMessagesListener objListener) =>
            {
                objListener.GetNewMessagesStarted();
            });
        }

        private void WarnGetNewMessagesFailed()
        {
            WarnListener((ICheckNewMessagesListener objListener) =>
            {
                objListener.GetNewMessagesFailed();
            });
        }

        private void WarnGetNewMessagesFinished(Message[] arrNewMessages)
        {
            WarnListener((ICheckNewMessagesListener objListener) =>
            {
                objListener.GetNewMessagesFinished(arrNewMessages);
            });
        }

        private void WarnDownloadMissingProjectsFilesStarted()
        {
            WarnListener((ICheckNewMessagesListener objListener) =>
            {
                objListener.DownloadMissingDocumentsFilesStarted();
            });
        }

        private void WarnDownloadMissingProjectsFilesFailed()
        {
            WarnListener((ICheckNewMessagesListener objListener) =>
            {
                objListener.DownloadMissingDocumentsFilesFailed();
            });
        }

        private void WarnDownloadMissingProjectsFilesFinished()
        {
            WarnListener((ICheckNewMessagesListener objListener) =>
            {
                objListener.DownloadMissingDocumentsFilesFinished();
            });
        }

        private void WarnDownloadProjectStarted(Document objDocument)
        {
            WarnListener((ICheckNewMessagesListener objListener) =>
            {
                objListener.DownloadDocumentStarted(objDocument);
            });
        }

        private void WarnDownloadProjectProgressChanged(Document objDocument, int iPctRead)
        {
            WarnListener((ICheckNewMessagesListener objListener) =>
            {
                objListener.DownloadDocumentProgressChanged(objDocument, iPctRead);
            });
        }

        private void WarnDownloadProjectFailed(Document objDocument)
        {
            WarnListener((ICheckNewMessagesListener objListener) =>
            {
                objListener.DownloadDocumentFailed(objDocument);
            });
        }

        private void WarnDownloadProjectFinished(Document objDocument)
        {
            WarnListener((ICheckNewMessagesListener objListener) =>
            {
                objListener.DownloadDocumentFinished(objDocument);
            });
        }
        #endregion

        #endregion

        #region Remove message

        /// <summary>
        /// Same copy-and-replace registration as for the check-messages listeners.
        /// </summary>
        public void AddListener(IRemoveMessageListener objListener)
        {
            List<IRemoveMessageListener> lstListeners = new List<IRemoveMessageListener>(_arrRemoveMessageListeners);
            lstListeners.Add(objListener);
            _arrRemoveMessageListeners = lstListeners.ToArray();
        }

        public void RemoveListener(IRemoveMessageListener objListener)
        {
            List<IRemoveMessageListener> lstListeners = new List<IRemoveMessageListener>(_arrRemoveMessageListeners);
            if (lstListeners.Remove(objListener))
                _arrRemoveMessageListeners = lstListeners.ToArray();
        }

        /// <summary>
        /// Once every file of the message is in the inbox, the message is removed from the server,
        /// which removes its files there too. A failure is reported to listeners, not thrown.
        /// </summary>
        private void RemoveMessageFromServer(string sServiceKey, string sSessionKey, string sMessageID)
        {
            // Returns without notifying anyone when the message is not in the inbox or any of its
            // attachments is still missing, so a message with several files is removed only after
            // its last file arrives.
            Message objMessage = _objInbox.GetAllMessages().Find(objInboxMessage => objInboxMessage.MessageID == sMessageID);
            if (objMessage == null || !_objInbox.ContainsAllFiles(objMessage.Attachments))
                return;
            WarnRemoveMessageStarted(objMessage);
            try
            {
                // Listeners hear finished only if this call returns; a throw is logged and
                // reported as failed.
                _objConnection.RemoveMessage(sServiceKey, sSessionKey, sMessageID);
                WarnRemoveMessageFinished(objMessage);
            }
            catch (Exception exErr)
            {
                LogError(exErr);
                WarnRemoveMessageFailed(objMessage);
            }
        }

        /// <summary>
        /// Matches the handler lambdas for the removal notifications.
        /// </summary>
        private delegate void WarnRemoveMessageListenerHandler(IRemoveMessageListener objListener);
        private void WarnRemoveMessageStarted(Message objMessage)
        {
            WarnListener((IRemoveMessageListener objListener) =>
            {
                objListener.RemoveMessageStarted(objMessage);
            });
        }

        private void WarnRemoveMessageFailed(Message objMessage)
        {
            WarnListener((IRemoveMessageListener objListener) =>
            {
                objListener.RemoveMessageFailed(objMessage);
            });
        }

        private void WarnRemoveMessageFinished(Message objMessage)
        {
            WarnListener((IRemoveMessageListener objListener) =>
            {
                objListener.RemoveMessageFinished(objMessage);
            });
        }

        /// <summary>
        /// The array is passed as the worker argument when the call is made, so listeners added or
        /// removed afterwards do not affect this notification. A listener that throws ends the loop
        /// for the listeners after it, and the exception goes into the worker's completion result,
        /// which nothing here reads.
        /// </summary>
        private void WarnListener(WarnRemoveMessageListenerHandler evHandler)
        {
            BackgroundWorker objNotifier = new BackgroundWorker();
            objNotifier.DoWork += (sender, e) =>
            {
                IRemoveMessageListener[] arrListeners = (IRemoveMessageListener[])e.Argument;
                foreach (IRemoveMessageListener objListener in arrListeners)
                    evHandler(objListener);
            };
            objNotifier.RunWorkerAsync(_arrRemoveMessageListeners);
        }

        #endregion

        #region InvalidRequester

        /// <summary>
        /// Same copy-and-replace registration, for listeners of login and version problems.
        /// </summary>
        public void AddListener(IWarehouseClientListener objListener)
        {
            List<IWarehouseClientListener> lstListeners = new List<IWarehouseClientListener>(_arrWarehouseClientListeners);
            lstListeners.Add(objListener);
            _arrWarehouseClientListeners = lstListeners.ToArray();
        }

        public void RemoveListener(IWarehouseClientListener objListener)
        {
            List<IWarehouseClientListener> lstListeners = new List<IWarehouseClientListener>(_arrWarehouseClientListeners);
            if (lstListeners.Remove(objListener))
                _arrWarehouseClientListeners = lstListeners.ToArray();
        }

        private delegate void WarnWarehouseClientListener(IWarehouseClientListener objListener);
        /// <summary>
        /// Raised when RequestLogin returns no session, in both the check and send flows.
        /// </summary>
        private void WarnInvalidRequester()
        {
            WarnListener((IWarehouseClientListener objListener) =>
            {
                objListener.InvalidRequester();
            });
        }

        private void WarnWarehouseServerNotAvailable(string sReason)
        {
            WarnListener((IWarehouseClientListener objListener) =>
            {
                objListener.WarehouseServerNotAvailable(sReason);
            });
        }

        /// <summary>
        /// Raised when IsCompatible rejects the server's minimum core version.
        /// </summary>
        private void WarnWarehouseWrongCoreVersion()
        {
            WarnListener((IWarehouseClientListener objListener) =>
            {
                objListener.WarehouseWrongCoreVersion();
            });
        }
        #endregion

        #region Warn

        /// <summary>
        /// Same snapshot-and-loop dispatch as the removal overload, over the check-messages
        /// listeners.
        /// </summary>
        private void WarnListener(WarnCheckNewMessagesListenerHandler evHandler)
        {
            BackgroundWorker objNotifier = new BackgroundWorker();
            objNotifier.DoWork += (sender, e) =>
            {
                ICheckNewMessagesListener[] arrListeners = (ICheckNewMessagesListener[]) e.Argument;
                foreach (ICheckNewMessagesListener objListener in arrListeners)
                    evHandler(objListener);
            };
            objNotifier.RunWorkerAsync(_arrCheckNewMessagesListeners);
        }

        /// <summary>
        /// Same dispatch over the client listeners.
        /// </summary>
        private void WarnListener(WarnWarehouseClientListener evHandler)
        {
            BackgroundWorker objNotifier = new BackgroundWorker();
            objNotifier.DoWork += (sender, e) =>
            {
                IWarehouseClientListener[] arrListeners = (IWarehouseClientListener[])e.Argument;
                foreach (IWarehouseClientListener objListener in arrListeners)
                    evHandler(objListener);
            };
            objNotifier.RunWorkerAsync(_arrWarehouseClientListeners);
        }
        #endregion

        #region Send Document

        #region Public methods

        /// <summary>
        /// Runs synchronously through document creation and starting the upload; the upload result
        /// arrives later in UploadFinished or UploadFailed.
        /// </summary>
        public void SendToWarehouse(string sServiceKey, ILoginRequester objLoginRequester, string sDestinationEmail, string sTitle, string sMessage, string sDocumentFile, DocumentType objType)
        {
            LoginSession objLoginSession = objLoginRequester.RequestLogin();
            if (objLoginSession == null)
            {
                WarnInvalidRequester();
                return;
            }
            string sSenderSessionKey = objLoginSession.Key;
            string sMinCoreVersion = _objConnection.GetMinimumRequiredCoreVersion();
            if (sMinCoreVersion != null && !IsCompatible(sMinCoreVersion))
            {
                WarnWarehouseWrongCoreVersion();
                return;
            }
            
            // The destination is checked only when one is given; an empty or null destination
            // skips the check and goes on.
            if (!string.IsNullOrEmpty(sDestinationEmail) && !_objMailConnection.CanSendMessageToDestination(sServiceKey, sSenderSessionKey, sDestinationEmail))
            {
                WarnInvalidDestination(sDestinationEmail);
                return;
            }

            WarnProjectInitializationStarted();
            Message objMessage = null;
            Document objDocument = null;
            try
            {
                // The message is created first because the document is created under its
                // MessageID.
                objMessage = _objConnection.CreateMessage(sServiceKey, sSenderSessionKey, sDestinationEmail, sTitle, sMessage);
                objDocument = _objConnection.CreateDocument(sServiceKey, sSenderSessionKey, objMessage.MessageID, objType);
                // A null document is reported through the overload without an exception, so
                // listeners receive a null exception.
                if (objDocument == null)
                {
                    WarnProjectInitializationFailed();
                    return;
                }
                WarnProjectInitializationFinished(objDocument);
            }
            catch (Exception exError)
            {
                LogError(exError);
                WarnProjectInitializationFailed(exError);
                return;
            }

            WarnUploadStarted(objDocument);
            try
            {
                // Starts the upload and returns; this catch covers only a failure to start, not
                // the upload itself.
                _objConnection.UploadDocumentAsync(sServiceKey, sSenderSessionKey, sDestinationEmail, sTitle, sMessage, objDocument, sDocumentFile);
            }
            catch (Exception exError)
            {
                LogError(exError);
                WarnUploadFailed(objDocument);
                return;
            }
        }

        /// <summary>
        /// Passes the question straight to the connection, with no login or version check.
        /// </summary>
        public bool IsWarehouseUser(string sServiceKey, string sSessionKey)
        {
            return _objConnection.IsWarehouseUser(sServiceKey, sSessionKey);
        }

        #endregion

        #region Private methods
        private bool IsCompatible(string sVersion)
        {
            try
            {
                Version minCoreVersion = new Version(sVersion);
                Version myCoreVersion = typeof(Document).Assembly.GetName().Version;

                if (myCoreVersion.Major != minCoreVersion.Major)
                    return myCoreVersion.Major > minCoreVersion.Major;
                if (myCoreVersion.Minor != minCoreVersion.Minor)
                    return myCoreVersion.Minor > minCoreVersion.Minor;
                if (myCoreVersion.Build != minCoreVersion.Build)
                    return myCoreVersion.Build > minCoreVersion.Build;
                return myCoreVersion.Revision >= minCoreVersion.Revision;
            }
            catch (Exception ex)
            {
                LogError(ex);
                return true;
            }
        }
        #endregion

        #region Internal methods
        /// <summary>
        /// Each entry gets a new GUID string as its identifier, so the identifier is unique per
        /// entry and does not link related entries.
        /// </summary>
        internal void LogError(Exception excError)
        {
            _objLogger.LogError(Guid.NewGuid().ToString(), excError);
        }

        /// <summary>
        /// Delegates to GSRijndaelEncrypter for every value under an _ENC key.
        /// </summary>
        private string Decrypt(string sEncrypted)
        {
            return GSRijndaelEncrypter.Decrypt(sEncrypted);
        }

        /// <summary>
        /// Reads the text stored by UpdateLastCheck and parses it with the current culture,
        /// treating it as local time; because it is written with the same culture's ToString, the
        /// text parses back while the culture stays the same. Empty or unparseable text gives the
        /// default date.
        /// </summary>
        private DateTime GetLastCheckDate(WarehouseUser objUser)
        {
            string sLastCheckDate = _objUserSettings.GetProperty(CONST_S_USER_LAST_CHECK_DATE_PREFIX_KEY + objUser.UserID.ToString());
            if (string.IsNullOrEmpty(sLastCheckDate))
                return CONST_DT_DEFAULT_LAST_CHECK_DATE;
            DateTime dtResult = CONST_DT_DEFAULT_LAST_CHECK_DATE;
            if (DateTime.TryParse(sLastCheckDate, CultureInfo.CurrentCulture, DateTimeStyles.AssumeLocal, out dtResult))
                return dtResult;
            return CONST_DT_DEFAULT_LAST_CHECK_DATE;
        }

        /// <summary>
        /// Stamps the current local time as the last check date.
        /// </summary>
        private void UpdateLastCheck(WarehouseUser objUser)
        {
            UpdateLastCheck(objUser, DateTime.Now);
        }

        /// <summary>
        /// Saves right after setting, so the date persists even if the process ends before another
        /// check.
        /// </summary>
        private void UpdateLastCheck(WarehouseUser objUser, DateTime dtCheckDate)
        {
            _objUserSettings.SetProperty(CONST_S_USER_LAST_CHECK_DATE_PREFIX_KEY + objUser.UserID.ToString(), dtCheckDate.ToString());
            _objUserSettings.Save();
        }

        /// <summary>
        /// Callback after the upload: updates the document info and then sends the message, and a
        /// failure at either stage reports it and skips the rest. Any reply other than the exact
        /// status text, compared ignoring case, counts as failed; a null reply throws inside the
        /// try and is reported as failed as well.
        /// </summary>
        internal void UploadFinished(string sServiceKey, string sSenderSessionKey, string sDestinationEmail, string sTitle, string sMessage, Document objDocument, string sDocumentFile)
        {
            WarnUploadFinished(objDocument);

            WarnUpdateProjectInfoStarted(objDocument);
            try
            {
                string sResult = _objConnection.UpdateDocumentInfo(sServiceKey, sSenderSessionKey, objDocument);
                if (!sResult.Equals("WHST_DocumentInfoUpdated", StringComparison.InvariantCultureIgnoreCase))
                {
                    WarnUpdateProjectInfoFailed(objDocument);
                    return;
                }
                WarnUpdateProjectInfoFinished(objDocument);
            }
            catch (Exception exError)
            {
                LogError(exError);
                WarnUpdateProjectInfoFailed(objDocument);
                return;
            }

            WarnMessageSendStarted(objDocument);
            try
            {
                Message objMessage = _objMailConnection.SendMessage(sServiceKey, sSenderSessionKey, objDocument.MessageID);
                // A null message from the mail connection counts as not sent.
                if (objMessage == null)
                {
                    WarnMessageSendFailed(objDocument);
                    return;
                }
                WarnMessageSendFinished(objMessage);
            }
            catch (Exception exError)
            {
                LogError(exError);
                WarnMessageSendFailed(objDocument);
            }
        }

        /// <summary>
        /// Logs the exception, then reports the upload failed.
        /// </summary>
        internal void UploadFailed(string sSenderSessionKey, string sDestinationEmail, string sTitle, string sMessage, Document objProject, string sProjectFile, Exception excError)
        {
            LogError(excError);
            WarnUploadFailed(objProject);
        }

        /// <summary>
        /// Reports the upload failed without logging, as no exception is given.
        /// </summary>
        internal void UploadFailed(string sSenderSessionKey, string sDestinationEmail, string sTitle, string sMessage, Document objProject, string sProjectFile)
        {
            WarnUploadFailed(objProject);
        }

        /// <summary>
        /// Forwards upload progress to the send listeners.
        /// </summary>
        internal void UploadProgressChanged(Document objProject, int iPctRead)
        {
            WarnUploadProgressChanged(objProject, iPctRead);
        }
        #endregion

        #region SendMessageListeners
        /// <summary>
        /// Same copy-and-replace registration, for the send-flow listeners.
        /// </summary>
        public void AddListener(ISendMessageListener objListener)
        {
            List<ISendMessageListener> lstListeners = new List<ISendMessageListener>(_arrSendMessageListeners);
            lstListeners.Add(objListener);
            _arrSendMessageListeners = lstListeners.ToArray();
        }

        public void RemoveListener(ISendMessageListener objListener)
        {
            List<ISendMessageListener> lstListeners = new List<ISendMessageListener>(_arrSendMessageListeners);
            if (lstListeners.Remove(objListener))
                _arrSendMessageListeners = lstListeners.ToArray();
        }

        private delegate void WarnSendMessageListenerHandler(ISendMessageListener objListener);
        /// <summary>
        /// Raised when a given destination is refused, before any message is created.
        /// </summary>
        private void WarnInvalidDestination(string sDestinationEmail)
        {
            WarnListener((ISendMessageListener objListener) =>
            {
                objListener.InvalidDestination(sDestinationEmail);
            });
        }

        private void WarnProjectInitializationStarted()
        {
            WarnListener((ISendMessageListener objListener) =>
            {
                objListener.DocumentInitializationStarted();
            });
        }

        private void WarnProjectInitializationFinished(Document objProject)
        {
            WarnListener((ISendMessageListener objListener) =>
            {
                objListener.DocumentInitializationFinished(objProject);
            });
        }

        /// <summary>
        /// Passes a null exception, so listeners cannot assume the exception argument is set.
        /// </summary>
        private void WarnProjectInitializationFailed()
        {
            WarnProjectInitializationFailed(null);
        }

        private void WarnProjectInitializationFailed(Exception excError)
        {
            WarnListener((ISendMessageListener objListener) =>
            {
                objListener.DocumentInitializationFailed(excError);
            });
        }

        private void WarnUploadStarted(Document objProject)
        {
            WarnListener((ISendMessageListener objListener) =>
            {
                objListener.UploadStarted(objProject);
            });
        }

        private void WarnUploadProgressChanged(Document objProject, int iPctUploaded)
        {
            WarnListener((ISendMessageListener objListener) =>
            {
                objListener.UploadProgressChanged(objProject, iPctUploaded);
            });
        }

        private void WarnUploadFinished(Document objProject)
        {
            WarnListener((ISendMessageListener objListener) =>
            {
                objListener.UploadFinished(objProject);
            });
        }

        private void WarnUploadFailed(Document objProject)
        {
            WarnListener((ISendMessageListener objListener) =>
            {
                objListener.UploadFailed(objProject);
            });
        }

        private void WarnUpdateProjectInfoStarted(Document objProject)
        {
            WarnListener((ISendMessageListener objListener) =>
            {
                objListener.UpdateProjectInfoStarted(objProject);
            });
        }

        private void WarnUpdateProjectInfoFailed(Document objProject)
        {
            WarnListener((ISendMessageListener objListener) =>
            {
                objListener.UpdateProjectInfoFailed(objProject);
            });
        }

        private void WarnUpdateProjectInfoFinished(Document objDocument)
        {
            WarnListener((ISendMessageListener objListener) =>
            {
                objListener.UpdateProjectInfoFinished(objDocument);
            });
        }

        private void WarnMessageSendStarted(Document objDocument)
        {
            WarnListener((ISendMessageListener objListener) =>
            {
                objListener.MessageSendStarted(objDocument);
            });
        }

        private void WarnMessageSendFailed(Document objDocument)
        {
            WarnListener((ISendMessageListener objListener) =>
            {
                objListener.MessageSendFailed(objDocument);
            });
        }

        private void WarnMessageSendFinished(Message objMessage)
        {
            WarnListener((ISendMessageListener objListener) =>
            {
                objListener.MessageSendFinished(objMessage);
            });
        }

        /// <summary>
        /// Same snapshot-and-loop dispatch, over the send listeners.
        /// </summary>
        private void WarnListener(WarnSendMessageListenerHandler evHandler)
        {
            BackgroundWorker objNotifier = new BackgroundWorker();
            objNotifier.DoWork += (sender, e) =>
            {
                ISendMessageListener[] arrListeners = (ISendMessageListener[])e.Argument;
                foreach (ISendMessageListener objListener in arrListeners)
                    evHandler(objListener);
            };
            objNotifier.RunWorkerAsync(_arrSendMessageListeners);
        }
        #endregion

        #endregion

        #region DocumentDownloadInfo

        /// <summary>
        /// Carries one step of the download chain: the keys, the document being fetched, the
        /// temporary file it is written to, the whole batch list, and the removal choice. Each step
        /// gets a new instance that shares the same list, and DownloadFinished and DownloadFailed
        /// find the next document by that list's position.
        /// </summary>
        internal class DocumentDownloadInfo
        {
            private string _sUserSessionKey;
            private string _sDocumentFile;
            private string _sServiceKey;
            private Document _objDocument;
            private IList<Document> _lstDocuments;
            private bool _bLeaveMessagesOnServer;

            public DocumentDownloadInfo(string sServiceKey, string sUserSessionKey, Document objDocument, string sDocumentFile, IList<Document> lstDocuments, bool bLeaveMessagesOnServer)
            {
                _sServiceKey = sServiceKey;
                _sUserSessionKey = sUserSessionKey;
                _objDocument = objDocument;
                _sDocumentFile = sDocumentFile;
                _lstDocuments = lstDocuments;
                _bLeaveMessagesOnServer = bLeaveMessagesOnServer;
            }

            public string ServiceKey
            {
                get { return _sServiceKey; }
            }

            public string SessionKey
            {
                get { return _sUserSessionKey; }
            }

            public Document Document
            {
                get { return _objDocument; }
            }

            /// <summary>
            /// Temporary file path from Path.GetTempFileName; DownloadFinished moves this file into
            /// the inbox.
            /// </summary>
            public string DocumentFile
            {
                get { return _sDocumentFile; }
            }

            /// <summary>
            /// The same list object in every step of one batch, as CheckNewMessages passed it.
            /// </summary>
            public IList<Document> Documents
            {
                get { return _lstDocuments; }
            }

            /// <summary>
            /// When false, each successfully moved document leads to a removal attempt for its
            /// message.
            /// </summary>
            public bool LeaveMessagesOnServer
            {
                get { return _bLeaveMessagesOnServer; }
            }
        }

        #endregion
    }
}
