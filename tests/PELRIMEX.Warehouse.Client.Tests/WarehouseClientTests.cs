using System;
using System.IO;
using System.Linq;
using System.ServiceModel;
using PELRIMEX.IO.File.Data;
using PELRIMEX.IO.File.Parser;
using PELRIMEX.Warehouse.Core;
using PelreNor.Utilities.Logger;
using Xunit;

namespace PELRIMEX.Warehouse.Client.Tests
{
    /// <summary>
    /// All classes in this collection share one fixture and run one after another. NewClient
    /// rewrites a single settings file, so parallel tests would point each other's clients
    /// elsewhere.
    /// </summary>
    [Collection("warehouse")]
    public class WarehouseClientTests
    {
        private const string CONST_S_KEY = WarehouseFixture.CONST_S_SERVICE_KEY;
        /// <summary>
        /// Any of these ends a send. Waiting on all of them makes a failure return its name instead
        /// of running into the timeout.
        /// </summary>
        private static readonly string[] CONST_ARR_SEND_ENDS = { "MessageSendFinished", "MessageSendFailed", "UploadFailed", "UpdateProjectInfoFailed", "DocumentInitializationFailed", "InvalidDestination", "InvalidRequester" };
        /// <summary>
        /// Any of these ends a check, whether it succeeds or fails.
        /// </summary>
        private static readonly string[] CONST_ARR_CHECK_ENDS = { "DownloadMissingDocumentsFilesFinished", "DownloadMissingDocumentsFilesFailed", "GetNewMessagesFailed", "InvalidRequester" };

        private readonly WarehouseFixture _objFixture;

        public WarehouseClientTests(WarehouseFixture objFixture)
        {
            _objFixture = objFixture;
        }

        private SignIn Login(string sName)
        {
            // Matches the passwords the fixture gives its users: name plus "-pass".
            return new SignIn(_objFixture, sName + "@example.com", sName + "-pass");
        }

        private string NewProjectFile()
        {
            // Unique names keep the tests sharing the folder from overwriting each other's files.
            string sFile = Path.Combine(_objFixture.Folder, Guid.NewGuid().ToString("N") + ".pelrimex");
            PELRIMEXParser.Write(new PELRIMEXProject { Name = "Plan" }, sFile);
            return sFile;
        }

        /// <summary>
        /// A file longer than the warehouse takes as a stream (64 KB).
        /// </summary>
        private string NewLargeFile()
        {
            string sFile = Path.Combine(_objFixture.Folder, Guid.NewGuid().ToString("N") + ".pdf");
            // 100 KB plus 7 bytes is over the fixture's 64 KB stream limit and is not a whole
            // number of kilobytes. Random bytes make the byte-for-byte comparison test the
            // content.
            byte[] arrBytes = new byte[100 * 1024 + 7];
            new Random().NextBytes(arrBytes);
            File.WriteAllBytes(sFile, arrBytes);
            return sFile;
        }

        /// <summary>
        /// Ana sends the file to the user through a client on all servers; the sent message.
        /// </summary>
        private Message Send(string sTo, string sFile, DocumentType objType)
        {
            // The client is made after NewClient has saved the settings it uses.
            WarehouseClient objClient = _objFixture.NewClient();
            Recorder objRecorder = new Recorder(objClient);
            objClient.SendToWarehouse(CONST_S_KEY, Login("ana"), sTo + "@example.com", "Plan", "Please check", sFile, objType);
            Assert.Equal("MessageSendFinished", objRecorder.WaitFor(CONST_ARR_SEND_ENDS));
            // The stream to the service reports no progress; FTP and HTTP do.
            Assert.DoesNotContain(objRecorder.Events, sEvent => sEvent.StartsWith("UploadProgressChanged"));
            return objRecorder.SentMessage;
        }

        [Fact]
        public void SendsAProjectThatTheOtherUserReadsDownloadsAndRemovesFromTheServer()
        {
            Message objSent = Send("bob", NewProjectFile(), DocumentType.PELRIMEX);

            WarehouseClient objClient = _objFixture.NewClient();
            Assert.True(objClient.IsWarehouseUser(CONST_S_KEY, Login("bob").RequestLogin().Key));
            Recorder objRecorder = new Recorder(objClient);
            // With false the check also removes the message from the server, which is awaited
            // below. With true the message stays active on the server.
            objClient.CheckNewMessages(CONST_S_KEY, Login("bob"), false);
            Assert.Equal("DownloadMissingDocumentsFilesFinished", objRecorder.WaitFor(CONST_ARR_CHECK_ENDS));
            // The removal is reported after the download end event, so it is waited for on its
            // own.
            Assert.Equal("RemoveMessageFinished", objRecorder.WaitFor("RemoveMessageFinished", "RemoveMessageFailed"));

            Message objNew = Assert.Single(objRecorder.NewMessages);
            Assert.Equal(objSent.MessageID, objNew.MessageID);
            Assert.Equal("ana@example.com", objNew.Sender.Email);
            Document objDocument = Assert.Single(objNew.Attachments);
            Message objInbox = objClient.GetInboxMessages().Single(objMessage => objMessage.MessageID == objSent.MessageID);
            Assert.Equal(Message.G_S_LOCAL_STATUS_PROJECT_FILE_AVAILABLE, objInbox.Status);
            Assert.True(objClient.HasInboxProjectFile(objDocument));
            Assert.Equal("Plan", objClient.GetInboxPELRIMEXProject(objDocument).Name);

            Message objOnServer = _objFixture.Host.Store.GetMessage(objSent.MessageID);
            Assert.False(objOnServer.Active);
            Assert.Equal(Document.G_S_STATUS_DOWNLOADED, objOnServer.Attachments[0].Status);
            // After a download with removal, the server no longer holds the file.
            Assert.False(File.Exists(_objFixture.Host.Store.FilePath(objDocument)));
        }

        [Theory]
        [InlineData(true, false)]
        [InlineData(false, true)]
        [InlineData(false, false)]
        public void AnUploadTooLongForTheServiceGoesByFtpThenByHttp(bool bFtp, bool bHttp)
        {
            string sFile = NewLargeFile();
            // A null address points that route at a closed port, so each row leaves only the
            // routes it names. With both null only the service is left, and it refuses a file over
            // 64 KB, hence UploadFailed.
            WarehouseClient objClient = _objFixture.NewClient(_objFixture.Prefix, bFtp ? _objFixture.FtpAddress : null, bHttp ? _objFixture.FilesPrefix : null);
            Recorder objRecorder = new Recorder(objClient);
            objClient.SendToWarehouse(CONST_S_KEY, Login("ana"), "carol@example.com", "Drawing", "", sFile, DocumentType.PDF);

            if (!bFtp && !bHttp)
            {
                Assert.Equal("UploadFailed", objRecorder.WaitFor(CONST_ARR_SEND_ENDS));
                return;
            }
            Assert.Equal("MessageSendFinished", objRecorder.WaitFor(CONST_ARR_SEND_ENDS));
            // Progress events come on their own threads and may still arrive after the end event,
            // so they are awaited rather than looked up.
            objRecorder.WaitFor("UploadProgressChanged");
            Document objDocument = objRecorder.SentMessage.Attachments.Single();
            Assert.Equal(File.ReadAllBytes(sFile), File.ReadAllBytes(_objFixture.Host.Store.FilePath(objDocument)));
            Assert.Equal((int)new FileInfo(sFile).Length, _objFixture.Host.Store.GetMessage(objDocument.MessageID).Attachments[0].FileSize);
        }

        [Theory]
        [InlineData(true, false)]
        [InlineData(false, true)]
        [InlineData(false, false)]
        public void ADownloadGoesByFtpThenByHttpThenByTheService(bool bFtp, bool bHttp)
        {
            string sFile = NewProjectFile();
            // Sends through a client with every route open, so only the download below depends on
            // the row.
            Document objDocument = Send("dave", sFile, DocumentType.PELRIMEX).Attachments.Single();

            WarehouseClient objClient = _objFixture.NewClient(_objFixture.Prefix, bFtp ? _objFixture.FtpAddress : null, bHttp ? _objFixture.FilesPrefix : null);
            Recorder objRecorder = new Recorder(objClient);
            objClient.CheckNewMessages(CONST_S_KEY, Login("dave"), true);
            Assert.Equal("DownloadMissingDocumentsFilesFinished", objRecorder.WaitFor(CONST_ARR_CHECK_ENDS));

            Assert.Contains("DownloadDocumentFinished:" + objDocument.DocumentID, objRecorder.Events);
            // Only the FTP and HTTP downloads report progress; each event comes on its own thread.
            if (bFtp || bHttp)
                objRecorder.WaitFor("DownloadDocumentProgressChanged");
            else
                Assert.DoesNotContain(objRecorder.Events, sEvent => sEvent.StartsWith("DownloadDocumentProgressChanged"));
            // The inbox keeps the file under a .pelrimex name whatever the document type.
            Assert.Equal(File.ReadAllBytes(sFile), File.ReadAllBytes(WarehouseFixture.InboxFile(objDocument.Filename)));
            Assert.True(_objFixture.Host.Store.GetMessage(objDocument.MessageID).Active);
        }

        [Fact]
        public void TheLocalInboxIsLoadedBackWithItsDocuments()
        {
            Document objDocument = Send("erin", NewProjectFile(), DocumentType.PELRIMEX).Attachments.Single();
            WarehouseClient objClient = _objFixture.NewClient();
            Recorder objRecorder = new Recorder(objClient);
            objClient.CheckNewMessages(CONST_S_KEY, Login("erin"), true);
            Assert.Equal("DownloadMissingDocumentsFilesFinished", objRecorder.WaitFor(CONST_ARR_CHECK_ENDS));

            // The inbox loads its files once a process: a new application domain loads them again.
            AppDomain objDomain = AppDomain.CreateDomain("inbox", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                // InboxReader derives from MarshalByRefObject, so this gives a proxy and Read runs
                // inside the new domain. Only the string result crosses back.
                InboxReader objReader = (InboxReader)objDomain.CreateInstanceAndUnwrap(typeof(InboxReader).Assembly.FullName, typeof(InboxReader).FullName);
                Assert.Equal(Message.G_S_LOCAL_STATUS_PROJECT_FILE_AVAILABLE + " Plan erin@example.com " + objDocument.DocumentID + " " + objDocument.Filename, objReader.Read(_objFixture.Folder, objDocument.MessageID));
            }
            finally
            {
                AppDomain.Unload(objDomain);
            }
        }

        [Fact]
        public void AWrongPasswordOrASessionNoLoginGaveIsRefused()
        {
            WarehouseClient objClient = _objFixture.NewClient();
            Recorder objRecorder = new Recorder(objClient);
            // A wrong password gives SignIn a null session, which the client reports as
            // InvalidRequester.
            objClient.CheckNewMessages(CONST_S_KEY, new SignIn(_objFixture, "bob@example.com", "wrong"), false);
            Assert.Equal("InvalidRequester", objRecorder.WaitFor(CONST_ARR_CHECK_ENDS));

            // A key the sign-in never issued is not a warehouse user. A check made with it fails
            // at GetNewMessages instead of being refused as a requester.
            Assert.False(objClient.IsWarehouseUser(CONST_S_KEY, "forged"));
            objRecorder = new Recorder(objClient);
            objClient.CheckNewMessages(CONST_S_KEY, new ForgedSession(), false);
            Assert.Equal("GetNewMessagesFailed", objRecorder.WaitFor(CONST_ARR_CHECK_ENDS));
        }

        [Fact]
        public void AnUnknownRecipientStopsTheSendBeforeAnyDocument()
        {
            WarehouseClient objClient = _objFixture.NewClient();
            Recorder objRecorder = new Recorder(objClient);
            objClient.SendToWarehouse(CONST_S_KEY, Login("ana"), "nobody@example.com", "Plan", "", NewProjectFile(), DocumentType.PELRIMEX);
            Assert.Equal("InvalidDestination", objRecorder.WaitFor(CONST_ARR_SEND_ENDS));
            // The recipient is checked before any document is initialized.
            Assert.DoesNotContain("DocumentInitializationStarted", objRecorder.Events);
        }

        [Fact]
        public void AnUnreachableWarehouseThrowsOutOfTheCheck()
        {
            // With the warehouse at the closed port, the check throws on the calling thread
            // instead of raising an event, even though FTP and HTTP are reachable.
            WarehouseClient objClient = _objFixture.NewClient(null, _objFixture.FtpAddress, _objFixture.FilesPrefix);
            Assert.ThrowsAny<CommunicationException>(() => objClient.CheckNewMessages(CONST_S_KEY, Login("bob"), false));
        }

        private class ForgedSession : ILoginRequester
        {
            public LoginSession RequestLogin()
            {
                return new LoginSession("forged", new WarehouseUser(2, "bob@example.com", "Bob"));
            }
        }
    }

    /// <summary>
    /// Reads the local inbox in its own application domain, as a new start of the program does.
    /// </summary>
    public class InboxReader : MarshalByRefObject
    {
        public string Read(string sFolder, string sMessageID)
        {
            WarehouseClient objClient = new WarehouseClient(new BRAVAFENTextFileLogger(Path.Combine(sFolder, "warehouse.log")));
            Message objMessage = objClient.GetInboxMessages().Single(objInbox => objInbox.MessageID == sMessageID);
            Document objDocument = objMessage.Attachments.Single();
            // Joins the fields in the fixed order the test compares against.
            return objMessage.Status + " " + objMessage.Title + " " + objMessage.Destination.Email + " " + objDocument.DocumentID + " " + objDocument.Filename;
        }
    }
}
