// Replacement for the content library's online servers: the operations the add-in calls, answered
// from the store folder. The sign-in is a plain stand-in (it opens a session for an account the
// store holds); the renderers are plain stand-ins (they accept a request and report its status from
// the images in the request's folder); the mail service writes the mail to the store's mail folder.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Mail;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.Web;
using System.Xml.Linq;
using MelnoNia.Client.NetWS;
using PELRIMEX.Common.Interface.MetroContentService;
using PELRIMEX.Common.Interface.PELRIMEXDownloadLibraryService;
using PELRIMEX.Common.Interface.PELRIMEXProductsService;
using PELRIMEX.Common.Interface.PELRIMEXRenderService;
using PELRIMEX.Common.Interface.PELRIMEXSearchLibraryService;
using PELRIMEX.Common.Interface.PELRIMEXTypicalRenderService;
using LibraryService = PELRIMEX.Common.Interface.PELRIMEXLibraryService;

namespace ContentServices
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class ContentService : ISignIn, ILibraries, IAuthors, ISearchLibraries, IDownloads, ILanguages, IMetroContent, IRenders, ITypicalRenders, IMail, IProducts, IHandlers
    {
        #region Fields

        private readonly object _objLocker = new object();
        private readonly ContentStore _objStore;
        private readonly Dictionary<string, StoreUser> _mapSessions = new Dictionary<string, StoreUser>();
        // Per user: the items used or opened, latest last; the items liked; the use counts.
        private readonly Dictionary<int, List<int>> _mapRecent = new Dictionary<int, List<int>>();
        private readonly Dictionary<int, HashSet<int>> _mapLikes = new Dictionary<int, HashSet<int>>();
        private readonly Dictionary<int, Dictionary<int, int>> _mapUses = new Dictionary<int, Dictionary<int, int>>();
        private readonly List<string> _lstDownloads = new List<string>();

        #endregion

        #region Constructors

        public ContentService(ContentStore objStore)
        {
            _objStore = objStore;
        }

        #endregion

        #region Properties

        /// <summary>
        /// The downloads logged, as "user author/library[/part number/file]".
        /// </summary>
        public List<string> Downloads
        {
            get { lock (_objLocker) { return new List<string>(_lstDownloads); } }
        }

        #endregion

        #region Sign-in

        public NETSessionInfo Login(string sServiceKey, string sUser, string sPassword)
        {
            StoreUser objUser = _objStore.FindUser(sUser, sPassword);
            if (objUser == null)
                return null;

            string sKey = Guid.NewGuid().ToString("N");
            lock (_objLocker)
            {
                _mapSessions[sKey] = objUser;
            }
            return new NETSessionInfo { Key = sKey, User = new NETUserInfo { ID = objUser.ID, Email = objUser.Email, Name = objUser.Name } };
        }

        /// <summary>
        /// The user of an open session; an unknown session is refused with a fault.
        /// </summary>
        private StoreUser GetUser(string sSessionKey)
        {
            lock (_objLocker)
            {
                StoreUser objUser;
                if (sSessionKey == null || !_mapSessions.TryGetValue(sSessionKey, out objUser))
                    throw new FaultException("The session is not open.");
                return objUser;
            }
        }

        #endregion

        #region Libraries and authors

        public LibraryService.ContentCommunityAuthor[] GetAuthors()
        {
            return _objStore.LoadAuthors().Select(ToAuthor).ToArray();
        }

        public LibraryService.ContentCommunityAuthor[] GetAuthorsByService(string sServiceKey)
        {
            return GetAuthors();
        }

        public LibraryService.ContentCommunityLibrary[] GetLibraries(string sAuthorNumber)
        {
            return _objStore.LoadAuthors().Where(objAuthor => objAuthor.Number == sAuthorNumber)
                .SelectMany(objAuthor => objAuthor.Libraries).Select(ToLibrary).ToArray();
        }

        public LibraryService.ContentCommunityLibrary GetLibraryByNumber(string sAuthorNumber, string sLibraryNumber)
        {
            StoreLibrary objLibrary = _objStore.FindLibrary(sAuthorNumber, sLibraryNumber);
            return objLibrary == null ? null : ToLibrary(objLibrary);
        }

        /// <summary>
        /// The change log of a library the store holds; null for an unknown library.
        /// </summary>
        public StoreChangeLog GetLibraryChangeLog(string sAuthorNumber, string sLibraryNumber, string sLibraryVersion)
        {
            StoreLibrary objLibrary = _objStore.FindLibrary(sAuthorNumber, sLibraryNumber);
            return objLibrary == null ? null : new StoreChangeLog { LibraryNumber = objLibrary.Number, Version = objLibrary.Version };
        }

        public string GetModuleFileVersion(string sAuthorNumber, string sMajorMinorBase, int iPlatformID)
        {
            string sFile = _objStore.GetModuleFile(sAuthorNumber, sMajorMinorBase, iPlatformID);
            return sFile == null ? null : ContentStore.GetFileVersion(sFile);
        }

        public string GetModuleFileName(string sAuthorNumber, string sMajorMinorBase, int iPlatformID)
        {
            string sFile = _objStore.GetModuleFile(sAuthorNumber, sMajorMinorBase, iPlatformID);
            return sFile == null ? null : Path.GetFileName(sFile);
        }

        private static LibraryService.ContentCommunityAuthor ToAuthor(StoreAuthor objAuthor)
        {
            return new LibraryService.ContentCommunityAuthor { Number = objAuthor.Number, Name = objAuthor.Name, LibraryCount = objAuthor.Libraries.Count };
        }

        private static LibraryService.ContentCommunityLibrary ToLibrary(StoreLibrary objLibrary)
        {
            return new LibraryService.ContentCommunityLibrary
            {
                Number = objLibrary.Number,
                Name = objLibrary.Name,
                Description = objLibrary.Description,
                Version = objLibrary.Version,
                MetadataLength = objLibrary.MetadataLength
            };
        }

        #endregion

        #region Search

        public SearchResult[] SearchAllLibrariesWithUser(string sServiceKey, string sSessionKey, string sTerm, int iFilterValue)
        {
            GetUser(sSessionKey);
            return Search(_objStore.LoadProducts(), sTerm, iFilterValue)
                .GroupBy(objProduct => objProduct.Library)
                .Select(objGroup => new SearchResult
                {
                    Author = new ContentCommunityAuthor { Number = objGroup.Key.Author.Number, Name = objGroup.Key.Author.Name, LibraryCount = objGroup.Key.Author.Libraries.Count },
                    Library = new ContentCommunityLibrary { Number = objGroup.Key.Number, Name = objGroup.Key.Name, Description = objGroup.Key.Description, Version = objGroup.Key.Version, MetadataLength = objGroup.Key.MetadataLength },
                    Products = objGroup.Select(objProduct => new ContentCommunityResult
                    {
                        PartNumber = objProduct.PartNumber,
                        Description = objProduct.Description,
                        Relevancy = Relevancy(objProduct, sTerm),
                        DWG2DGraphic = ToGraphic(objProduct.GetGraphic(StoreGraphic.DWG2D)),
                        DWG3DGraphic = ToGraphic(objProduct.GetGraphic(StoreGraphic.DWG3D)),
                        RFAGraphic = ToGraphic(objProduct.GetGraphic(StoreGraphic.RFA)),
                        RVTGraphic = ToGraphic(objProduct.GetGraphic(StoreGraphic.RVT))
                    }).ToArray()
                }).ToArray();
        }

        /// <summary>
        /// The products whose part number, description, classification, tags, library or author
        /// hold every word of the term, and that have a graphic of the kinds asked (0: any).
        /// </summary>
        private static IEnumerable<StoreProduct> Search(IEnumerable<StoreProduct> lstProducts, string sTerm, int iGraphicType)
        {
            string[] arrWords = (sTerm ?? string.Empty).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            return Filter(lstProducts, iGraphicType).Where(objProduct =>
            {
                string sText = string.Join(" ", objProduct.PartNumber, objProduct.Description, objProduct.Classification, objProduct.Tags, objProduct.Library.Name, objProduct.Library.Author.Name);
                return arrWords.All(sWord => sText.IndexOf(sWord, StringComparison.OrdinalIgnoreCase) >= 0);
            });
        }

        private static IEnumerable<StoreProduct> Filter(IEnumerable<StoreProduct> lstProducts, int iGraphicType)
        {
            return lstProducts.Where(objProduct => iGraphicType == 0 || (objProduct.GraphicType & iGraphicType) != 0);
        }

        /// <summary>
        /// 1 when the term is the part number, else the share of the description the term covers.
        /// </summary>
        private static double Relevancy(StoreProduct objProduct, string sTerm)
        {
            if (string.Equals(objProduct.PartNumber, sTerm, StringComparison.OrdinalIgnoreCase))
                return 1;
            return objProduct.Description.Length == 0 ? 0 : Math.Min(1, (double)sTerm.Length / objProduct.Description.Length);
        }

        private static ContentCommunityGraphic ToGraphic(StoreGraphic objGraphic)
        {
            return objGraphic == null ? null : new ContentCommunityGraphic { Filename = objGraphic.Filename, FileSize = objGraphic.FileSize };
        }

        #endregion

        #region Downloads

        public DownloadRequestResult LogDownloadLibrary(string sServiceKey, string sSessionKey, string sAuthorNumber, string sLibraryNumber)
        {
            return LogDownload(sSessionKey, sAuthorNumber, sLibraryNumber, null, null);
        }

        public DownloadRequestResult LogDownloadLibraryPrices(string sServiceKey, string sSessionKey, string sAuthorNumber, string sLibraryNumber)
        {
            return LogDownload(sSessionKey, sAuthorNumber, sLibraryNumber, "Prices", null);
        }

        public DownloadRequestResult LogDownloadLibraryProduct(string sServiceKey, string sSessionKey, string sAuthorNumber, string sLibraryNumber, string sPartNumber, string sGraphicFilename)
        {
            return LogDownload(sSessionKey, sAuthorNumber, sLibraryNumber, sPartNumber, sGraphicFilename);
        }

        /// <summary>
        /// A download is granted to a signed-in user, for a library the store holds (and a product
        /// graphic it lists), and logged.
        /// </summary>
        private DownloadRequestResult LogDownload(string sSessionKey, string sAuthorNumber, string sLibraryNumber, string sPartNumber, string sGraphicFilename)
        {
            StoreUser objUser;
            lock (_objLocker)
            {
                _mapSessions.TryGetValue(sSessionKey ?? string.Empty, out objUser);
            }
            StoreLibrary objLibrary = _objStore.FindLibrary(sAuthorNumber, sLibraryNumber);
            bool bSuccess = objUser != null && objLibrary != null && (sGraphicFilename == null ||
                objLibrary.Products.Any(objProduct => objProduct.PartNumber == sPartNumber && objProduct.Graphics.Any(objGraphic => objGraphic.Filename == sGraphicFilename)));
            if (bSuccess)
            {
                lock (_objLocker)
                {
                    _lstDownloads.Add(string.Join("/", new[] { objUser.Email + " " + sAuthorNumber, sLibraryNumber, sPartNumber, sGraphicFilename }.Where(s => s != null)));
                }
            }
            return new DownloadRequestResult { Success = bSuccess };
        }

        #endregion

        #region Language

        public string GetFeatureHTMLMessage(string sServiceKey, string sSessionKey, string sCultureName, string sFeature)
        {
            string sFile = _objStore.GetFile(Path.Combine("features", sFeature + "." + sCultureName + ".html")) ?? _objStore.GetFile(Path.Combine("features", sFeature + ".html"));
            return sFile == null ? null : File.ReadAllText(sFile);
        }

        #endregion

        #region Metro content

        public MainResult ListSuggestions(string sServiceKey, string sSessionKey, int iCount, int iGraphicType)
        {
            return ListNextSuggestions(sServiceKey, sSessionKey, 1, iCount, iGraphicType);
        }

        /// <summary>
        /// The items the user has not used yet, the most used by everybody first.
        /// </summary>
        public MainResult ListNextSuggestions(string sServiceKey, string sSessionKey, int iPage, int iCount, int iGraphicType)
        {
            StoreUser objUser = GetUser(sSessionKey);
            lock (_objLocker)
            {
                HashSet<int> setUsed = new HashSet<int>(Uses(objUser).Keys);
                List<StoreProduct> lstItems = Filter(_objStore.LoadProducts(), iGraphicType).Where(objProduct => !setUsed.Contains(objProduct.ID))
                    .OrderByDescending(objProduct => _mapUses.Values.Sum(mapUses => mapUses.ContainsKey(objProduct.ID) ? mapUses[objProduct.ID] : 0)).ThenBy(objProduct => objProduct.ID).ToList();
                return Page(objUser, lstItems, iPage, iCount);
            }
        }

        /// <summary>
        /// The items the user used or opened, the latest first, from an offset.
        /// </summary>
        public MainResult ListNextRecent(string sServiceKey, string sSessionKey, int iOffset, int iCount, int iGraphicType)
        {
            StoreUser objUser = GetUser(sSessionKey);
            lock (_objLocker)
            {
                List<int> lstRecent;
                _mapRecent.TryGetValue(objUser.ID, out lstRecent);
                Dictionary<int, StoreProduct> mapProducts = Filter(_objStore.LoadProducts(), iGraphicType).ToDictionary(objProduct => objProduct.ID);
                List<StoreProduct> lstItems = (lstRecent ?? new List<int>()).AsEnumerable().Reverse().Distinct()
                    .Where(mapProducts.ContainsKey).Select(iID => mapProducts[iID]).ToList();
                return ToResult(objUser, lstItems.Skip(Math.Max(0, iOffset)).Take(iCount));
            }
        }

        public MainResult ListRelated(string sServiceKey, string sSessionKey, int iProductID, int iCount, int iGraphicType)
        {
            return ListNextRelated(sServiceKey, sSessionKey, iProductID, 1, iCount, iGraphicType);
        }

        public MainResult ListRelatedByPN(string sServiceKey, string sSessionKey, string sAuthorNumber, string sLibraryNumber, string sPartNumber, int iCount, int iGraphicType)
        {
            StoreProduct objProduct = FindProduct(sAuthorNumber, sLibraryNumber, sPartNumber);
            return ListNextRelated(sServiceKey, sSessionKey, objProduct == null ? 0 : objProduct.ID, 1, iCount, iGraphicType);
        }

        public MainResult ListNextRelatedByPN(string sServiceKey, string sSessionKey, string sAuthorNumber, string sLibraryNumber, string sPartNumber, int iPage, int iCount, int iGraphicType)
        {
            StoreProduct objProduct = FindProduct(sAuthorNumber, sLibraryNumber, sPartNumber);
            return ListNextRelated(sServiceKey, sSessionKey, objProduct == null ? 0 : objProduct.ID, iPage, iCount, iGraphicType);
        }

        /// <summary>
        /// The other items of the item's library and classification.
        /// </summary>
        public MainResult ListNextRelated(string sServiceKey, string sSessionKey, int iProductID, int iPage, int iCount, int iGraphicType)
        {
            StoreUser objUser = GetUser(sSessionKey);
            List<StoreProduct> lstProducts = _objStore.LoadProducts().ToList();
            StoreProduct objSource = lstProducts.FirstOrDefault(objProduct => objProduct.ID == iProductID);
            List<StoreProduct> lstItems = objSource == null ? new List<StoreProduct>() : Filter(lstProducts, iGraphicType)
                .Where(objProduct => objProduct != objSource && objProduct.Library.Number == objSource.Library.Number && objProduct.Library.Author.Number == objSource.Library.Author.Number
                    && objProduct.Classification == objSource.Classification).ToList();
            lock (_objLocker)
            {
                return Page(objUser, lstItems, iPage, iCount);
            }
        }

        public MainResult ListTopForYou(string sServiceKey, string sSessionKey, int iCount, int iGraphicType)
        {
            return ListNextTopForYou(sServiceKey, sSessionKey, 1, iCount, iGraphicType);
        }

        /// <summary>
        /// The items the user used, the most used first.
        /// </summary>
        public MainResult ListNextTopForYou(string sServiceKey, string sSessionKey, int iPage, int iCount, int iGraphicType)
        {
            StoreUser objUser = GetUser(sSessionKey);
            lock (_objLocker)
            {
                Dictionary<int, int> mapUses = Uses(objUser);
                List<StoreProduct> lstItems = Filter(_objStore.LoadProducts(), iGraphicType).Where(objProduct => mapUses.ContainsKey(objProduct.ID))
                    .OrderByDescending(objProduct => mapUses[objProduct.ID]).ThenBy(objProduct => objProduct.ID).ToList();
                return Page(objUser, lstItems, iPage, iCount);
            }
        }

        public MainResult ListFavorites(string sServiceKey, string sSessionKey, int iCount, int iGraphicType)
        {
            return ListNextFavorites(sServiceKey, sSessionKey, 1, iCount, iGraphicType);
        }

        /// <summary>
        /// The items the user liked.
        /// </summary>
        public MainResult ListNextFavorites(string sServiceKey, string sSessionKey, int iPage, int iCount, int iGraphicType)
        {
            StoreUser objUser = GetUser(sSessionKey);
            lock (_objLocker)
            {
                HashSet<int> setLikes = Likes(objUser);
                return Page(objUser, Filter(_objStore.LoadProducts(), iGraphicType).Where(objProduct => setLikes.Contains(objProduct.ID)).ToList(), iPage, iCount);
            }
        }

        public MainResult SearchContent(string sServiceKey, string sSessionKey, string sSearchCriteria, int iCount, int iGraphicType)
        {
            return SearchNextContent(sServiceKey, sSessionKey, sSearchCriteria, 1, iCount, iGraphicType);
        }

        public MainResult SearchNextContent(string sServiceKey, string sSessionKey, string sSearchCriteria, int iPage, int iCount, int iGraphicType)
        {
            StoreUser objUser = GetUser(sSessionKey);
            List<StoreProduct> lstItems = Search(_objStore.LoadProducts(), sSearchCriteria, iGraphicType).ToList();
            lock (_objLocker)
            {
                return Page(objUser, lstItems, iPage, iCount);
            }
        }

        public ContentDetail GetDetail(string sServiceKey, string sSessionKey, int iContentID)
        {
            StoreProduct objProduct = _objStore.LoadProducts().FirstOrDefault(objItem => objItem.ID == iContentID);
            return objProduct == null ? null : new ContentDetail { Classification = objProduct.Classification, Tags = objProduct.Tags, RelatedImagesCount = objProduct.ImagesCount };
        }

        public MainItem GetItem(string sServiceKey, string sSessionKey, string sAuthorNumber, string sLibraryNumber, string sNumber)
        {
            StoreProduct objProduct = FindProduct(sAuthorNumber, sLibraryNumber, sNumber);
            StoreUser objUser;
            lock (_objLocker)
            {
                _mapSessions.TryGetValue(sSessionKey ?? string.Empty, out objUser);
                return objProduct == null ? null : ToItem(objUser, objProduct);
            }
        }

        public void LikeContent(string sServiceKey, string sSessionKey, int iContentID, bool bLike)
        {
            StoreUser objUser = GetUser(sSessionKey);
            lock (_objLocker)
            {
                if (bLike)
                    Likes(objUser).Add(iContentID);
                else
                    Likes(objUser).Remove(iContentID);
            }
        }

        public void LikeContentWithNumbers(string sServiceKey, string sSessionKey, string sAuthorNumber, string sLibraryNumber, string sPartNumber, bool bLike)
        {
            StoreProduct objProduct = FindProduct(sAuthorNumber, sLibraryNumber, sPartNumber);
            if (objProduct != null)
                LikeContent(sServiceKey, sSessionKey, objProduct.ID, bLike);
        }

        public void LogOpenedContent(string sServiceKey, string sSessionKey, int iContentID, int iViewCount)
        {
            StoreUser objUser = GetUser(sSessionKey);
            lock (_objLocker)
            {
                Recent(objUser).Add(iContentID);
            }
        }

        public void LogOpenedContentWithNumbers(string sServiceKey, string sSessionKey, string sAuthorNumber, string sLibraryNumber, string sPartNumber, int iViewCount)
        {
            StoreProduct objProduct = FindProduct(sAuthorNumber, sLibraryNumber, sPartNumber);
            if (objProduct != null)
                LogOpenedContent(sServiceKey, sSessionKey, objProduct.ID, iViewCount);
        }

        public void LogUsedContent(string sServiceKey, string sSessionKey, int iContentID)
        {
            StoreUser objUser = GetUser(sSessionKey);
            lock (_objLocker)
            {
                Recent(objUser).Add(iContentID);
                Dictionary<int, int> mapUses = Uses(objUser);
                int iUses;
                mapUses.TryGetValue(iContentID, out iUses);
                mapUses[iContentID] = iUses + 1;
            }
        }

        public void LogUsedContentWithNumbers(string sServiceKey, string sSessionKey, string sAuthorNumber, string sLibraryNumber, string sPartNumber)
        {
            StoreProduct objProduct = FindProduct(sAuthorNumber, sLibraryNumber, sPartNumber);
            if (objProduct != null)
                LogUsedContent(sServiceKey, sSessionKey, objProduct.ID);
        }

        private StoreProduct FindProduct(string sAuthorNumber, string sLibraryNumber, string sPartNumber)
        {
            return _objStore.LoadProducts().FirstOrDefault(objProduct => objProduct.PartNumber == sPartNumber
                && objProduct.Library.Number == sLibraryNumber && objProduct.Library.Author.Number == sAuthorNumber);
        }

        private List<int> Recent(StoreUser objUser)
        {
            List<int> lstRecent;
            if (!_mapRecent.TryGetValue(objUser.ID, out lstRecent))
                _mapRecent[objUser.ID] = lstRecent = new List<int>();
            return lstRecent;
        }

        private HashSet<int> Likes(StoreUser objUser)
        {
            HashSet<int> setLikes;
            if (!_mapLikes.TryGetValue(objUser.ID, out setLikes))
                _mapLikes[objUser.ID] = setLikes = new HashSet<int>();
            return setLikes;
        }

        private Dictionary<int, int> Uses(StoreUser objUser)
        {
            Dictionary<int, int> mapUses;
            if (!_mapUses.TryGetValue(objUser.ID, out mapUses))
                _mapUses[objUser.ID] = mapUses = new Dictionary<int, int>();
            return mapUses;
        }

        /// <summary>
        /// A page of the items; pages count from 1.
        /// </summary>
        private MainResult Page(StoreUser objUser, List<StoreProduct> lstItems, int iPage, int iCount)
        {
            return ToResult(objUser, lstItems.Skip(Math.Max(0, iPage - 1) * iCount).Take(iCount));
        }

        private MainResult ToResult(StoreUser objUser, IEnumerable<StoreProduct> lstItems)
        {
            return new MainResult { Items = lstItems.Select(objProduct => ToItem(objUser, objProduct)).ToArray() };
        }

        private MainItem ToItem(StoreUser objUser, StoreProduct objProduct)
        {
            return new MainItem
            {
                ID = objProduct.ID,
                Number = objProduct.PartNumber,
                Name = objProduct.Description,
                Description = objProduct.Description,
                AuthorNumber = objProduct.Library.Author.Number,
                Author = objProduct.Library.Author.Name,
                LibraryNumber = objProduct.Library.Number,
                Library = objProduct.Library.Name,
                GraphicType = objProduct.GraphicType,
                ProductLike = objUser != null && Likes(objUser).Contains(objProduct.ID)
            };
        }

        #endregion

        #region Renders

        public RequestResult StartRenderRequest(string sServiceKey, string sSessionKey, string sAuthorNumber, string sLibraryNumber, string sPartNumber, string sAppliedOptions, int iWidth, int iHeight)
        {
            GetUser(sSessionKey);
            if (FindProduct(sAuthorNumber, sLibraryNumber, sPartNumber) == null)
                return new RequestResult { Number = string.Empty, Status = RenderStatus.Refused };
            return new RequestResult { Number = StartRequest("renders"), Status = RenderStatus.InQueue };
        }

        public RequestResult GetRequestStatus(string sServiceKey, string sSessionKey, string sRequestNumber)
        {
            GetUser(sSessionKey);
            int iImages = CountResults("renders", sRequestNumber);
            return new RequestResult { Number = sRequestNumber, Status = iImages < 0 ? RenderStatus.FailedRequesting : iImages == 0 ? RenderStatus.InQueue : RenderStatus.Ready };
        }

        public int GetRequestResultCount(string sServiceKey, string sSessionKey, string sRequestNumber)
        {
            GetUser(sSessionKey);
            return Math.Max(0, CountResults("renders", sRequestNumber));
        }

        public TypicalRequestResult StartTypicalRenderRequestFromWarehouse(string sServiceKey, string sSessionKey, string sProjectID, int iWidth, int iHeight)
        {
            GetUser(sSessionKey);
            return new TypicalRequestResult { Number = StartRequest("typicalrenders"), Status = TypicalRenderStatus.InQueue };
        }

        public TypicalRequestResult GetTypicalRequestStatus(string sServiceKey, string sSessionKey, string sRequestNumber)
        {
            GetUser(sSessionKey);
            int iImages = CountResults("typicalrenders", sRequestNumber);
            return new TypicalRequestResult { Number = sRequestNumber, Status = iImages < 0 ? TypicalRenderStatus.FailedRequesting : iImages == 0 ? TypicalRenderStatus.InQueue : TypicalRenderStatus.Ready };
        }

        /// <summary>
        /// Accepts a request: a folder for its results, named by the request number.
        /// </summary>
        private string StartRequest(string sKind)
        {
            string sNumber = Guid.NewGuid().ToString("N");
            Directory.CreateDirectory(Path.Combine(_objStore.Folder, sKind, sNumber));
            return sNumber;
        }

        /// <summary>
        /// The result images of a request, in name order; null for an unknown request.
        /// </summary>
        private string[] GetResults(string sKind, string sRequestNumber)
        {
            string sFolder = Path.Combine(_objStore.Folder, sKind, Path.GetFileName(sRequestNumber ?? string.Empty));
            if (string.IsNullOrEmpty(sRequestNumber) || !Directory.Exists(sFolder))
                return null;
            return Directory.GetFiles(sFolder, "*.png").OrderBy(s => s, StringComparer.Ordinal).ToArray();
        }

        private int CountResults(string sKind, string sRequestNumber)
        {
            string[] arrResults = GetResults(sKind, sRequestNumber);
            return arrResults == null ? -1 : arrResults.Length;
        }

        #endregion

        #region Mail and products

        /// <summary>
        /// Sends the mail to the addresses (separated by ';' or ','): it is written to the store's
        /// mail folder, one .eml file each.
        /// </summary>
        public bool SendEmail(string sMailAddresses, string sSubject, string sBodyMessage, bool bIsHtml)
        {
            string[] arrAddresses = (sMailAddresses ?? string.Empty).Split(new[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries);
            if (arrAddresses.Length == 0)
                return false;

            Directory.CreateDirectory(_objStore.MailFolder);
            using (MailMessage objMessage = new MailMessage { From = new MailAddress("noreply@content.example"), Subject = sSubject, Body = sBodyMessage, IsBodyHtml = bIsHtml })
            using (SmtpClient objClient = new SmtpClient { DeliveryMethod = SmtpDeliveryMethod.SpecifiedPickupDirectory, PickupDirectoryLocation = _objStore.MailFolder })
            {
                foreach (string sAddress in arrAddresses)
                    objMessage.To.Add(sAddress.Trim());
                objClient.Send(objMessage);
            }
            return true;
        }

        /// <summary>
        /// One entry per release of the product (the first part of the service key) newer than
        /// the version.
        /// </summary>
        public BRAVAFEN_PRODUCT_CHANGE_LOG[] GetProductChangeLog(string sServiceKey, string sProductVersion)
        {
            string sProductKey = (sServiceKey ?? string.Empty).Split('_')[0];
            return _objStore.GetReleasesAfter(sProductKey, sProductVersion).Select(sRelease => new BRAVAFEN_PRODUCT_CHANGE_LOG()).ToArray();
        }

        #endregion

        #region Handlers

        /// <summary>
        /// MetroItem.ashx (a product's or a file's thumbnail), TextureImage.ashx (a texture's image,
        /// scaled when a size is asked), RenderResult.ashx (a render result), ContentOffers.ashx (the
        /// advertising package) and ContentCommunityPublic/ (logos, thumbnails).
        /// </summary>
        public Stream Get()
        {
            IncomingWebRequestContext objRequest = WebOperationContext.Current.IncomingRequest;
            Uri objUri = objRequest.UriTemplateMatch.RequestUri;
            System.Collections.Specialized.NameValueCollection mapQuery = HttpUtility.ParseQueryString(objUri.Query);
            string sPath = Uri.UnescapeDataString(objUri.AbsolutePath);
            string sFile = null;
            byte[] arrData = null;

            if (sPath.EndsWith("/Handlers/MetroItem.ashx", StringComparison.OrdinalIgnoreCase))
            {
                string sGraphic = mapQuery["file"];
                if (sGraphic == null)
                {
                    StoreProduct objProduct = FindProduct(mapQuery["author"], mapQuery["library"], mapQuery["nb"]);
                    sGraphic = objProduct == null || objProduct.MainGraphic == null ? null : objProduct.MainGraphic.Filename;
                }
                if (sGraphic != null)
                    sFile = _objStore.GetFile(Path.Combine("files", "ContentCommunityPublic", mapQuery["author"] ?? "-", mapQuery["library"] ?? "-", "Thumbs", Path.ChangeExtension(sGraphic, "bmp")));
            }
            else if (sPath.EndsWith("/Handlers/TextureImage.ashx", StringComparison.OrdinalIgnoreCase))
            {
                arrData = GetTextureImage(mapQuery["AuthorNumber"], mapQuery["TextureNumber"], mapQuery["Width"], mapQuery["Height"]);
            }
            else if (sPath.EndsWith("/Handlers/RenderResult.ashx", StringComparison.OrdinalIgnoreCase))
            {
                GetUser(mapQuery["sSessionKey"]);
                string[] arrResults = GetResults("renders", mapQuery["sRequestNumber"]);
                int iIndex;
                if (arrResults != null && int.TryParse(mapQuery["iImageIndex"], out iIndex) && iIndex >= 0 && iIndex < arrResults.Length)
                    sFile = arrResults[iIndex];
            }
            else if (sPath.EndsWith("/Handlers/ContentOffers.ashx", StringComparison.OrdinalIgnoreCase))
            {
                sFile = _objStore.GetFile(Path.Combine("ads", "offers.xml"));
            }
            else if (sPath.IndexOf("/ContentCommunityPublic/", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                sFile = _objStore.GetFile(Path.Combine("files", sPath.Substring(sPath.IndexOf("/ContentCommunityPublic/", StringComparison.OrdinalIgnoreCase) + 1)));
            }

            if (sFile != null)
                arrData = File.ReadAllBytes(sFile);
            if (arrData == null)
            {
                WebOperationContext.Current.OutgoingResponse.StatusCode = HttpStatusCode.NotFound;
                return new MemoryStream();
            }
            WebOperationContext.Current.OutgoingResponse.ContentType = "application/octet-stream";
            return new MemoryStream(arrData);
        }

        /// <summary>
        /// The image of an author's texture: the file its texture XML names (library/&lt;author&gt;/
        /// Extended/Textures/&lt;number&gt;.xml), from the author's Extended/TexturesGraphics folder.
        /// </summary>
        private byte[] GetTextureImage(string sAuthorNumber, string sTextureNumber, string sWidth, string sHeight)
        {
            string sAuthorFolder = Path.Combine("library", sAuthorNumber ?? "-", "Extended");
            string sTextureXml = _objStore.GetFile(Path.Combine(sAuthorFolder, "Textures", (sTextureNumber ?? "-") + ".xml"));
            string sImageName = sTextureXml == null ? null : XDocument.Load(sTextureXml).Root.DescendantsAndSelf()
                .Select(objElement => (string)objElement.Attribute("FileName")).FirstOrDefault(s => !string.IsNullOrEmpty(s));
            string sImage = sImageName == null ? null : _objStore.GetFile(Path.Combine(sAuthorFolder, "TexturesGraphics", sImageName));
            if (sImage == null)
                return null;

            int iWidth, iHeight;
            if (!int.TryParse(sWidth, out iWidth) || !int.TryParse(sHeight, out iHeight) || iWidth <= 0 || iHeight <= 0)
                return File.ReadAllBytes(sImage);

            using (Image objImage = Image.FromFile(sImage))
            using (Bitmap objScaled = new Bitmap(objImage, iWidth, iHeight))
            using (MemoryStream objStream = new MemoryStream())
            {
                objScaled.Save(objStream, ImageFormat.Png);
                return objStream.ToArray();
            }
        }

        #endregion
    }
}
