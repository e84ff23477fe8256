/*
 * Loads an advertising data package from one XML file, or from every XML file in a folder, and
 * links its products, banners, ads and sessions to one another. It can also write the package back
 * out in one of three XML layouts. Parsing fills products first, then banners, ads and sessions,
 * and each later part resolves references by product seed or banner id against the lists already
 * filled. After parsing, the constructor builds a per-seed table of ads from the sessions. The 2.0
 * writer emits the same layout the parser reads, while the 1.0 and 1.1 writers flatten that
 * per-seed table into one ofcad element per ad and seed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.IO;
using System.Globalization;

namespace PELRIMEX.Core.Entities.Advertisement
{
    /// <summary>
    /// Class that handles all the ad kit information.
    /// It has the option to parse the XML file that contains
    /// information about all ads, banners, linking, etc.
    /// </summary>
    public class PELRIMEXDataPackageAd
    {
        /// <summary>
        /// Default folder for ad packages, placed under the user's roaming application-data folder.
        /// It is computed once, when the class is first used, from the environment of the running
        /// user.
        /// </summary>
        public static readonly string CONST_S_DEFAULT_ADS_DIR = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "pelrenor", "Ads");
        private const string CONST_S_DIRECTORY_ADS = "pelrenor\\Ads";
        /// <summary>
        /// Format version strings accepted by ToXML. The chosen one also becomes the suffix of the
        /// written file name. Any value other than the exact 1.0 and 1.1 strings selects the
        /// current version.
        /// </summary>
        public const string CONST_S_ADS_CURRENT_VERSION = "2.0";
        public const string CONST_S_ADS_1_1_VERSION = "1.1";
        public const string CONST_S_ADS_1_0_VERSION = "1.0";

        #region XML Tags

        /// <summary>
        /// Version written into the XML declaration itself. It has nothing to do with the package
        /// format versions above. The declaration built with it also names the Windows-1252
        /// encoding.
        /// </summary>
        private const string CONST_S_XML_VERSION = "1.0";
        private const string CONST_S_XML_ENCODING = "Windows-1252";

        /// <summary>
        /// Root element name that ParseFile requires and that only the 2.0 writer produces. The 1.0
        /// and 1.1 writers use the ads element as their root, so files in those layouts are not
        /// read back by ParseFile.
        /// </summary>
        private const string CONST_S_XML_DATA_PACKAGE = "dataPackage";
        private const string CONST_S_XML_ID = "id";
        private const string CONST_S_XML_RELEASED = "released";
        #region Product
        private const string CONST_S_XML_NAME = "name";
        private const string CONST_S_XML_PRODUCTS = "products";
        private const string CONST_S_XML_BANNERS = "banners";
        private const string CONST_S_XML_ADS = "ads";
        private const string CONST_S_XML_SEED = "seed";
        private const string CONST_S_XML_SEEDS = "seeds";
        private const string CONST_S_XML_TERM = "term";
        #endregion
        #region Banners
        private const string CONST_S_XML_IMAGE_URL = "imageURL";
        private const string CONST_S_XML_DESTINATION = "destination";
        private const string CONST_S_XML_URL = "URL";
        private const string CONST_S_XML_PRODUCT = "product";
        #endregion
        #region Ads
        private const string CONST_S_XML_BREAK = "break";
        private const string CONST_S_XML_AD = "ad";
        private const string CONST_S_XML_RUNTIME = "runtime";
        private const string CONST_S_XML_RELEASE = "release";
        private const string CONST_S_XML_DEADLINE = "deadline";
        private const string CONST_S_XML_ENABLED = "enabled";
        private const string CONST_S_XML_FULLSCREEN = "fullscreen";
        private const string CONST_S_XML_BANNER = "banner";
        private const string CONST_S_XML_HORIZONTAL_SIZE = "horizontalSize";
        private const string CONST_S_XML_VERTICAL_SIZE = "verticalSize";
        private const string CONST_S_XML_SORT_INDEX = "sortIndex";
        private const string CONST_S_XML_SESSIONS = "sessions";
        private const string CONST_S_XML_SESSION = "session";
        #endregion
        #region OFCAD
        private const string CONST_S_XML_OFCAD = "ofcad";
        /// <summary>
        /// The 1.0 and 1.1 writers put a banner's SortIndex under this attribute name. The 2.0
        /// writer and the parser use sortIndex instead.
        /// </summary>
        private const string CONST_S_XML_ORDER_INDEX = "orderIndex";
        private const string CONST_S_XML_DESTINATION_URL = "destinationURL";
        private const string CONST_S_XML_PLATFORM = "platform";
        private const string CONST_S_XML_COMMAND = "command";
        #endregion
        #endregion

        #region Members

        /// <summary>
        /// Package id taken from the root element's id attribute. When several files are parsed,
        /// each one overwrites it, so the last file read wins. It is also the start of every file
        /// name that ToXML writes.
        /// </summary>
        private string id;
        /// <summary>
        /// Starts as the construction time and is overwritten by each parsed file's released
        /// attribute. When that attribute is missing or unreadable, it falls back to the time of
        /// parsing.
        /// </summary>
        private DateTime released;

        /// <summary>
        /// Products anchor all linking: banners, ads and sessions refer to them by seed. Every
        /// lookup takes the first product with a matching seed, so when two parsed files share a
        /// seed, the earlier product wins.
        /// </summary>
        private IList<PELRIMEXProductAd> products;
        private IList<PELRIMEXBannerAd> banners;
        private IList<PELRIMEXAd> ads;

        /// <summary>
        /// Holds the session list read from the sessions element, including its own break and id
        /// values. BuildAdList walks it to decide which ads belong to each seed.
        /// </summary>
        private PELRIMEXSessionListAd sessions;

        /// <summary>
        /// Derived table from product seed to the ads that sessions assign to that seed. Only
        /// BuildAdMatrix replaces it. The 1.0 and 1.1 writers read it, while the 2.0 writer ignores
        /// it.
        /// </summary>
        private IDictionary<int, IList<PELRIMEXAd>> adMatrix;

        #endregion

        #region Constructors

        /// <summary>
        /// The empty collections must exist before CopyData runs, because CopyData adds into them
        /// rather than assigning them. The matrix created here is replaced by the BuildAdMatrix
        /// call at the end of CopyData.
        /// </summary>
        public PELRIMEXDataPackageAd(PELRIMEXDataPackageAd pelrimexDataPackageAd)
        {
            this.products = new List<PELRIMEXProductAd>();
            this.banners = new List<PELRIMEXBannerAd>();
            this.ads = new List<PELRIMEXAd>();
            this.sessions = new PELRIMEXSessionListAd();
            this.adMatrix = new Dictionary<int, IList<PELRIMEXAd>>();
            this.CopyData(pelrimexDataPackageAd);
        }

        /// <summary>
        /// If the path names neither a folder nor a file, or no file has a dataPackage root, the
        /// package stays empty. Its id is then empty and its release time is the moment of
        /// construction.
        /// </summary>
        public PELRIMEXDataPackageAd(string fullPath)
        {
            this.released = DateTime.Now;
            this.id = string.Empty;
            this.products = new List<PELRIMEXProductAd>();
            this.banners = new List<PELRIMEXBannerAd>();
            this.ads = new List<PELRIMEXAd>();
            this.sessions = new PELRIMEXSessionListAd();
            this.adMatrix = new Dictionary<int, IList<PELRIMEXAd>>();

            // BuildAdMatrix must run after ParsePath, since it reads the parsed products, ads and
            // sessions. It also discards the empty dictionary created just above.
            this.ParsePath(fullPath);
            this.BuildAdMatrix();
        }

        #endregion

        #region Properties

        public string Id
        {
            get { return id; }
            set { id = value; }
        }

        public DateTime Released
        {
            get { return released; }
            set { released = value; }
        }

        /// <summary>
        /// Assigning Products, Ads or Sessions through these setters does not rebuild AdMatrix. The
        /// matrix keeps describing the data present when it was last built.
        /// </summary>
        public IList<PELRIMEXProductAd> Products
        {
            get { return products; }
            set { products = value; }
        }

        public IList<PELRIMEXBannerAd> Banners
        {
            get { return banners; }
            set { banners = value; }
        }

        public IList<PELRIMEXAd> Ads
        {
            get { return ads; }
            set { ads = value; }
        }

        public PELRIMEXSessionListAd Sessions
        {
            get { return sessions; }
            set { sessions = value; }
        }

        /// <summary>
        /// Read-only from outside. It is rebuilt only by the constructors, through BuildAdMatrix.
        /// </summary>
        public IDictionary<int, IList<PELRIMEXAd>> AdMatrix
        {
            get { return adMatrix; }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Matches by the string form of each ad's numeric id, so a call with 42 finds the ad with
        /// id 42 but a call with 042 finds nothing. Returns null when no ad matches, and the first
        /// match when ids repeat.
        /// </summary>
        public PELRIMEXAd GetAdFromId(string sAdId)
        {
            return this.ads.FirstOrDefault(ad => ad.Id.ToString().CompareTo(sAdId) == 0);
        }

        /// <summary>
        /// Takes the scalar fields as they are. Each product, banner and ad is passed to its type's
        /// copying constructor and the result is added to this instance's own lists, so the list
        /// objects are not shared with the source.
        /// </summary>
        private void CopyData(PELRIMEXDataPackageAd pelrimexDataPackageAd)
        {
            this.released = pelrimexDataPackageAd.released;
            this.id = pelrimexDataPackageAd.id;

            foreach (PELRIMEXProductAd pelrimexProductAd in pelrimexDataPackageAd.products)
            {
                this.products.Add(new PELRIMEXProductAd(pelrimexProductAd));
            }

            foreach (PELRIMEXBannerAd pelrimexBannerAd in pelrimexDataPackageAd.banners)
            {
                this.banners.Add(new PELRIMEXBannerAd(pelrimexBannerAd));
            }

            foreach (PELRIMEXAd pelrimexAd in pelrimexDataPackageAd.ads)
            {
                this.ads.Add(new PELRIMEXAd(pelrimexAd));
            }

            // Sessions are rebuilt from the source through their copying constructor. This
            // replaces the empty list created by the calling constructor.
            this.sessions = new PELRIMEXSessionListAd(pelrimexDataPackageAd.sessions);

            // Rebuilding here makes the matrix point at this instance's ads, because BuildAdList
            // looks ads up in this.Ads, not in the source's ads.
            this.BuildAdMatrix();
        }

        /// <summary>
        /// Builds one entry per product, keyed by its seed. When two products share a seed, for
        /// example when the same product appears in two parsed files, only the first adds an
        /// entry. The matrix is replaced wholesale, so it only reflects the data present at the
        /// moment of the call.
        /// </summary>
        private void BuildAdMatrix()
        {
            this.adMatrix = new Dictionary<int, IList<PELRIMEXAd>>();
            foreach (PELRIMEXProductAd product in this.products)
            {
                if (!this.adMatrix.ContainsKey(product.Seed))
                {
                    this.adMatrix.Add(product.Seed, this.BuildAdList(product.Seed));
                }
            }
        }

        /// <summary>
        /// Walks every session and every ad entry in it. When the entry's product list holds a
        /// product with this seed, the ad whose id equals the entry key is appended. For example,
        /// seed 12 listed under ad 5 in two sessions gives ad 5 twice in the result. The order
        /// follows sessions first, then the entries within each session.
        /// </summary>
        private IList<PELRIMEXAd> BuildAdList(int seed)
        {
            IList<PELRIMEXAd> matrixAds = new List<PELRIMEXAd>();
            PELRIMEXProductAd product;
            foreach (PELRIMEXSessionAd sessionAd in this.sessions.SessionAds)
            {
                foreach (KeyValuePair<long, IList<PELRIMEXProductAd>> currentPair in sessionAd.Ads)
                {
                    // Only seed equality is checked, so any product object with the seed
                    // qualifies, not just the product that BuildAdMatrix is iterating.
                    product = currentPair.Value.FirstOrDefault(x => x.Seed == seed);
                    if (product != null)
                    {
                        // The ad is looked up by the session's key against this.Ads. When no ad
                        // has that id, FirstOrDefault yields null and nothing is added to the
                        // list.
                        PELRIMEXAd matrixAd = this.Ads.FirstOrDefault(x => x.Id == currentPair.Key);
                        if (matrixAd != null)
                        {
                            matrixAds.Add(matrixAd);
                        }
                    }
                }
            }
            return matrixAds;
        }

        /// <summary>
        /// The version is compared by exact string match. A null, unknown or 2.0 version writes the
        /// current layout and names the file with the current version. For example, Id pkg7 with
        /// version 3.0 is written to path/pkg7_2.0.xml.
        /// </summary>
        public void ToXML(string version, string path)
        {
            XmlDocument xmlDoc = null;
            string xmlVersion = version;

            if (version == CONST_S_ADS_1_0_VERSION)
            {
                xmlDoc = this.ToXML10();
            }
            else if (version == CONST_S_ADS_1_1_VERSION)
            {
                xmlDoc = this.ToXML11();
            }
            else
            {
                xmlVersion = CONST_S_ADS_CURRENT_VERSION;
                xmlDoc = this.ToXML20();
            }

            if (xmlDoc != null)
            {
                // The target folder is not created here. The file name is the package id, an
                // underscore and the effective version, such as pkg7_1.1.xml.
                xmlDoc.Save(Path.Combine(path, this.Id + "_" + xmlVersion + ".xml"));
            }
        }

        #region XML 1.0

        /// <summary>
        /// The root element is filled completely before it is attached, and it is attached after
        /// the declaration. An XmlDocument only accepts its declaration as the first node, so that
        /// order is required.
        /// </summary>
        private XmlDocument ToXML10()
        {
            XmlDocument xmlDoc = new XmlDocument();
            XmlDeclaration xmldecl = xmlDoc.CreateXmlDeclaration(CONST_S_XML_VERSION, CONST_S_XML_ENCODING, string.Empty);
            xmlDoc.AppendChild(xmldecl);
            XmlNode rootNode = this.AdsToXML10(xmlDoc);
            this.OfcAdToXML10(xmlDoc, rootNode);

            xmlDoc.AppendChild(rootNode);
            return xmlDoc;
        }

        /// <summary>
        /// Builds the root ads element carrying only the package id and release time. The ofcad
        /// children are added afterwards by OfcAdToXML10.
        /// </summary>
        private XmlNode AdsToXML10(XmlDocument xmlDoc)
        {
            XmlNode adsNode = xmlDoc.CreateElement(CONST_S_XML_ADS);
            XmlAttribute adsId = xmlDoc.CreateAttribute(CONST_S_XML_ID);
            adsId.Value = this.Id;
            adsNode.Attributes.Append(adsId);
            XmlAttribute adsReleased = xmlDoc.CreateAttribute(CONST_S_XML_RELEASED);
            // Invariant culture gives a fixed date layout, independent of the machine's regional
            // settings.
            adsReleased.Value = this.Released.ToString(CultureInfo.InvariantCulture);
            adsNode.Attributes.Append(adsReleased);

            return adsNode;
        }

        /// <summary>
        /// Writes one ofcad element for each combination of command, seed and ad in the matrix. For
        /// example, two seeds holding three ads and one ad give four pairs, which yields 4 × 7 = 28
        /// elements for the seven commands.
        /// </summary>
        private void OfcAdToXML10(XmlDocument xmlDoc, XmlNode rootNode)
        {
            string[] commands = { "BOM", "OFCPIPEEQUI", "OFCPIPESEL", "OFCPIPEFIT", "OFCPIPE", "INS", "INSERTPRODUCT" };

            // The command loop is outermost, so the output is grouped by command. Every seed and
            // ad pair appears for the first command before any appears for the second.
            foreach (string command in commands)
            {
                foreach (KeyValuePair<int, IList<PELRIMEXAd>> currentPair in this.adMatrix)
                {
                    foreach (PELRIMEXAd currentAd in currentPair.Value)
                    {
                        XmlNode ofcAdNode = xmlDoc.CreateElement(CONST_S_XML_OFCAD);
                        XmlAttribute ofcAdId = xmlDoc.CreateAttribute(CONST_S_XML_ID);
                        // A fresh GUID is generated on every write. Two exports of the same
                        // package therefore never produce identical files, and these ids
                        // cannot be matched back to any ad id.
                        ofcAdId.Value = Guid.NewGuid().ToString();
                        ofcAdNode.Attributes.Append(ofcAdId);

                        XmlNode name = xmlDoc.CreateElement(CONST_S_XML_NAME);
                        // The element name is built from the ad name, the seed and the command, so
                        // ad Spring, seed 12 and command BOM give Spring12BOM.
                        name.InnerText = currentAd.Name + currentPair.Key + command;
                        ofcAdNode.AppendChild(name);

                        XmlNode breakNode = xmlDoc.CreateElement(CONST_S_XML_BREAK);
                        // Break and Runtime are written with their default ToString, without
                        // naming a culture.
                        breakNode.InnerText = currentAd.Break.ToString();
                        ofcAdNode.AppendChild(breakNode);

                        XmlNode runtime = xmlDoc.CreateElement(CONST_S_XML_RUNTIME);
                        runtime.InnerText = currentAd.Runtime.ToString();
                        ofcAdNode.AppendChild(runtime);

                        XmlNode commandNode = xmlDoc.CreateElement(CONST_S_XML_COMMAND);
                        commandNode.InnerText = command;
                        ofcAdNode.AppendChild(commandNode);

                        XmlNode platform = xmlDoc.CreateElement(CONST_S_XML_PLATFORM);
                        // The platform text is a fixed literal, the same for every ofcad element.
                        platform.InnerText = "7";
                        ofcAdNode.AppendChild(platform);

                        XmlNode release = xmlDoc.CreateElement(CONST_S_XML_RELEASE);
                        release.InnerText = currentAd.Release.ToString(CultureInfo.InvariantCulture);
                        ofcAdNode.AppendChild(release);

                        XmlNode deadline = xmlDoc.CreateElement(CONST_S_XML_DEADLINE);
                        deadline.InnerText = currentAd.Deadline.ToString(CultureInfo.InvariantCulture);
                        ofcAdNode.AppendChild(deadline);

                        XmlNode enabled = xmlDoc.CreateElement(CONST_S_XML_ENABLED);
                        // A bool writes as True or False.
                        enabled.InnerText = currentAd.Enabled.ToString();
                        ofcAdNode.AppendChild(enabled);

                        XmlNode fullscreen = xmlDoc.CreateElement(CONST_S_XML_FULLSCREEN);
                        fullscreen.InnerText = currentAd.FullScreen.ToString();
                        ofcAdNode.AppendChild(fullscreen);

                        // The banners are filtered and renamed for this seed and command. The seed
                        // is passed so that each banner can build its destination URL for it.
                        this.BannersToXML10(xmlDoc, ofcAdNode, currentAd, command, currentPair.Key);

                        // Every ofcad element lists exactly one seed: the matrix key it was
                        // produced from.
                        this.SeedsToXML10(xmlDoc, ofcAdNode, currentPair.Key);

                        rootNode.AppendChild(ofcAdNode);
                    }
                }
            }
        }

        private void SeedsToXML10(XmlDocument xmlDoc, XmlNode ofcadNode, int seed)
        {
            XmlNode seedsNode = xmlDoc.CreateElement(CONST_S_XML_SEEDS);
            XmlNode seedNode = xmlDoc.CreateElement(CONST_S_XML_SEED);
            seedNode.InnerText = seed.ToString();
            seedsNode.AppendChild(seedNode);
            ofcadNode.AppendChild(seedsNode);
        }

        /// <summary>
        /// Only banners whose destination URL for this seed parses as an absolute http or https URI
        /// are written. Relative, malformed or other-scheme URLs are dropped without notice.
        /// </summary>
        private void BannersToXML10(XmlDocument xmlDoc, XmlNode ofcadNode, PELRIMEXAd currentAd, string command, int seed)
        {
            XmlNode bannersNode = xmlDoc.CreateElement(CONST_S_XML_BANNERS);
            foreach (PELRIMEXBannerAd banner in currentAd.Banners)
            {
                string destination = banner.GetCompleteDestinationURL(seed);

                Uri uri = null;
                if (Uri.TryCreate(destination, UriKind.Absolute, out uri))
                {
                    if (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps)
                    {
                        XmlNode bannerNode = xmlDoc.CreateElement(CONST_S_XML_BANNER);
                        XmlAttribute bannerId = xmlDoc.CreateAttribute(CONST_S_XML_ID);
                        // Banner ids are new GUIDs on each write, not the stored banner ids.
                        bannerId.Value = Guid.NewGuid().ToString();
                        bannerNode.Attributes.Append(bannerId);

                        XmlAttribute bannerName = xmlDoc.CreateAttribute(CONST_S_XML_NAME);
                        // Example: ad Spring, seed 12 and command BOM give the name
                        // Spring12BOMbanner.
                        bannerName.Value = currentAd.Name + seed.ToString() + command + CONST_S_XML_BANNER;
                        bannerNode.Attributes.Append(bannerName);

                        XmlAttribute runtime = xmlDoc.CreateAttribute(CONST_S_XML_RUNTIME);
                        runtime.Value = banner.Runtime.ToString();
                        bannerNode.Attributes.Append(runtime);

                        XmlAttribute horizontalSize = xmlDoc.CreateAttribute(CONST_S_XML_HORIZONTAL_SIZE);
                        horizontalSize.Value = banner.HorizontalSize.ToString();
                        bannerNode.Attributes.Append(horizontalSize);

                        XmlAttribute verticalSize = xmlDoc.CreateAttribute(CONST_S_XML_VERTICAL_SIZE);
                        verticalSize.Value = banner.VerticalSize.ToString();
                        bannerNode.Attributes.Append(verticalSize);

                        XmlAttribute sortIndex = xmlDoc.CreateAttribute(CONST_S_XML_ORDER_INDEX);
                        sortIndex.Value = banner.SortIndex.ToString();
                        bannerNode.Attributes.Append(sortIndex);

                        XmlAttribute destinationURL = xmlDoc.CreateAttribute(CONST_S_XML_DESTINATION_URL);
                        destinationURL.Value = destination;
                        bannerNode.Attributes.Append(destinationURL);

                        XmlAttribute imageURL = xmlDoc.CreateAttribute(CONST_S_XML_IMAGE_URL);
                        imageURL.Value = banner.ImageURL;
                        bannerNode.Attributes.Append(imageURL);

                        bannersNode.AppendChild(bannerNode);
                    }
                }
            }
            // The banners element is appended even when every banner was filtered out, so each
            // ofcad has one, possibly empty.
            ofcadNode.AppendChild(bannersNode);
        }

        #endregion

        #region XML 1.1

        /// <summary>
        /// Uses the same root and the same call order as the 1.0 writer. The ofcad elements differ,
        /// as OfcAdToXML11 and BannersToXML11 show.
        /// </summary>
        private XmlDocument ToXML11()
        {
            XmlDocument xmlDoc = new XmlDocument();
            XmlDeclaration xmldecl = xmlDoc.CreateXmlDeclaration(CONST_S_XML_VERSION, CONST_S_XML_ENCODING, string.Empty);
            xmlDoc.AppendChild(xmldecl);
            XmlNode rootNode = this.AdsToXML11(xmlDoc);
            this.OfcAdToXML11(xmlDoc, rootNode);
            xmlDoc.AppendChild(rootNode);
            return xmlDoc;
        }

        /// <summary>
        /// Identical in output to AdsToXML10.
        /// </summary>
        private XmlNode AdsToXML11(XmlDocument xmlDoc)
        {
            XmlNode adsNode = xmlDoc.CreateElement(CONST_S_XML_ADS);
            XmlAttribute adsId = xmlDoc.CreateAttribute(CONST_S_XML_ID);
            adsId.Value = this.Id;
            adsNode.Attributes.Append(adsId);
            XmlAttribute adsReleased = xmlDoc.CreateAttribute(CONST_S_XML_RELEASED);
            adsReleased.Value = this.Released.ToString(CultureInfo.InvariantCulture);
            adsNode.Attributes.Append(adsReleased);

            return adsNode;
        }

        /// <summary>
        /// Writes exactly one ofcad per seed and ad pair in the matrix, with no command element.
        /// Two seeds holding three ads and one ad give four elements.
        /// </summary>
        private void OfcAdToXML11(XmlDocument xmlDoc, XmlNode rootNode)
        {
            foreach (KeyValuePair<int, IList<PELRIMEXAd>> currentPair in this.adMatrix)
            {
                foreach (PELRIMEXAd currentAd in currentPair.Value)
                {
                    XmlNode ofcAdNode = xmlDoc.CreateElement(CONST_S_XML_OFCAD);
                    XmlAttribute ofcAdId = xmlDoc.CreateAttribute(CONST_S_XML_ID);
                    // A new GUID on every write, as in the 1.0 layout.
                    ofcAdId.Value = Guid.NewGuid().ToString();
                    ofcAdNode.Attributes.Append(ofcAdId);

                    XmlNode name = xmlDoc.CreateElement(CONST_S_XML_NAME);
                    // Ad Spring under seed 12 is named Spring12.
                    name.InnerText = currentAd.Name + currentPair.Key;
                    ofcAdNode.AppendChild(name);

                    XmlNode breakNode = xmlDoc.CreateElement(CONST_S_XML_BREAK);
                    breakNode.InnerText = currentAd.Break.ToString();
                    ofcAdNode.AppendChild(breakNode);

                    XmlNode runtime = xmlDoc.CreateElement(CONST_S_XML_RUNTIME);
                    runtime.InnerText = currentAd.Runtime.ToString();
                    ofcAdNode.AppendChild(runtime);

                    XmlNode release = xmlDoc.CreateElement(CONST_S_XML_RELEASE);
                    release.InnerText = currentAd.Release.ToString(CultureInfo.InvariantCulture);
                    ofcAdNode.AppendChild(release);

                    XmlNode deadline = xmlDoc.CreateElement(CONST_S_XML_DEADLINE);
                    deadline.InnerText = currentAd.Deadline.ToString(CultureInfo.InvariantCulture);
                    ofcAdNode.AppendChild(deadline);

                    XmlNode enabled = xmlDoc.CreateElement(CONST_S_XML_ENABLED);
                    enabled.InnerText = currentAd.Enabled.ToString();
                    ofcAdNode.AppendChild(enabled);

                    XmlNode fullscreen = xmlDoc.CreateElement(CONST_S_XML_FULLSCREEN);
                    fullscreen.InnerText = currentAd.FullScreen.ToString();
                    ofcAdNode.AppendChild(fullscreen);

                    this.BannersToXML11(xmlDoc, ofcAdNode, currentAd, currentPair.Key);

                    this.SeedsToXML11(xmlDoc, ofcAdNode, currentPair.Key);

                    rootNode.AppendChild(ofcAdNode);
                }
            }
        }

        /// <summary>
        /// Same output as SeedsToXML10: a seeds element holding the single matrix seed.
        /// </summary>
        private void SeedsToXML11(XmlDocument xmlDoc, XmlNode ofcadNode, int seed)
        {
            XmlNode seedsNode = xmlDoc.CreateElement(CONST_S_XML_SEEDS);
            XmlNode seedNode = xmlDoc.CreateElement(CONST_S_XML_SEED);
            seedNode.InnerText = seed.ToString();
            seedsNode.AppendChild(seedNode);
            ofcadNode.AppendChild(seedsNode);
        }

        /// <summary>
        /// Applies the same http or https filter as the 1.0 layout. The banner name omits the
        /// command, and the fixed platform value moves from the ofcad element onto each banner.
        /// </summary>
        private void BannersToXML11(XmlDocument xmlDoc, XmlNode ofcadNode, PELRIMEXAd currentAd, int seed)
        {
            XmlNode bannersNode = xmlDoc.CreateElement(CONST_S_XML_BANNERS);
            foreach (PELRIMEXBannerAd banner in currentAd.Banners)
            {
                string destination = banner.GetCompleteDestinationURL(seed);

                Uri uri = null;
                if (Uri.TryCreate(destination, UriKind.Absolute, out uri))
                {
                    if (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps)
                    {
                        XmlNode bannerNode = xmlDoc.CreateElement(CONST_S_XML_BANNER);
                        XmlAttribute bannerId = xmlDoc.CreateAttribute(CONST_S_XML_ID);
                        bannerId.Value = Guid.NewGuid().ToString();
                        bannerNode.Attributes.Append(bannerId);

                        XmlAttribute bannerName = xmlDoc.CreateAttribute(CONST_S_XML_NAME);
                        // Ad Spring under seed 12 gives the banner name Spring12banner.
                        bannerName.Value = currentAd.Name + seed.ToString() + CONST_S_XML_BANNER;
                        bannerNode.Attributes.Append(bannerName);

                        XmlAttribute runtime = xmlDoc.CreateAttribute(CONST_S_XML_RUNTIME);
                        runtime.Value = banner.Runtime.ToString();
                        bannerNode.Attributes.Append(runtime);

                        XmlAttribute platform = xmlDoc.CreateAttribute(CONST_S_XML_PLATFORM);
                        platform.Value = "7";
                        bannerNode.Attributes.Append(platform);

                        XmlAttribute horizontalSize = xmlDoc.CreateAttribute(CONST_S_XML_HORIZONTAL_SIZE);
                        horizontalSize.Value = banner.HorizontalSize.ToString();
                        bannerNode.Attributes.Append(horizontalSize);

                        XmlAttribute verticalSize = xmlDoc.CreateAttribute(CONST_S_XML_VERTICAL_SIZE);
                        verticalSize.Value = banner.VerticalSize.ToString();
                        bannerNode.Attributes.Append(verticalSize);

                        XmlAttribute sortIndex = xmlDoc.CreateAttribute(CONST_S_XML_ORDER_INDEX);
                        sortIndex.Value = banner.SortIndex.ToString();
                        bannerNode.Attributes.Append(sortIndex);

                        XmlAttribute destinationURL = xmlDoc.CreateAttribute(CONST_S_XML_DESTINATION_URL);
                        destinationURL.Value = destination;
                        bannerNode.Attributes.Append(destinationURL);

                        XmlAttribute imageURL = xmlDoc.CreateAttribute(CONST_S_XML_IMAGE_URL);
                        imageURL.Value = banner.ImageURL;
                        bannerNode.Attributes.Append(imageURL);

                        bannersNode.AppendChild(bannerNode);
                    }
                }
            }
            ofcadNode.AppendChild(bannersNode);
        }

        #endregion

        #region XML 2.0

        /// <summary>
        /// The children follow the order in which ParseFile reads them: products, banners, ads and
        /// sessions. Stored ids and seeds are written unchanged, so a file written here can be
        /// parsed back into a package with the same links.
        /// </summary>
        private XmlDocument ToXML20()
        {
            XmlDocument xmlDoc = new XmlDocument();
            XmlDeclaration xmldecl = xmlDoc.CreateXmlDeclaration(CONST_S_XML_VERSION, CONST_S_XML_ENCODING, string.Empty);
            xmlDoc.AppendChild(xmldecl);
            XmlNode rootNode = this.DataPackageToXML20(xmlDoc);
            this.ProductsToXML20(xmlDoc, rootNode);
            this.BannersToXML20(xmlDoc, rootNode);
            this.AdsToXML20(xmlDoc, rootNode);
            this.SessionToXML20(xmlDoc, rootNode);

            xmlDoc.AppendChild(rootNode);
            return xmlDoc;
        }

        /// <summary>
        /// The root is dataPackage, the element ParseFile looks for. It carries the package id and
        /// release time in invariant culture, which the parser reads back with invariant culture.
        /// </summary>
        private XmlNode DataPackageToXML20(XmlDocument xmlDoc)
        {
            XmlNode dataPackageNode = xmlDoc.CreateElement(CONST_S_XML_DATA_PACKAGE);
            XmlAttribute dataPackageId = xmlDoc.CreateAttribute(CONST_S_XML_ID);
            dataPackageId.Value = this.Id;
            dataPackageNode.Attributes.Append(dataPackageId);
            XmlAttribute dataPackageReleased = xmlDoc.CreateAttribute(CONST_S_XML_RELEASED);
            dataPackageReleased.Value = this.Released.ToString(CultureInfo.InvariantCulture);
            dataPackageNode.Attributes.Append(dataPackageReleased);

            return dataPackageNode;
        }

        /// <summary>
        /// Writes each product's seed, name and term. These are the three attributes ParseProducts
        /// reads.
        /// </summary>
        private void ProductsToXML20(XmlDocument xmlDoc, XmlNode rootNode)
        {
            XmlNode productsNode = xmlDoc.CreateElement(CONST_S_XML_PRODUCTS);
            foreach (PELRIMEXProductAd currentProduct in this.Products)
            {
                XmlNode productNode = xmlDoc.CreateElement(CONST_S_XML_PRODUCT);
                XmlAttribute seedAttr = xmlDoc.CreateAttribute(CONST_S_XML_SEED);
                seedAttr.Value = currentProduct.Seed.ToString();
                productNode.Attributes.Append(seedAttr);
                XmlAttribute nameAttr = xmlDoc.CreateAttribute(CONST_S_XML_NAME);
                nameAttr.Value = currentProduct.Name;
                productNode.Attributes.Append(nameAttr);
                XmlAttribute termAttr = xmlDoc.CreateAttribute(CONST_S_XML_TERM);
                termAttr.Value = currentProduct.Term;
                productNode.Attributes.Append(termAttr);

                productsNode.AppendChild(productNode);
            }
            rootNode.AppendChild(productsNode);
        }

        /// <summary>
        /// Writes the package-level banners with their stored ids and image URLs. Ads later refer
        /// to these ids, and ParseAndLinkAdBanners resolves them when reading.
        /// </summary>
        private void BannersToXML20(XmlDocument xmlDoc, XmlNode rootNode)
        {
            XmlNode bannersNode = xmlDoc.CreateElement(CONST_S_XML_BANNERS);
            foreach (PELRIMEXBannerAd currentBanner in this.Banners)
            {
                XmlNode bannerNode = xmlDoc.CreateElement(CONST_S_XML_BANNER);
                XmlAttribute bannerId = xmlDoc.CreateAttribute(CONST_S_XML_ID);
                bannerId.Value = currentBanner.Id.ToString();
                bannerNode.Attributes.Append(bannerId);
                XmlAttribute bannerImageUrl = xmlDoc.CreateAttribute(CONST_S_XML_IMAGE_URL);
                bannerImageUrl.Value = currentBanner.ImageURL;
                bannerNode.Attributes.Append(bannerImageUrl);

                this.BannersDestinationToXML20(xmlDoc, currentBanner, bannerNode);

                bannersNode.AppendChild(bannerNode);
            }
            rootNode.AppendChild(bannersNode);
        }

        /// <summary>
        /// Each destination URL becomes a destination element listing the seeds of its products,
        /// the shape that ParseAndLinkDestinations and ParseAndLinkBannerProducts read. A
        /// destination with no products is written as an empty element.
        /// </summary>
        private void BannersDestinationToXML20(XmlDocument xmlDoc, PELRIMEXBannerAd currentBanner, XmlNode currentBannerNode)
        {
            XmlNode bannerDestinationNode;
            XmlAttribute bannerDestinationAttrUrl;
            XmlNode bannerDestinationProductNode;
            XmlAttribute bannerDestinationProductAttrSeed;

            foreach (KeyValuePair<string, IList<PELRIMEXProductAd>> currentPair in currentBanner.Destinations)
            {
                bannerDestinationNode = xmlDoc.CreateElement(CONST_S_XML_DESTINATION);
                bannerDestinationAttrUrl = xmlDoc.CreateAttribute(CONST_S_XML_URL);
                bannerDestinationAttrUrl.Value = currentPair.Key;
                bannerDestinationNode.Attributes.Append(bannerDestinationAttrUrl);
                foreach (PELRIMEXProductAd currentProductInBanner in currentPair.Value)
                {
                    bannerDestinationProductNode = xmlDoc.CreateElement(CONST_S_XML_PRODUCT);
                    bannerDestinationProductAttrSeed = xmlDoc.CreateAttribute(CONST_S_XML_SEED);
                    bannerDestinationProductAttrSeed.Value = currentProductInBanner.Seed.ToString();
                    bannerDestinationProductNode.Attributes.Append(bannerDestinationProductAttrSeed);
                    bannerDestinationNode.AppendChild(bannerDestinationProductNode);
                }
                currentBannerNode.AppendChild(bannerDestinationNode);
            }
        }

        /// <summary>
        /// Writes every ad in this.Ads, whether or not any session uses it. Dates use invariant
        /// culture, and the bools are written as True or False, which bool.TryParse reads back.
        /// </summary>
        private void AdsToXML20(XmlDocument xmlDoc, XmlNode rootNode)
        {
            XmlNode adsNode = xmlDoc.CreateElement(CONST_S_XML_ADS);

            foreach (PELRIMEXAd currentAd in this.Ads)
            {
                XmlNode adNode = xmlDoc.CreateElement(CONST_S_XML_AD);
                XmlAttribute adId = xmlDoc.CreateAttribute(CONST_S_XML_ID);
                adId.Value = currentAd.Id.ToString();
                adNode.Attributes.Append(adId);
                XmlAttribute adName = xmlDoc.CreateAttribute(CONST_S_XML_NAME);
                adName.Value = currentAd.Name;
                adNode.Attributes.Append(adName);
                XmlAttribute adBreak = xmlDoc.CreateAttribute(CONST_S_XML_BREAK);
                adBreak.Value = currentAd.Break.ToString();
                adNode.Attributes.Append(adBreak);
                XmlAttribute adRuntime = xmlDoc.CreateAttribute(CONST_S_XML_RUNTIME);
                adRuntime.Value = currentAd.Runtime.ToString();
                adNode.Attributes.Append(adRuntime);
                XmlAttribute adRelease = xmlDoc.CreateAttribute(CONST_S_XML_RELEASE);
                adRelease.Value = currentAd.Release.ToString(CultureInfo.InvariantCulture);
                adNode.Attributes.Append(adRelease);
                XmlAttribute adDeadline = xmlDoc.CreateAttribute(CONST_S_XML_DEADLINE);
                adDeadline.Value = currentAd.Deadline.ToString(CultureInfo.InvariantCulture);
                adNode.Attributes.Append(adDeadline);
                XmlAttribute adEnabled = xmlDoc.CreateAttribute(CONST_S_XML_ENABLED);
                adEnabled.Value = currentAd.Enabled.ToString();
                adNode.Attributes.Append(adEnabled);
                XmlAttribute adFullScreen = xmlDoc.CreateAttribute(CONST_S_XML_FULLSCREEN);
                adFullScreen.Value = currentAd.FullScreen.ToString();
                adNode.Attributes.Append(adFullScreen);

                this.AdBannerToXML20(xmlDoc, currentAd, adNode);

                adsNode.AppendChild(adNode);
            }
            rootNode.AppendChild(adsNode);
        }

        /// <summary>
        /// Each ad's banner is written with its id plus the per-ad runtime, sizes and sortIndex.
        /// These are exactly the fields ParseAndLinkAdBanners takes from an ad's banner element,
        /// while the image and destinations come from the package-level banner with that id.
        /// </summary>
        private void AdBannerToXML20(XmlDocument xmlDoc, PELRIMEXAd currentAd, XmlNode currentAdNode)
        {
            XmlNode bannerNode;
            XmlAttribute bannerAttrId;
            XmlAttribute bannerAttrRuntime;
            XmlAttribute bannerAttrHorizontalSize;
            XmlAttribute bannerAttrVerticalSize;
            XmlAttribute bannerAttrSortIndex;
            foreach (PELRIMEXBannerAd currentBanner in currentAd.Banners)
            {
                bannerNode = xmlDoc.CreateElement(CONST_S_XML_BANNER);
                bannerAttrId = xmlDoc.CreateAttribute(CONST_S_XML_ID);
                bannerAttrId.Value = currentBanner.Id.ToString();
                bannerNode.Attributes.Append(bannerAttrId);
                bannerAttrRuntime = xmlDoc.CreateAttribute(CONST_S_XML_RUNTIME);
                bannerAttrRuntime.Value = currentBanner.Runtime.ToString();
                bannerNode.Attributes.Append(bannerAttrRuntime);
                bannerAttrHorizontalSize = xmlDoc.CreateAttribute(CONST_S_XML_HORIZONTAL_SIZE);
                bannerAttrHorizontalSize.Value = currentBanner.HorizontalSize.ToString();
                bannerNode.Attributes.Append(bannerAttrHorizontalSize);
                bannerAttrVerticalSize = xmlDoc.CreateAttribute(CONST_S_XML_VERTICAL_SIZE);
                bannerAttrVerticalSize.Value = currentBanner.VerticalSize.ToString();
                bannerNode.Attributes.Append(bannerAttrVerticalSize);
                bannerAttrSortIndex = xmlDoc.CreateAttribute(CONST_S_XML_SORT_INDEX);
                bannerAttrSortIndex.Value = currentBanner.SortIndex.ToString();
                bannerNode.Attributes.Append(bannerAttrSortIndex);

                currentAdNode.AppendChild(bannerNode);
            }
        }

        /// <summary>
        /// The sessions element carries the session list's break and id, and each session carries
        /// its id and name. ParseSessions reads the same attributes.
        /// </summary>
        private void SessionToXML20(XmlDocument xmlDoc, XmlNode rootNode)
        {
            XmlNode sessionsNode = xmlDoc.CreateElement(CONST_S_XML_SESSIONS);
            XmlAttribute sessionsNodeBreak = xmlDoc.CreateAttribute(CONST_S_XML_BREAK);
            sessionsNodeBreak.Value = this.Sessions.Break.ToString();
            sessionsNode.Attributes.Append(sessionsNodeBreak);
            XmlAttribute sessionsNodeId = xmlDoc.CreateAttribute(CONST_S_XML_ID);
            sessionsNodeId.Value = this.Sessions.Id.ToString();
            sessionsNode.Attributes.Append(sessionsNodeId);

            XmlNode sessionNode;
            XmlAttribute sessionAttrId;
            XmlAttribute sessionAttrName;
            foreach (PELRIMEXSessionAd currentSession in this.Sessions.SessionAds)
            {
                sessionNode = xmlDoc.CreateElement(CONST_S_XML_SESSION);
                sessionAttrId = xmlDoc.CreateAttribute(CONST_S_XML_ID);
                sessionAttrId.Value = currentSession.Id.ToString();
                sessionNode.Attributes.Append(sessionAttrId);
                sessionAttrName = xmlDoc.CreateAttribute(CONST_S_XML_NAME);
                sessionAttrName.Value = currentSession.Name;
                sessionNode.Attributes.Append(sessionAttrName);
                this.AdSessionToXML20(xmlDoc, currentSession, sessionNode);

                sessionsNode.AppendChild(sessionNode);
            }
            rootNode.AppendChild(sessionsNode);
        }

        /// <summary>
        /// Each dictionary entry becomes an ad element whose id is the entry key, followed by one
        /// product element per linked seed.
        /// </summary>
        private void AdSessionToXML20(XmlDocument xmlDoc, PELRIMEXSessionAd currentSession, XmlNode currentSessionNode)
        {
            XmlNode sessionAdNode;
            XmlAttribute sessionAdAttrId;
            XmlNode sessionAdProductNode;
            XmlAttribute sessionAdProductAttrSeed;
            foreach (KeyValuePair<long, IList<PELRIMEXProductAd>> currentPair in currentSession.Ads)
            {
                sessionAdNode = xmlDoc.CreateElement(CONST_S_XML_AD);
                sessionAdAttrId = xmlDoc.CreateAttribute(CONST_S_XML_ID);
                sessionAdAttrId.Value = currentPair.Key.ToString();
                sessionAdNode.Attributes.Append(sessionAdAttrId);
                foreach (PELRIMEXProductAd currentProductInBanner in currentPair.Value)
                {
                    sessionAdProductNode = xmlDoc.CreateElement(CONST_S_XML_PRODUCT);
                    sessionAdProductAttrSeed = xmlDoc.CreateAttribute(CONST_S_XML_SEED);
                    sessionAdProductAttrSeed.Value = currentProductInBanner.Seed.ToString();
                    sessionAdProductNode.Attributes.Append(sessionAdProductAttrSeed);
                    sessionAdNode.AppendChild(sessionAdProductNode);
                }
                currentSessionNode.AppendChild(sessionAdNode);
            }
        }
        #endregion

        #region XML Parse

        /// <summary>
        /// A folder takes precedence over a file check. A path that is neither is silently ignored,
        /// and then nothing is parsed.
        /// </summary>
        private void ParsePath(string fullPath)
        {
            if (Directory.Exists(fullPath))
            {
                // Only the top folder is searched. Every matching file is parsed into this same
                // instance, so the lists accumulate, and the order of the returned files decides
                // which file's id and release time remain.
                string[] files = Directory.GetFiles(fullPath, "*.xml");
                foreach (string currentFile in files)
                {
                    this.ParseFile(Path.Combine(fullPath, currentFile));
                }
            }
            else if (File.Exists(fullPath))
            {
                this.ParseFile(fullPath);
            }
        }

        /// <summary>
        /// Returns false when the root is not dataPackage or when reading throws. The return value
        /// is not used by ParsePath.
        /// </summary>
        private bool ParseFile(string fullPath)
        {
            try
            {
                XmlDocument xmlDocument = new XmlDocument();
                // With no resolver, loading does not fetch external DTDs or entities referenced by
                // the file.
                xmlDocument.XmlResolver = null;
                xmlDocument.Load(fullPath);
                // On the document node this path selects the root element only when its name is
                // dataPackage.
                XmlNode rootNode = xmlDocument.SelectSingleNode(CONST_S_XML_DATA_PACKAGE);

                if (rootNode == null)
                {
                    return false;
                }

                // These assignments replace any values from previously parsed files.
                this.Id = this.ReadIdStrAttribute(rootNode);
                this.Released = this.ReadReleasedAttribute(rootNode);
                // The order of these calls matters. Banners, ads and sessions resolve product
                // seeds against this.Products, and ads resolve banner ids against
                // this.Banners. Moving ParseProducts or ParseBanners later would silently drop
                // those links, because unresolved references are skipped rather than reported.
                this.ParseProducts(rootNode);
                this.ParseBanners(rootNode);
                this.ParseAds(rootNode);
                this.ParseSessions(rootNode);

                return true;
            }
            catch (Exception ex)
            {
                // Anything already added before the exception stays in the lists. For example,
                // products parsed before a duplicate destination URL threw are kept.
                PELRIMEX.Core.Services.ServiceLoggerAncestor.TryLogMessage("*** ERROR trying to read XML Advertising. See details below.");
                PELRIMEX.Core.Services.ServiceLoggerAncestor.TryLogError(ex);
                return false;
            }
        }

        /// <summary>
        /// Each child node of products becomes one product. No duplicate check is made against
        /// products from other files, so seeds can repeat across files.
        /// </summary>
        private void ParseProducts(XmlNode node)
        {
            XmlNode productsNode = node.SelectSingleNode(CONST_S_XML_PRODUCTS);
            if (productsNode != null)
            {
                PELRIMEXProductAd productAd;
                foreach (XmlNode currenctProduct in productsNode)
                {
                    productAd = new PELRIMEXProductAd();
                    productAd.Name = this.ReadNameAttribute(currenctProduct);
                    productAd.Seed = this.ReadSeedAttribute(currenctProduct);
                    productAd.Term = this.ReadTermAttribute(currenctProduct);
                    this.Products.Add(productAd);
                }
            }
        }

        /// <summary>
        /// Must run after ParseProducts, because each destination resolves its product seeds
        /// against this.Products.
        /// </summary>
        private void ParseBanners(XmlNode node)
        {
            XmlNode banners = node.SelectSingleNode(CONST_S_XML_BANNERS);
            if (banners != null)
            {
                PELRIMEXBannerAd currentBanner;
                foreach (XmlNode currentNode in banners)
                {
                    currentBanner = new PELRIMEXBannerAd();
                    currentBanner.Id = this.ReadIdAttribute(currentNode);
                    currentBanner.ImageURL = this.ReadImageURLAttribute(currentNode);
                    // Destinations are keyed by URL. A repeated URL inside one banner makes
                    // Dictionary.Add throw, which ParseFile catches, abandoning the rest of that
                    // file.
                    currentBanner.Destinations = this.ParseAndLinkDestinations(currentNode);
                    this.Banners.Add(currentBanner);
                }
            }
        }

        /// <summary>
        /// Must run after ParseBanners, because ad banners are copies of package banners found by
        /// id. A missing release or deadline becomes the current time, and a missing enabled or
        /// fullscreen becomes false.
        /// </summary>
        private void ParseAds(XmlNode node)
        {
            XmlNode ads = node.SelectSingleNode(CONST_S_XML_ADS);
            if (ads != null)
            {
                PELRIMEXAd currentAd;
                foreach (XmlNode currentNode in ads)
                {
                    currentAd = new PELRIMEXAd();
                    currentAd.Id = this.ReadIdAttribute(currentNode);
                    currentAd.Name = this.ReadNameAttribute(currentNode);
                    currentAd.Break = this.ReadBreakAttribute(currentNode);
                    currentAd.Runtime = this.ReadRuntimeAttribute(currentNode);
                    currentAd.Release = this.ReadReleaseAttribute(currentNode);
                    currentAd.Deadline = this.ReadDeadlineAttribute(currentNode);
                    currentAd.Enabled = this.ReadEnabledAttribute(currentNode);
                    currentAd.FullScreen = this.ReadFullscreenAttribute(currentNode);
                    // The banner children are matched to package banners by id and copied.
                    // Unmatched ids are dropped.
                    currentAd.Banners = this.ParseAndLinkAdBanners(currentNode);
                    this.Ads.Add(currentAd);
                }
            }
        }

        /// <summary>
        /// Break and Id are overwritten by each parsed file's sessions element. The sessions from
        /// all files are added to the one shared list.
        /// </summary>
        private void ParseSessions(XmlNode node)
        {
            XmlNode sessions = node.SelectSingleNode(CONST_S_XML_SESSIONS);
            if (sessions != null)
            {
                this.Sessions.Break = this.ReadBreakAttribute(sessions);
                this.Sessions.Id = this.ReadIdAttribute(sessions);
                PELRIMEXSessionAd currentSession;
                foreach (XmlNode currentNode in sessions)
                {
                    currentSession = new PELRIMEXSessionAd();
                    currentSession.Id = this.ReadIdAttribute(currentNode);
                    currentSession.Name = this.ReadNameAttribute(currentNode);
                    currentSession.Ads = this.ParseAndLinkSessionAds(currentNode);
                    this.Sessions.Add(currentSession);
                }
            }
        }

        /// <summary>
        /// A destination without a URL attribute is stored under the empty string.
        /// </summary>
        private IDictionary<string, IList<PELRIMEXProductAd>> ParseAndLinkDestinations(XmlNode node)
        {
            IDictionary<string, IList<PELRIMEXProductAd>> destinations = new Dictionary<string, IList<PELRIMEXProductAd>>();
            XmlNodeList destinationList = node.SelectNodes(CONST_S_XML_DESTINATION);
            foreach (XmlNode currentDestination in destinationList)
            {
                string url = this.ReadURLAttribute(currentDestination);
                IList<PELRIMEXProductAd> products = this.ParseAndLinkBannerProducts(currentDestination);
                destinations.Add(url, products);
            }
            return destinations;
        }

        /// <summary>
        /// Only product children are selected, and each seed resolves to the first matching
        /// product. Seeds with no product are dropped, so a destination can end up with an empty
        /// list.
        /// </summary>
        private IList<PELRIMEXProductAd> ParseAndLinkBannerProducts(XmlNode node)
        {
            IList<PELRIMEXProductAd> products = new List<PELRIMEXProductAd>();
            XmlNodeList productList = node.SelectNodes(CONST_S_XML_PRODUCT);
            PELRIMEXProductAd currentProduct;
            foreach (XmlNode currentProductNode in productList)
            {
                int seed = this.ReadSeedAttribute(currentProductNode);
                currentProduct = this.Products.FirstOrDefault(p => p.Seed == seed);
                if (currentProduct != null)
                {
                    products.Add(currentProduct);
                }
            }
            return products;
        }

        /// <summary>
        /// Each ad gets its own copy of the referenced banner, so that Runtime, sizes and SortIndex
        /// can differ per ad. Banner ids with no match in this.Banners are skipped.
        /// </summary>
        private IList<PELRIMEXBannerAd> ParseAndLinkAdBanners(XmlNode node)
        {
            IList<PELRIMEXBannerAd> banners = new List<PELRIMEXBannerAd>();
            XmlNodeList bannerList = node.SelectNodes(CONST_S_XML_BANNER);
            PELRIMEXBannerAd currentBanner;
            PELRIMEXBannerAd currentAdBanner;
            foreach (XmlNode currentBannerNode in bannerList)
            {
                // A missing or non-numeric id reads as -1 and matches only a package banner whose
                // id also read as -1.
                long id = this.ReadIdAttribute(currentBannerNode);
                currentBanner = this.Banners.FirstOrDefault(b => b.Id == id);
                if (currentBanner != null)
                {
                    currentAdBanner = new PELRIMEXBannerAd(currentBanner);
                    currentAdBanner.Runtime = this.ReadRuntimeAttribute(currentBannerNode);
                    currentAdBanner.HorizontalSize = this.ReadHorizontalSizeAttribute(currentBannerNode);
                    currentAdBanner.VerticalSize = this.ReadVerticalSizeAttribute(currentBannerNode);
                    currentAdBanner.SortIndex = this.ReadSortIndexAttribute(currentBannerNode);
                    banners.Add(currentAdBanner);
                }
            }
            return banners;
        }

        /// <summary>
        /// Keys are ad ids. A duplicate ad id within one session throws from Dictionary.Add,
        /// and a missing id becomes key -1.
        /// </summary>
        private IDictionary<long, IList<PELRIMEXProductAd>> ParseAndLinkSessionAds(XmlNode node)
        {
            IDictionary<long, IList<PELRIMEXProductAd>> sessionAds = new Dictionary<long, IList<PELRIMEXProductAd>>();
            XmlNodeList adList = node.SelectNodes(CONST_S_XML_AD);
            foreach (XmlNode currentAd in adList)
            {
                sessionAds.Add(this.ReadIdAttribute(currentAd), this.ParseAndLinkAdProducts(currentAd));
            }
            return sessionAds;
        }

        /// <summary>
        /// Works like ParseAndLinkBannerProducts: seeds resolve to the first matching product, and
        /// unresolved seeds are skipped. BuildAdList later tests these lists by seed.
        /// </summary>
        private IList<PELRIMEXProductAd> ParseAndLinkAdProducts(XmlNode node)
        {
            IList<PELRIMEXProductAd> products = new List<PELRIMEXProductAd>();
            XmlNodeList productList = node.SelectNodes(CONST_S_XML_PRODUCT);
            PELRIMEXProductAd currentProduct;
            foreach (XmlNode currentProductNode in productList)
            {
                int seed = this.ReadSeedAttribute(currentProductNode);
                currentProduct = this.Products.FirstOrDefault(p => p.Seed == seed);
                if (currentProduct != null)
                {
                    products.Add(currentProduct);
                }
            }
            return products;
        }

        #region Read Attributes

        /// <summary>
        /// Numeric id used for banners, ads and sessions. The package id is read as text by
        /// ReadIdStrAttribute instead.
        /// </summary>
        private long ReadIdAttribute(XmlNode node)
        {
            return this.ReadLongAttribute(node, CONST_S_XML_ID);
        }

        private string ReadIdStrAttribute(XmlNode node)
        {
            return this.ReadStringAttribute(node, CONST_S_XML_ID);
        }

        private string ReadNameAttribute(XmlNode node)
        {
            return this.ReadStringAttribute(node, CONST_S_XML_NAME);
        }

        private string ReadTermAttribute(XmlNode node)
        {
            return this.ReadStringAttribute(node, CONST_S_XML_TERM);
        }

        private string ReadImageURLAttribute(XmlNode node)
        {
            return this.ReadStringAttribute(node, CONST_S_XML_IMAGE_URL);
        }

        private string ReadURLAttribute(XmlNode node)
        {
            return this.ReadStringAttribute(node, CONST_S_XML_URL);
        }

        private int ReadHorizontalSizeAttribute(XmlNode node)
        {
            return this.ReadIntAttribute(node, CONST_S_XML_HORIZONTAL_SIZE);
        }

        private int ReadVerticalSizeAttribute(XmlNode node)
        {
            return this.ReadIntAttribute(node, CONST_S_XML_VERTICAL_SIZE);
        }

        private int ReadSortIndexAttribute(XmlNode node)
        {
            return this.ReadIntAttribute(node, CONST_S_XML_SORT_INDEX);
        }

        private int ReadBreakAttribute(XmlNode node)
        {
            return this.ReadIntAttribute(node, CONST_S_XML_BREAK);
        }

        private int ReadSeedAttribute(XmlNode node)
        {
            return this.ReadIntAttribute(node, CONST_S_XML_SEED);
        }

        private int ReadRuntimeAttribute(XmlNode node)
        {
            return this.ReadIntAttribute(node, CONST_S_XML_RUNTIME);
        }

        private DateTime ReadReleasedAttribute(XmlNode node)
        {
            return this.ReadDateTimeAttribute(node, CONST_S_XML_RELEASED);
        }

        private DateTime ReadReleaseAttribute(XmlNode node)
        {
            return this.ReadDateTimeAttribute(node, CONST_S_XML_RELEASE);
        }

        private DateTime ReadDeadlineAttribute(XmlNode node)
        {
            return this.ReadDateTimeAttribute(node, CONST_S_XML_DEADLINE);
        }

        private bool ReadEnabledAttribute(XmlNode node)
        {
            return this.ReadBoolAttribute(node, CONST_S_XML_ENABLED);
        }

        private bool ReadFullscreenAttribute(XmlNode node)
        {
            return this.ReadBoolAttribute(node, CONST_S_XML_FULLSCREEN);
        }

        /// <summary>
        /// A missing attribute yields the empty string, while an attribute present but empty also
        /// yields the empty string.
        /// </summary>
        private string ReadStringAttribute(XmlNode node, string attributeName)
        {
            XmlAttribute attribute = node.Attributes[attributeName];
            if (attribute != null)
            {
                return attribute.Value;
            }
            return string.Empty;
        }

        /// <summary>
        /// A missing or unparsable value yields -1.
        /// </summary>
        private double ReadDoubleAttribute(XmlNode node, string attributeName)
        {
            XmlAttribute attribute = node.Attributes[attributeName];
            double value;
            if (attribute != null && double.TryParse(attribute.Value, out value))
            {
                return value;
            }
            return -1d;
        }

        /// <summary>
        /// A missing attribute, or one that does not parse, yields -1. Several unreadable ids
        /// therefore all become -1 and can match each other during linking.
        /// </summary>
        private long ReadLongAttribute(XmlNode node, string attributeName)
        {
            XmlAttribute attribute = node.Attributes[attributeName];
            long value;
            if (attribute != null && long.TryParse(attribute.Value, out value))
            {
                return value;
            }
            return -1L;
        }

        /// <summary>
        /// Values outside the int range fail TryParse, so 3000000000 reads as -1, the same as a
        /// missing attribute.
        /// </summary>
        private int ReadIntAttribute(XmlNode node, string attributeName)
        {
            XmlAttribute attribute = node.Attributes[attributeName];
            int value;
            if (attribute != null && int.TryParse(attribute.Value, out value))
            {
                return value;
            }
            return -1;
        }

        /// <summary>
        /// Parses with invariant culture and treats times without a zone as local. A missing or
        /// unreadable value yields the current time, so the result depends on when parsing runs.
        /// </summary>
        private DateTime ReadDateTimeAttribute(XmlNode node, string attributeName)
        {
            XmlAttribute attribute = node.Attributes[attributeName];
            if (attribute != null)
            {
                DateTime time;
                string value = attribute.Value;
                if (DateTime.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out time))
                {
                    return time;
                }
            }
            return DateTime.Now;
        }

        /// <summary>
        /// Accepts true or false in any letter case, such as True. Anything else, including 1 or
        /// yes, yields false.
        /// </summary>
        private bool ReadBoolAttribute(XmlNode node, string attributeName)
        {
            XmlAttribute attribute = node.Attributes[attributeName];
            if (attribute != null)
            {
                bool value;
                string text = attribute.Value;
                if (bool.TryParse(text, out value))
                {
                    return value;
                }
            }
            return false;
        }
        #endregion

        #endregion

        #endregion
    }
}
