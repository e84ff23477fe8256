// Replacement for the document warehouse service: its storage, one folder. users.xml holds the users
// (id, e-mail, name, SHA-256 of the password); sessions/<key> the user's e-mail for each open session;
// messages/<message id>.xml each message with its documents; inbox/<user id>/<message id> marks a
// message delivered to that user (its time is the delivery time); files/<file name> the documents'
// files, the folder the FTP server (pyftpdlib) and the HTTP file server share.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using PELRIMEX.Warehouse.Core;

namespace WarehouseServer
{
    public class WarehouseStore
    {
        private readonly string _sFolder;
        private readonly DataContractSerializer _objMessageSerializer = new DataContractSerializer(typeof(Message));

        public WarehouseStore(string sFolder)
        {
            _sFolder = sFolder;
            foreach (string sSub in new string[] { "sessions", "messages", "inbox", "files" })
                Directory.CreateDirectory(Path.Combine(_sFolder, sSub));
        }

        public string FilesFolder
        {
            get { return Path.Combine(_sFolder, "files"); }
        }

        #region Users and sessions

        public WarehouseUser AddUser(string sEmail, string sName, string sPassword)
        {
            lock (this)
            {
                XmlDocument objDoc = LoadUsers();
                if (FindUserNode(objDoc, sEmail) != null)
                    throw new ArgumentException("user exists: " + sEmail);
                XmlElement objUser = objDoc.CreateElement("user");
                objUser.SetAttribute("id", (objDoc.DocumentElement.ChildNodes.Count + 1).ToString());
                objUser.SetAttribute("email", sEmail);
                objUser.SetAttribute("name", sName);
                objUser.SetAttribute("password", Hash(sPassword));
                objDoc.DocumentElement.AppendChild(objUser);
                objDoc.Save(Path.Combine(_sFolder, "users.xml"));
                return ToUser(objUser);
            }
        }

        public WarehouseUser FindUser(string sEmail)
        {
            XmlElement objUser = FindUserNode(LoadUsers(), sEmail);
            return objUser == null ? null : ToUser(objUser);
        }

        /// <summary>
        /// Opens a session; null when the e-mail or the password is wrong.
        /// </summary>
        public string OpenSession(string sEmail, string sPassword, out WarehouseUser objUser)
        {
            XmlElement objNode = FindUserNode(LoadUsers(), sEmail);
            objUser = null;
            if (objNode == null || objNode.GetAttribute("password") != Hash(sPassword))
                return null;
            objUser = ToUser(objNode);
            string sKey = Guid.NewGuid().ToString("N");
            File.WriteAllText(Path.Combine(_sFolder, "sessions", sKey), objUser.Email);
            return sKey;
        }

        /// <summary>
        /// The user of an open session; null for a key no login gave.
        /// </summary>
        public WarehouseUser GetSessionUser(string sSessionKey)
        {
            if (string.IsNullOrEmpty(sSessionKey) || sSessionKey.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
                return null;
            string sFile = Path.Combine(_sFolder, "sessions", sSessionKey);
            return File.Exists(sFile) ? FindUser(File.ReadAllText(sFile)) : null;
        }

        private XmlDocument LoadUsers()
        {
            XmlDocument objDoc = new XmlDocument();
            string sFile = Path.Combine(_sFolder, "users.xml");
            if (File.Exists(sFile))
                objDoc.Load(sFile);
            else
                objDoc.AppendChild(objDoc.CreateElement("users"));
            return objDoc;
        }

        private static XmlElement FindUserNode(XmlDocument objDoc, string sEmail)
        {
            foreach (XmlElement objUser in objDoc.DocumentElement.ChildNodes)
                if (string.Equals(objUser.GetAttribute("email"), sEmail, StringComparison.OrdinalIgnoreCase))
                    return objUser;
            return null;
        }

        private static WarehouseUser ToUser(XmlElement objUser)
        {
            return new WarehouseUser(int.Parse(objUser.GetAttribute("id")), objUser.GetAttribute("email"), objUser.GetAttribute("name"));
        }

        private static string Hash(string sPassword)
        {
            using (SHA256 objSha = SHA256.Create())
                return Convert.ToBase64String(objSha.ComputeHash(Encoding.UTF8.GetBytes(sPassword ?? "")));
        }

        #endregion

        #region Messages and documents

        public Message GetMessage(string sMessageID)
        {
            string sFile = MessagePath(sMessageID);
            if (sFile == null || !File.Exists(sFile))
                return null;
            using (FileStream objStream = File.OpenRead(sFile))
                return (Message)_objMessageSerializer.ReadObject(objStream);
        }

        public void SaveMessage(Message objMessage)
        {
            using (FileStream objStream = File.Create(MessagePath(objMessage.MessageID)))
                _objMessageSerializer.WriteObject(objStream, objMessage);
        }

        /// <summary>
        /// The message that holds the document; null when no message does.
        /// </summary>
        public Message FindDocumentMessage(string sDocumentID, out Document objDocument)
        {
            objDocument = null;
            foreach (string sFile in Directory.GetFiles(Path.Combine(_sFolder, "messages"), "*.xml"))
            {
                Message objMessage = GetMessage(Path.GetFileNameWithoutExtension(sFile));
                objDocument = Array.Find(objMessage.Attachments, objDoc => objDoc.DocumentID == sDocumentID);
                if (objDocument != null)
                    return objMessage;
            }
            return null;
        }

        public string FilePath(Document objDocument)
        {
            return Path.Combine(FilesFolder, objDocument.Filename);
        }

        public void Deliver(Message objMessage)
        {
            string sInbox = Path.Combine(_sFolder, "inbox", objMessage.Destination.UserID.ToString());
            Directory.CreateDirectory(sInbox);
            File.WriteAllText(Path.Combine(sInbox, objMessage.MessageID), "");
        }

        public void Undeliver(Message objMessage)
        {
            if (objMessage.Destination != null)
                File.Delete(Path.Combine(_sFolder, "inbox", objMessage.Destination.UserID.ToString(), objMessage.MessageID));
        }

        /// <summary>
        /// The messages delivered to the user after the given time.
        /// </summary>
        public List<Message> GetDelivered(WarehouseUser objUser, DateTime dtSince)
        {
            List<Message> lstMessages = new List<Message>();
            string sInbox = Path.Combine(_sFolder, "inbox", objUser.UserID.ToString());
            if (Directory.Exists(sInbox))
                foreach (string sFile in Directory.GetFiles(sInbox))
                    if (File.GetLastWriteTimeUtc(sFile) > dtSince.ToUniversalTime())
                        lstMessages.Add(GetMessage(Path.GetFileName(sFile)));
            return lstMessages;
        }

        private string MessagePath(string sMessageID)
        {
            if (string.IsNullOrEmpty(sMessageID) || sMessageID.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
                return null;
            return Path.Combine(_sFolder, "messages", sMessageID + ".xml");
        }

        #endregion
    }
}
