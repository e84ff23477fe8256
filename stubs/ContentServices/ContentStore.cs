// Replacement for the content library's online servers: the content they hold, read from one store
// folder on each call.
//   users.xml                  the accounts of the sign-in stand-in: <user id email name password/>
//   library/                   the content library, in the layout 008 reads (author.xml, <library>/Common)
//   files/                     the packages the file servers hand out, as the downloaders ask for them
//                              (<author>/<library>/Common.tar.gz, .../Prices.tar.gz, .../Graphics/*.tar.gz,
//                              <author>/Textures.tar.gz, <author>/TextureGraphics/*.tar.gz,
//                              <author>/<major.minor>/<platform>/<module file>, ContentCommunityPublic/...)
//   features/                  the feature messages: <feature>.<culture>.html or <feature>.html
//   products.xml               the product releases: <product key><release version/></product>
//   ads/offers.xml             the advertising package
//   renders/, typicalrenders/  one folder per render request, holding its result images
//   mail/                      the mail sent, one .eml file each
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using PELRIMEX.Common.Interface;

namespace ContentServices
{
    public class ContentStore
    {
        #region Fields

        private readonly string _sFolder;

        #endregion

        #region Constructors

        public ContentStore(string sFolder)
        {
            _sFolder = Path.GetFullPath(sFolder);
            Directory.CreateDirectory(LibraryFolder);
            Directory.CreateDirectory(FilesFolder);
        }

        #endregion

        #region Properties

        public string Folder
        {
            get { return _sFolder; }
        }

        public string LibraryFolder
        {
            get { return Path.Combine(_sFolder, "library"); }
        }

        public string FilesFolder
        {
            get { return Path.Combine(_sFolder, "files"); }
        }

        public string MailFolder
        {
            get { return Path.Combine(_sFolder, "mail"); }
        }

        #endregion

        #region Users

        /// <summary>
        /// The account with this e-mail and password, or null.
        /// </summary>
        public StoreUser FindUser(string sEmail, string sPassword)
        {
            string sUsers = Path.Combine(_sFolder, "users.xml");
            if (!File.Exists(sUsers))
                return null;

            return XDocument.Load(sUsers).Root.Elements("user")
                .Where(objUser => string.Equals((string)objUser.Attribute("email"), sEmail, StringComparison.OrdinalIgnoreCase) && (string)objUser.Attribute("password") == sPassword)
                .Select(objUser => new StoreUser((int)objUser.Attribute("id"), (string)objUser.Attribute("email"), (string)objUser.Attribute("name")))
                .FirstOrDefault();
        }

        /// <summary>
        /// Adds an account to users.xml.
        /// </summary>
        public void AddUser(int iID, string sEmail, string sName, string sPassword)
        {
            string sUsers = Path.Combine(_sFolder, "users.xml");
            XDocument objDocument = File.Exists(sUsers) ? XDocument.Load(sUsers) : new XDocument(new XElement("users"));
            objDocument.Root.Add(new XElement("user", new XAttribute("id", iID), new XAttribute("email", sEmail), new XAttribute("name", sName), new XAttribute("password", sPassword)));
            objDocument.Save(sUsers);
        }

        #endregion

        #region Content library

        public List<StoreAuthor> LoadAuthors()
        {
            List<StoreAuthor> lstAuthors = new List<StoreAuthor>();
            foreach (string sAuthorFolder in Directory.GetDirectories(LibraryFolder).OrderBy(s => s, StringComparer.Ordinal))
            {
                string sAuthorXml = Path.Combine(sAuthorFolder, "author.xml");
                if (!File.Exists(sAuthorXml))
                    continue;

                XElement objAuthorElement = XDocument.Load(sAuthorXml).Root;
                StoreAuthor objAuthor = new StoreAuthor((string)objAuthorElement.Attribute("number"), (string)objAuthorElement.Attribute("name"));
                foreach (string sLibraryFolder in Directory.GetDirectories(sAuthorFolder).OrderBy(s => s, StringComparer.Ordinal))
                {
                    string sLibraryXml = Path.Combine(sLibraryFolder, "Common", "library.xml");
                    if (File.Exists(sLibraryXml))
                        objAuthor.Libraries.Add(LoadLibrary(objAuthor, sLibraryXml));
                }
                lstAuthors.Add(objAuthor);
            }

            // Items are numbered in the order of authors, libraries and part numbers.
            int iID = 0;
            foreach (StoreProduct objProduct in lstAuthors.SelectMany(objAuthor => objAuthor.Libraries).SelectMany(objLibrary => objLibrary.Products))
                objProduct.ID = ++iID;

            return lstAuthors;
        }

        public IEnumerable<StoreProduct> LoadProducts()
        {
            return LoadAuthors().SelectMany(objAuthor => objAuthor.Libraries).SelectMany(objLibrary => objLibrary.Products);
        }

        public StoreLibrary FindLibrary(string sAuthorNumber, string sLibraryNumber)
        {
            return LoadAuthors().Where(objAuthor => objAuthor.Number == sAuthorNumber)
                .SelectMany(objAuthor => objAuthor.Libraries).FirstOrDefault(objLibrary => objLibrary.Number == sLibraryNumber);
        }

        private StoreLibrary LoadLibrary(StoreAuthor objAuthor, string sLibraryXml)
        {
            XElement objLibraryElement = XDocument.Load(sLibraryXml).Root;
            StoreLibrary objLibrary = new StoreLibrary(objAuthor, (string)objLibraryElement.Attribute("number"), (string)objLibraryElement.Attribute("name"),
                (string)objLibraryElement.Attribute("desc") ?? string.Empty, (string)objLibraryElement.Attribute("version") ?? string.Empty);
            Dictionary<string, string> mapClasses = objLibraryElement.Descendants("class")
                .ToDictionary(objClass => (string)objClass.Attribute("number"), objClass => (string)objClass.Attribute("name"));

            string sPackage = Path.Combine(FilesFolder, objAuthor.Number, objLibrary.Number, "Common.tar.gz");
            objLibrary.MetadataLength = File.Exists(sPackage) ? new FileInfo(sPackage).Length : 0;

            string sProducts = Path.Combine(Path.GetDirectoryName(sLibraryXml), "products");
            if (!Directory.Exists(sProducts))
                return objLibrary;

            foreach (XElement objElement in Directory.GetFiles(sProducts, "*.xml").SelectMany(sFile => XDocument.Load(sFile).Root.Elements("product")))
            {
                string sClass;
                mapClasses.TryGetValue((string)objElement.Attribute("class") ?? string.Empty, out sClass);
                StoreProduct objProduct = new StoreProduct(objLibrary, (string)objElement.Attribute("pn"), (string)objElement.Attribute("desc") ?? string.Empty, sClass ?? string.Empty,
                    (string)objElement.Attribute("tags") ?? string.Empty, objElement.Elements("image").Count());
                foreach (XElement objGraphic in objElement.Elements())
                {
                    string sFile = (string)objGraphic.Attribute("file");
                    if (sFile == null)
                        continue;
                    long lSize = (long?)objGraphic.Attribute("size") ?? 0;
                    bool b3D = (bool?)objGraphic.Attribute("is3d") ?? false;
                    switch (objGraphic.Name.LocalName)
                    {
                        case "dwg": objProduct.Graphics.Add(new StoreGraphic(b3D ? StoreGraphic.DWG3D : StoreGraphic.DWG2D, sFile, lSize)); break;
                        case "rfa": objProduct.Graphics.Add(new StoreGraphic(StoreGraphic.RFA, sFile, lSize)); break;
                        case "rvt": objProduct.Graphics.Add(new StoreGraphic(StoreGraphic.RVT, sFile, lSize)); break;
                        case "skp": objProduct.Graphics.Add(new StoreGraphic(b3D ? StoreGraphic.SKP3D : StoreGraphic.SKP2D, sFile, lSize)); break;
                    }
                }
                objLibrary.Products.Add(objProduct);
            }
            objLibrary.Products.Sort((objA, objB) => string.CompareOrdinal(objA.PartNumber, objB.PartNumber));
            return objLibrary;
        }

        #endregion

        #region Files

        /// <summary>
        /// Makes the packages of the content library, in the folders the downloaders ask for: per
        /// library Common.tar.gz (its Common folder and author.xml), Prices.tar.gz (Extended/prices)
        /// and one Graphics/&lt;file&gt;.tar.gz per graphic; per author Textures.tar.gz
        /// (Extended/Textures) and one TextureGraphics/&lt;image&gt;.tar.gz per texture image.
        /// </summary>
        public void Pack()
        {
            foreach (string sAuthorFolder in Directory.GetDirectories(LibraryFolder))
            {
                string sAuthor = Path.GetFileName(sAuthorFolder);
                string sAuthorFiles = Path.Combine(FilesFolder, sAuthor);
                PackFolder(Path.Combine(sAuthorFiles, "Textures.tar.gz"), Path.Combine(sAuthorFolder, "Extended", "Textures"), null);
                PackFiles(Path.Combine(sAuthorFiles, "TextureGraphics"), Path.Combine(sAuthorFolder, "Extended", "TexturesGraphics"));
                foreach (string sLibraryFolder in Directory.GetDirectories(sAuthorFolder).Where(s => Directory.Exists(Path.Combine(s, "Common"))))
                {
                    string sLibraryFiles = Path.Combine(sAuthorFiles, Path.GetFileName(sLibraryFolder));
                    PackFolder(Path.Combine(sLibraryFiles, "Common.tar.gz"), Path.Combine(sLibraryFolder, "Common"), new[] { Path.Combine(sAuthorFolder, "author.xml") });
                    PackFolder(Path.Combine(sLibraryFiles, "Prices.tar.gz"), Path.Combine(sLibraryFolder, "Extended", "prices"), null);
                    PackFiles(Path.Combine(sLibraryFiles, "Graphics"), Path.Combine(sLibraryFolder, "Graphics"));
                }
            }
        }

        private static void PackFolder(string sPackage, string sFolder, string[] arrExtraFiles)
        {
            if (!Directory.Exists(sFolder))
                return;
            Directory.CreateDirectory(Path.GetDirectoryName(sPackage));
            new Compressor().CompressFolder(sPackage, sFolder, arrExtraFiles);
        }

        private static void PackFiles(string sPackagesFolder, string sFolder)
        {
            if (!Directory.Exists(sFolder))
                return;
            Directory.CreateDirectory(sPackagesFolder);
            foreach (string sFile in Directory.GetFiles(sFolder))
                new Compressor().CompressFiles(Path.Combine(sPackagesFolder, Path.ChangeExtension(Path.GetFileName(sFile), "tar.gz")), new[] { sFile });
        }

        /// <summary>
        /// The full path of a file under the store folder, or null when the path leaves the folder
        /// or the file is missing.
        /// </summary>
        public string GetFile(string sRelativePath)
        {
            string sPath = Path.GetFullPath(Path.Combine(_sFolder, sRelativePath.Replace('\\', '/').TrimStart('/')));
            if (!sPath.StartsWith(_sFolder + Path.DirectorySeparatorChar, StringComparison.Ordinal))
                return null;
            return File.Exists(sPath) ? sPath : null;
        }

        /// <summary>
        /// The module file of an author for a product version and platform: the first file of
        /// files/&lt;author&gt;/&lt;major.minor&gt;/&lt;platform&gt;/, or null.
        /// </summary>
        public string GetModuleFile(string sAuthorNumber, string sMajorMinorBase, int iPlatformID)
        {
            string sFolder = Path.Combine(FilesFolder, sAuthorNumber ?? string.Empty, sMajorMinorBase ?? string.Empty, iPlatformID.ToString());
            if (!Directory.Exists(sFolder))
                return null;
            return Directory.GetFiles(sFolder).OrderBy(s => s, StringComparer.Ordinal).FirstOrDefault();
        }

        /// <summary>
        /// The version written in a module file (Major.Minor.Build.Revision), as the add-in reads
        /// it from its own copy.
        /// </summary>
        public static string GetFileVersion(string sFile)
        {
            return FileVersionInfo.GetVersionInfo(sFile).FileVersion;
        }

        /// <summary>
        /// The releases of a product newer than a version.
        /// </summary>
        public List<string> GetReleasesAfter(string sProductKey, string sVersion)
        {
            string sProducts = Path.Combine(_sFolder, "products.xml");
            if (!File.Exists(sProducts))
                return new List<string>();

            Version objVersion;
            Version.TryParse(sVersion ?? string.Empty, out objVersion);
            return XDocument.Load(sProducts).Root.Elements("product")
                .Where(objProduct => string.Equals((string)objProduct.Attribute("key"), sProductKey, StringComparison.OrdinalIgnoreCase))
                .SelectMany(objProduct => objProduct.Elements("release"))
                .Select(objRelease => (string)objRelease.Attribute("version"))
                .Where(sRelease => objVersion == null || new Version(sRelease) > objVersion)
                .ToList();
        }

        #endregion
    }

    public class StoreUser
    {
        public StoreUser(int iID, string sEmail, string sName)
        {
            ID = iID;
            Email = sEmail;
            Name = sName;
        }

        public int ID { get; private set; }
        public string Email { get; private set; }
        public string Name { get; private set; }
    }

    public class StoreAuthor
    {
        public StoreAuthor(string sNumber, string sName)
        {
            Number = sNumber;
            Name = sName;
            Libraries = new List<StoreLibrary>();
        }

        public string Number { get; private set; }
        public string Name { get; private set; }
        public List<StoreLibrary> Libraries { get; private set; }
    }

    public class StoreLibrary
    {
        public StoreLibrary(StoreAuthor objAuthor, string sNumber, string sName, string sDescription, string sVersion)
        {
            Author = objAuthor;
            Number = sNumber;
            Name = sName;
            Description = sDescription;
            Version = sVersion;
            Products = new List<StoreProduct>();
        }

        public StoreAuthor Author { get; private set; }
        public string Number { get; private set; }
        public string Name { get; private set; }
        public string Description { get; private set; }
        public string Version { get; private set; }
        public long MetadataLength { get; set; }
        public List<StoreProduct> Products { get; private set; }
    }

    public class StoreProduct
    {
        public StoreProduct(StoreLibrary objLibrary, string sPartNumber, string sDescription, string sClassification, string sTags, int iImagesCount)
        {
            Library = objLibrary;
            PartNumber = sPartNumber;
            Description = sDescription;
            Classification = sClassification;
            Tags = sTags;
            ImagesCount = iImagesCount;
            Graphics = new List<StoreGraphic>();
        }

        public int ID { get; set; }
        public StoreLibrary Library { get; private set; }
        public string PartNumber { get; private set; }
        public string Description { get; private set; }
        public string Classification { get; private set; }
        public string Tags { get; private set; }
        public int ImagesCount { get; private set; }
        public List<StoreGraphic> Graphics { get; private set; }

        /// <summary>
        /// The graphic kinds the product has, as the add-in's graphic filter flags.
        /// </summary>
        public int GraphicType
        {
            get { return Graphics.Aggregate(0, (iFlags, objGraphic) => iFlags | objGraphic.Type); }
        }

        public StoreGraphic GetGraphic(int iType)
        {
            return Graphics.FirstOrDefault(objGraphic => objGraphic.Type == iType);
        }

        /// <summary>
        /// The graphic the thumbnail is made from: RFA, RVT, 3D DWG, 2D DWG, 3D SKP, 2D SKP, the
        /// first the product has.
        /// </summary>
        public StoreGraphic MainGraphic
        {
            get
            {
                return new[] { StoreGraphic.RFA, StoreGraphic.RVT, StoreGraphic.DWG3D, StoreGraphic.DWG2D, StoreGraphic.SKP3D, StoreGraphic.SKP2D }
                    .Select(GetGraphic).FirstOrDefault(objGraphic => objGraphic != null);
            }
        }
    }

    public class StoreGraphic
    {
        // The flags of the add-in's SearchGraphicFilter.
        public const int RFA = 0x02;
        public const int DWG2D = 0x04;
        public const int DWG3D = 0x08;
        public const int SKP2D = 0x20;
        public const int SKP3D = 0x40;
        public const int RVT = 0x80;

        public StoreGraphic(int iType, string sFilename, long lFileSize)
        {
            Type = iType;
            Filename = sFilename;
            FileSize = lFileSize;
        }

        public int Type { get; private set; }
        public string Filename { get; private set; }
        public long FileSize { get; private set; }
    }
}
