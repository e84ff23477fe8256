using System;
using System.Net;
using System.Net.Sockets;
using PririNor.Database;
using WebServiceDataStore;
using Xunit;

namespace PririNor.Database.Tests
{
    public class WebServiceDatabaseTests : IDisposable
    {
        /// <summary>
        /// The server and the client must hold the same key. AnotherKeyIsRefused passes a different
        /// one.
        /// </summary>
        private const string CONST_S_KEY = "c2VjcmV0LWtleQ==";
        private readonly DataStoreServer _objServer;
        private readonly string _sUrl;

        public WebServiceDatabaseTests()
        {
            // Port 0 lets the system pick a free port. It is released here so the server can bind
            // to it.
            TcpListener objPort = new TcpListener(IPAddress.Loopback, 0);
            objPort.Start();
            int iPort = ((IPEndPoint)objPort.LocalEndpoint).Port;
            objPort.Stop();
            // The trailing slash matters, because the client URL appends "store" straight after
            // it.
            _sUrl = "http://127.0.0.1:" + iPort + "/";
            _objServer = new DataStoreServer(_sUrl, CONST_S_KEY);
            _objServer.Start();
        }

        /// <summary>
        /// xUnit calls Dispose after each test, so every test gets its own server.
        /// </summary>
        public void Dispose()
        {
            _objServer.Stop();
        }

        private GSIDatabaseCommand OpenClient(string sKey, object objID)
        {
            GSIDatabaseCommand objCommand = GSDatabaseFactory.GetInstance("webservice", "ServiceURL=" + _sUrl + "store;EncryptedKey=" + sKey).GetCommand();
            objCommand.Start("GS_CLIENT");
            objCommand.AddParameter("@iID", objID);
            objCommand.Open();
            return objCommand;
        }

        [Fact]
        public void SavesAndReturnsRowsThroughTheDataStore()
        {
            GSIDatabaseCommand objCommand = OpenClient(CONST_S_KEY, 0);
            Assert.False(objCommand.Read());
            objCommand.Insert();
            objCommand.FieldByName("DS_NAME").AsString = "Ana";
            objCommand.FieldByName("NR_AGE").AsInteger = 31;
            Assert.True(objCommand.Post());
            // Through the data store the identity comes back as a string, whereas the MySQL
            // command returns a number.
            string sID = (string)objCommand.GetIdentity();

            objCommand = OpenClient(CONST_S_KEY, sID);
            Assert.True(objCommand.Read());
            Assert.Equal("Ana", objCommand.FieldByName("DS_NAME").AsString);
            Assert.True(objCommand.Edit());
            objCommand.FieldByName("DS_NAME").AsString = "Ana Maria";
            objCommand.Post();

            GSIDatabaseCommand objList = GSDatabaseFactory.GetInstance(GSDatabaseType.WebService, "ServiceURL=" + _sUrl + "store;EncryptedKey=" + CONST_S_KEY).GetCommand();
            objList.StartCommand("GS_CLIENT");
            // The list command filters on the column name, so it returns the one row of age 31.
            objList.AddParameter("@NR_AGE", 31);
            objList.Open();
            Assert.True(objList.Read());
            Assert.Equal(sID, objList.FieldByName("ID").AsString);
            Assert.Equal("Ana Maria", objList.FieldByName("DS_NAME").AsString);
            Assert.False(objList.Read());
        }

        [Fact]
        public void AnotherKeyIsRefused()
        {
            Exception objError = Assert.ThrowsAny<Exception>(() => OpenClient("wrong", 1));
            // The message names the URL the client built from ServiceURL and the table name.
            Assert.StartsWith("Error at the following URL: " + _sUrl + "store//GS_CLIENT.asmx", objError.Message);
        }
    }
}
