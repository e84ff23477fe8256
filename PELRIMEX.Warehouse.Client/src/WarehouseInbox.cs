/*
 * Keeps a local inbox of warehouse messages. Each message is stored as an XML file under local
 * application data, and its attached documents as files in a folder under the user's Personal
 * folder. A static dictionary keyed by message ID, ignoring case, is filled once per process from
 * the message files and then kept in step by SaveMessage. A message's status is FileAvailable when
 * every attachment file exists and NotDownloaded otherwise. Moving a downloaded file into the
 * inbox switches its message to FileAvailable.
 */
using System;
using System.Collections.Generic;
using PELRIMEX.Warehouse.Core;

using System.IO;
using System.Xml;

using PELRIMEX.Core.Utils;
using PelreNor.Utilities;

namespace PELRIMEX.Warehouse.Client
{
    class WarehouseInbox
    {
        private const string CONST_S_MESSAGE_FILE_EXT = "idmsg";
        private const string CONST_S_PROJECT_FILE_EXT = "pelrimex";

        private string _sProjectFilesRootPath;
        private string _sMessagesRoothPath;

        /// <summary>
        /// Shared by all instances. It is null until the first instance loads it, and later
        /// instances reuse it without reading the folder again.
        /// </summary>
        private static Dictionary<string, Message> _mapMessagesByID; //mapping message id to message. Skip recurring messages
        private static readonly object _objMessagesLocker = new object();

        public WarehouseInbox()
        {
            string sMyDocs = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            _sProjectFilesRootPath = Path.Combine(sMyDocs, "Warehouse Inbox");
            // CreateDirectory does nothing if the folder already exists, so construction works on
            // the first run and on later ones.
            Directory.CreateDirectory(_sProjectFilesRootPath);

            string sAppData = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            sAppData = Path.Combine(sAppData, "PelreNor");
            _sMessagesRoothPath = Path.Combine(sAppData, "WarehouseInbox");
            Directory.CreateDirectory(_sMessagesRoothPath);

            // Runs after both paths are set, because loading reads the message files and checks
            // for attachment files.
            LoadMessages();
        }

        private void LoadMessages()
        {
            lock (_objMessagesLocker)
            {
                // The null check sits inside the lock, so two instances built at the same time
                // still load only once.
                if (_mapMessagesByID == null)
                {
                    _mapMessagesByID = new Dictionary<string, Message>(StringComparer.InvariantCultureIgnoreCase);

                    string[] arrFiles = Directory.GetFiles(_sMessagesRoothPath, "*." + CONST_S_MESSAGE_FILE_EXT);
                    foreach (string sFile in arrFiles)
                    {
                        Message objMessage = GetMessage(sFile);
                        if (objMessage != null)
                        {
                            // Upgrades a stored status once all attachment files exist, for
                            // example files placed in the inbox after the message was saved.
                            // SaveMessage rewrites the file and updates the map as well.
                            if (!objMessage.Status.Equals("FileAvailable") && ContainsAllFiles(objMessage.Attachments))
                            {
                                objMessage.Status = "FileAvailable";
                                SaveMessage(objMessage);
                            }
                            // A later file with the same ID, ignoring case, replaces the earlier
                            // entry.
                            _mapMessagesByID[objMessage.MessageID] = objMessage;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Copies the values under the lock, so later saves do not change the list handed to the
        /// caller.
        /// </summary>
        public List<Message> GetAllMessages()
        {
            List<Message> lstMessages = null;
            lock (_objMessagesLocker)
            {
                lstMessages = new List<Message>(_mapMessagesByID.Values);
            }
            return lstMessages;
        }

        /// <summary>
        /// Filters by whether the message's XML file exists on disk, not by the map. For three
        /// incoming messages, one of them already saved, two are returned.
        /// </summary>
        public List<Message> GetListWithoutRecurring(Message[] arrNewMessages)
        {
            List<Message> lstAux = new List<Message>();
            foreach (Message objMessage in arrNewMessages)
            {
                string sFilepath = GetMessageFullPath(objMessage);
                if (!File.Exists(sFilepath))
                {
                    lstAux.Add(objMessage);
                }
            }

            return lstAux;
        }

        /// <summary>
        /// Skips IDs already in the map. Each new message gets its status from its attachment files
        /// and is written to disk, and SaveMessage then adds it to the map.
        /// </summary>
        public void SaveNewMessages(IList<Message> lstMessages)
        {
            foreach(Message objMessage in lstMessages)
            {
                if (!_mapMessagesByID.ContainsKey(objMessage.MessageID))
                {
                    if (ContainsAllFiles(objMessage.Attachments))
                    {
                        objMessage.Status = "FileAvailable";
                    }
                    else
                    {
                        objMessage.Status = "NotDownloaded";
                    }
                    SaveMessage(objMessage);
                }
            }
        }

        /// <summary>
        /// Checks every attachment of every known message against disk, so one message can add
        /// several documents, even if its status is already FileAvailable.
        /// </summary>
        public IList<Document> GetMessagesMissingFiles()
        {
            List<Document> lstMissingDocuments = new List<Document>();
            ICollection<Message> lstMessages = _mapMessagesByID.Values;
            foreach (Message objMessage in lstMessages)
            {
                foreach (Document objDocument in objMessage.Attachments)
                {
                    if (!ContainsFile(objDocument))
                    {
                        lstMissingDocuments.Add(objDocument);
                    }
                }
            }

            return lstMissingDocuments;
        }

        /// <summary>
        /// Any existing inbox file at the target path is deleted first, because File.Move fails
        /// when the destination exists. The document's message must already be in the map, or the
        /// lookup throws KeyNotFoundException.
        /// </summary>
        public void MoveProjectFileToInbox(Document objDocument, string sDocumentTempFile)
        {
            string sProjectFullpath = GetProjectFullPath(objDocument);
            if (File.Exists(sProjectFullpath))
            {
                File.Delete(sProjectFullpath);
            }

            File.Move(sDocumentTempFile, sProjectFullpath);
            Message objMessage = _mapMessagesByID[objDocument.MessageID];
            objMessage.Status = "FileAvailable";
            SaveMessage(objMessage);
        }

        private Message GetMessage(string sFilepath)
        {
            XmlDocument objXmlDoc = new XmlDocument();
            // A null resolver stops external entities and DTDs from being resolved while the file
            // loads.
            objXmlDoc.XmlResolver = null;
            objXmlDoc.Load(sFilepath);
            Message objMessage = new Message();

            XmlConverter.LoadFromDocument(objXmlDoc, objMessage);
            return objMessage;
        }

        private void SaveMessage(Message objMessage)
        {
            string sFilepath = GetMessageFullPath(objMessage);
            if (File.Exists(sFilepath))
            {
                File.Delete(sFilepath);
            }

            XmlDocument objXmlDoc = XmlConverter.ConvertToDocument(objMessage);
            objXmlDoc.Save(sFilepath);
            // The map is updated only after the file is saved, so a failed write leaves the map
            // unchanged.
            lock (_objMessagesLocker)
            {
                _mapMessagesByID[objMessage.MessageID] = objMessage;
            }
        }

        public bool ContainsFile(Document objProject)
        {
            string sFullPath = GetProjectFullPath(objProject);
            return File.Exists(sFullPath);
        }

        public bool ContainsAllFiles(Document[] arrDocuments)
        {
            foreach (Document objDocument in arrDocuments)
            {
                string sFullPath = GetProjectFullPath(objDocument);
                if (!File.Exists(sFullPath)) return false;
            }

            return true;
        }

        /// <summary>
        /// Keeps only the file-name part of Filename and replaces its extension. For example, a
        /// Filename of dir/plan.dat becomes plan.pelrimex in the inbox folder.
        /// </summary>
        public string GetProjectFullPath(Document objProject)
        {
            return Path.Combine(_sProjectFilesRootPath, Path.ChangeExtension(Path.GetFileName(objProject.Filename), CONST_S_PROJECT_FILE_EXT));
        }

        /// <summary>
        /// The message ID becomes the file name: for ID abc the file is abc.idmsg in the messages
        /// folder.
        /// </summary>
        private string GetMessageFullPath(Message objMessage)
        {
            return Path.Combine(_sMessagesRoothPath, Path.ChangeExtension(Path.GetFileName(objMessage.MessageID), CONST_S_MESSAGE_FILE_EXT));
        }
    }
}
