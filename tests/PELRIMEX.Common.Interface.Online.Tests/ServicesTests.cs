/*
 * Runs the online client code against the local server that Online starts, and checks what comes
 * back against fixed values from that server's store. Tests sign in through Online.SignIn where a
 * call needs ServiceMain.SessionKey. They then drive log-in, search, usage and favourites, related
 * items, item details, library history, render requests, mail and an unreachable server through
 * the client's public entry points. The server address is set back in a finally block, so later
 * tests still reach the server.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Windows.Forms;
using MelnoNia.Client;
using PELRIMEX.Common.Interface.DataSources;
using PELRIMEX.Common.Interface.DataSources.Online;
using PELRIMEX.Common.Interface.MetroContentService;
using PELRIMEX.Common.Interface.Models.Metro;
using PELRIMEX.Common.Interface.PELRIMEXRenderService;
using PELRIMEX.Common.Interface.PELRIMEXTypicalRenderService;
using PELRIMEX.Common.Interface.Services;
using PELRIMEX.Core.Entities.Search;
using Xunit;

namespace PELRIMEX.Common.Interface.Online.Tests
{
    public class ServicesTests
    {
        public ServicesTests()
        {
            // xUnit builds a new instance for each test, so this runs before every test in the
            // class.
            Online.Start();
        }

        [Fact]
        public void LoginOpensASessionAndAWrongPasswordIsRefused()
        {
            // Any session left by an earlier test is closed first, so the later check that the
            // refused log-in opened no session means something.
            NETClientController.Current.Logout();
            List<string> lstMessages = new List<string>();

            // A wrong password gives Cancel and adds exactly one message to the list passed in.
            DialogResult enumRefused = Online.LogIn(Online.CONST_S_EMAIL, "wrong", lstMessages);
            bool bSignedInAfterRefusal = NETClientController.Current.SessionInfo != null;
            // The e-mail in upper case is still accepted, so the server matches it without regard
            // to case.
            DialogResult enumAccepted = Online.LogIn(Online.CONST_S_EMAIL.ToUpper(), Online.CONST_S_PASSWORD, new List<string>());

            Assert.Equal(DialogResult.Cancel, enumRefused);
            Assert.Equal(new[] { "The e-mail or password is incorrect." }, lstMessages);
            Assert.False(bSignedInAfterRefusal);
            Assert.Equal(DialogResult.OK, enumAccepted);
            Assert.Equal("Ana", NETClientController.Current.SessionInfo.User.Name);
            Assert.Equal(7, NETClientController.Current.SessionInfo.User.ID);
            // The key of the controller's session is also the one ServiceMain sends with later
            // calls.
            Assert.Equal(NETClientController.Current.SessionInfo.Key, ServiceMain.SessionKey);
        }

        [Fact]
        public void OnlineSearchFillsThePaletteAndTheLibrarySearch()
        {
            Online.SignIn();
            IDataLoadStrategy objStrategy = new OnlineDataLoadStrategy(new SearchGraphicTypeFilter(SearchGraphicFilter.Any), SearchGraphicFilter.Any);

            // Online.Load runs a loader and returns the numbers of the items it gives.
            string[] arrChairs = Online.Load(objStrategy.GetSearchLoader("chair"));
            // This loader is built directly with the RFA filter, not through the strategy.
            string[] arrRfa = Online.Load(new OnlineSearchDataLoader("acme", SearchGraphicFilter.RFA));
            // Library search groups its results by library: here one library, L2, with one product
            // whose RFA file is tb1.rfa.
            var arrLibraries = ServiceWeb.SearchAllLibrariesWithUser("table", SearchGraphicFilter.Any);

            Assert.Equal(new[] { "CH-100", "CH-200" }, arrChairs);
            Assert.Equal(new[] { "CH-100", "TB-1" }, arrRfa);
            Assert.Equal("L2", arrLibraries.Single().Library.Number);
            Assert.Equal("tb1.rfa", arrLibraries.Single().Products.Single().RFAGraphic.Filename);
        }

        [Fact]
        public void UsedAndLikedItemsFillTheUsersLoaders()
        {
            Online.SignIn();
            IDataLoadStrategy objStrategy = new OnlineDataLoadStrategy(new SearchGraphicTypeFilter(SearchGraphicFilter.Any), SearchGraphicFilter.Any);
            Dictionary<string, IMetroItem> mapItems = new Dictionary<string, IMetroItem>();
            // Builds one metro item per number from the server's item info; TB-1 lives in library
            // L2, the others in L1, all under author A1.
            foreach (string sNumber in new[] { "CH-100", "CH-200", "TB-1" })
                mapItems[sNumber] = OnlineDataServices.CreateItems(new[] { OnlineDataServices.GetItemInfo("A1", sNumber == "TB-1" ? "L2" : "L1", sNumber) })[0];

            // The online calls of OnlineDataLogStrategy (its local part reaches ServiceCache, which
            // Mono cannot load).
            using (ContentServiceClient objClient = OnlineDataServices.GetServiceInstance())
            {
                // CH-200 is logged twice and TB-1 once, before it; both the recent and the
                // top-for-you lists still put CH-200 first.
                foreach (string sNumber in new[] { "TB-1", "CH-200", "CH-200" })
                    objClient.LogUsedContent(ServiceMain.WebServiceKey, ServiceMain.SessionKey, mapItems[sNumber].ID);
                // Only CH-100 is liked, so it alone is the favourite and the suggestion, and its
                // item info then reports ProductLike.
                objClient.LikeContent(ServiceMain.WebServiceKey, ServiceMain.SessionKey, mapItems["CH-100"].ID, true);
            }

            Assert.Equal(new[] { "CH-200", "TB-1" }, Online.Load(objStrategy.GetRecentLoader()));
            Assert.Equal(new[] { "CH-200", "TB-1" }, Online.Load(objStrategy.GetTopForYouLoader()));
            Assert.Equal(new[] { "CH-100" }, Online.Load(objStrategy.GetFavoritesLoader()));
            Assert.Equal(new[] { "CH-100" }, Online.Load(new OnlineSuggestedDataLoader(SearchGraphicFilter.Any)));
            Assert.Equal(new[] { "CH-200" }, Online.Load(objStrategy.GetRelatedLoader(mapItems["CH-100"])));
            Assert.True(OnlineDataServices.GetItemInfo("A1", "L1", "CH-100").ProductLike);
        }

        [Fact]
        public void RelatedItemsOfAnItemWithoutIDAreAlsoPagedByItsNumbers()
        {
            Online.SignIn();
            MainItem objWebItem = OnlineDataServices.GetItemInfo("A1", "L1", "CH-100");
            // With the ID cleared, the related loader has only the item's numbers to go by.
            objWebItem.ID = 0;
            IListDataLoader objLoader = new OnlineRelatedDataLoader(OnlineDataServices.CreateItems(new[] { objWebItem })[0], SearchGraphicFilter.Any);
            ICollection<IMetroItem> lstPage = null;
            using (System.Threading.ManualResetEvent objDone = new System.Threading.ManualResetEvent(false))
            {
                // Asks for the first page of up to 20 items; the failure callback also sets the
                // event, so an error ends the wait at once and shows up as a null page.
                objLoader.LoadNextItemsAsync(1, 20, (objSender, lstLoaded) => { lstPage = lstLoaded; objDone.Set(); }, excError => objDone.Set());
                Assert.True(objDone.WaitOne(30000));
            }

            Assert.Equal(new[] { "CH-200" }, Online.Load(objLoader));
            Assert.Equal(new[] { "CH-200" }, lstPage.Select(objItem => objItem.Number));
        }

        [Fact]
        public void MetroItemDetailsAndThumbnailsComeFromTheServer()
        {
            Online.SignIn();
            MainItem objWebItem = OnlineDataServices.GetItemInfo("A1", "L1", "CH-100");
            IMetroItem objItem = OnlineDataServices.CreateItems(new[] { objWebItem })[0];
            using (System.Threading.ManualResetEvent objLoaded = new System.Threading.ManualResetEvent(false))
            {
                // Attached before Classification is first read: it is null until the value arrives
                // and PropertyChanged is raised, so the event cannot be missed.
                objItem.PropertyChanged += (objSender, objArgs) => { if (objArgs.PropertyName == "Classification") objLoaded.Set(); };
                Assert.Null(objItem.Classification);
                Assert.True(objLoaded.WaitOne(30000));
            }

            Assert.Equal("Office chair", objWebItem.Description);
            // GraphicType holds the graphic kinds as an int of combined flags; CH-100 has 2D and
            // 3D DWG and RFA.
            Assert.Equal((int)(SearchGraphicFilter.DWG2D | SearchGraphicFilter.DWG3D | SearchGraphicFilter.RFA), objWebItem.GraphicType);
            Assert.Equal("Seating", objItem.Classification);
            Assert.Equal(new byte[] { 66, 77, 1 }, ServiceWeb.GetDataFromURI(new Uri(ServiceWeb.GetMetroItemThumbnailUrl("CH-100", "A1", "L1"))));
            Assert.Equal(new byte[] { 71, 73, 70 }, ServiceWeb.GetDataFromURI(new Uri(objItem.AuthorThumbnailUrl)));
            // A product with no thumbnail on the server yields null, not an exception; an unknown
            // number likewise yields null item info.
            Assert.Null(ServiceWeb.GetDataFromURI(new Uri(ServiceWeb.GetMetroItemThumbnailUrl("CH-200", "A1", "L1"))));
            Assert.Null(OnlineDataServices.GetItemInfo("A1", "L1", "NOPE"));
        }

        [Fact]
        public void LibraryChangeLogAndProductHistoryComeFromTheStore()
        {
            // Version "2" of L1 has a change log and the unknown library L9 has none; L1's current
            // version is also "2".
            Assert.NotNull(ServiceWeb.GetLibraryChangeLog("A1", "L1", "2"));
            Assert.Null(ServiceWeb.GetLibraryChangeLog("A1", "L9", "1"));
            Assert.Equal(2, PELRIMEXUtilities.GetProductHistory("1.0").Length);
            Assert.Equal("2", ServiceWeb.GetLibraryByNumber("A1", "L1").Version);
        }

        [Fact]
        public void RenderRequestReportsItsStatusAndResults()
        {
            Online.SignIn();
            RequestResult objRequest;
            // Opens the render service's WCF client on the basic binding at the render services
            // path; the using block closes it once the request is started.
            using (CloudRenderServicesClient objClient = new CloudRenderServicesClient(ServiceWeb.GetBasicBinding(), new EndpointAddress(ServiceWeb.CombineToBaseRenderWebServicesPath("CloudRenderServices.svc"))))
            {
                objRequest = objClient.StartRenderRequest(ServiceMain.WebServiceKey, ServiceMain.SessionKey, "A1", "L1", "CH-100", string.Empty, 64, 64);
            }
            // Read before any output file exists, so the request is still in the queue.
            RenderStatus enumQueued = ServiceWeb.GetRenderRequestStatus(objRequest.Number).Status;
            byte[] arrSecond = Online.Png(2, System.Drawing.Color.Blue);
            // The renderer's output.
            Online.Write(Path.Combine(Online.Host.Store.Folder, "renders", objRequest.Number, "0.png"), Online.Png(2, System.Drawing.Color.Green));
            // Results go under renders/<request number>/ in the store folder, one numbered PNG
            // each; after two files the status is Ready, the count is 2, and index 1 gives 1.png.
            Online.Write(Path.Combine(Online.Host.Store.Folder, "renders", objRequest.Number, "1.png"), arrSecond);

            Assert.Equal(RenderStatus.InQueue, enumQueued);
            Assert.Equal(RenderStatus.Ready, ServiceWeb.GetRenderRequestStatus(objRequest.Number).Status);
            Assert.Equal(2, ServiceWeb.GetRenderResultCount(objRequest.Number));
            Assert.Equal(arrSecond, ServiceWeb.GetDataFromURI(new Uri(ServiceWeb.GetRenderResultUrl(objRequest.Number, 1))));
            Assert.Equal(TypicalRenderStatus.FailedRequesting, ServiceWeb.GetTypicalRenderRequestStatus("unknown").Status);
        }

        [Fact]
        public void MailServiceSendsTheMail()
        {
            // Recipients are separated by "; " here and appear joined by ", " in the To header of
            // the written mail.
            bool bSent = ServiceWeb.SendMail("ana@example.com; rui@example.com", "Library list", "<p>Chairs</p>", true);

            // Single() needs this to be the only .eml file in the mail folder, so no other test
            // may send mail to this store.
            string sMail = File.ReadAllText(Directory.GetFiles(Online.Host.Store.MailFolder, "*.eml").Single());
            Assert.True(bSent);
            Assert.Contains("To: ana@example.com, rui@example.com", sMail);
            Assert.Contains("Subject: Library list", sMail);
        }

        [Fact]
        public void UnreachableServerEndsAsTheCallerSays()
        {
            Online.SignIn();
            // Port 1 on loopback has no listener, so the calls below fail to connect.
            Online.SetServers("http://127.0.0.1:1/");
            try
            {
                // Each entry point handles the failure its own way: GetAuthors lets the
                // CommunicationException out, and the others return null or false.
                Assert.ThrowsAny<CommunicationException>(() => ServiceWeb.GetAuthors());
                Assert.Null(ServiceWeb.GetLibraryByNumber("A1", "L1"));
                Assert.False(ServiceWeb.LogDownloadLibrary("A1", "L1"));
                Assert.Null(ServiceWeb.GetRenderRequestStatus("1"));
                Assert.Null(PELRIMEXUtilities.GetProductHistory("0.1"));
            }
            finally
            {
                // Restores the test server's address.
                Online.SetServers(Online.Prefix);
            }
        }
    }
}
