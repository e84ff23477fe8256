/*
 * Resolves and caches local files for product graphics and thumbnails, and passes classification,
 * product, family and tag queries through to an ILibraryDAO. Graphic files sit under the folder
 * from ServiceManager.GetCurrentLocationLibraryGraphicsPath and are downloaded again through an
 * IDownloadProductGraphic when they are missing, older than the metadata date, or a different
 * size. Thumbnails sit under a shared CommonApplicationData folder, split by author and library
 * number, and are checked by date only. Each instance keeps two HashSets of
 * author/library/filename keys it has already verified, so later calls skip the disk comparison.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PELRIMEX.Core.DAO;
using PELRIMEX.Core.Entities;
using PELRIMEX.Core.Utils;
using PELRIMEX.Core.Utils.IOLongPaths;
using Path = System.IO.Path;
namespace PELRIMEX.Core.Services
{
    public class ProductServices
    {
        /// <summary>
        /// Public identifier for the kind of library item this service handles.
        /// </summary>
        public static readonly string CONST_S_LIBRARY_ITEM_TYPE = "PRODUCT";

        /// <summary>
        /// Key for _lstAlreadyCheckedFiles, built as author number, library number and graphic
        /// filename joined by underscores, e.g. "A1_L2_chair.png".
        /// </summary>
        private const string CONST_S_GRAPHIC_FILE_KEY_FORMAT = "{0}_{1}_{2}";
        /// <summary>
        /// Relative web folder for thumbnails, e.g. author "10" and library "5" give
        /// "10/5/Thumbs/".
        /// </summary>
        private const string CONST_S_ONLINE_THUMB_DIRECTORY_PATH_FORMAT = "{0}/{1}/Thumbs/";
        
        /// <summary>
        /// Machine-wide thumbnail root; GetGraphicThumbRootFolder and GetGraphicThumbFullPath add
        /// author and library subfolders below it.
        /// </summary>
        private static string CONST_S_THUMB_FILE_LOCAL_ROOT_PATH = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "PelreNor", "Common", "Thumbs");
        /// <summary>
        /// Machine-wide render root, split by author and library in the same way by
        /// GetGraphicRenderRootFolder.
        /// </summary>
        private static string CONST_S_RENDER_FILE_LOCAL_ROOT_PATH = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "PelreNor", "Common", "Renders");

        private const string CONST_S_THUMB_FILE_KEY_FORMAT = "{0}_{1}_{2}";
        /// <summary>
        /// Thumbnails always use this extension in place of the graphic's own, locally and online.
        /// </summary>
        private const string CONST_S_THUMB_FILE_EXTENSION = "bmp";

        private ILOCATION _objLocation;
        private ILibraryDAO _objLibraryDAO;
        /// <summary>
        /// Add calls to _lstAlreadyCheckedFiles are made inside a lock on this object.
        /// </summary>
        private readonly object _objAlreadyCheckedFilesLocker = new object();
        /// <summary>
        /// Add calls to _lstAlreadyCheckedPreviewFiles are made inside a lock on this object.
        /// </summary>
        private readonly object _objAlreadyCheckedPreviewLocker = new object();
        /// <summary>
        /// Keys of graphic files already confirmed on disk; a hit on an existing file lets
        /// GetGraphicFileFullPath return at once.
        /// </summary>
        private HashSet<string> _lstAlreadyCheckedFiles;

        /// <summary>
        /// Keys of thumbnails already confirmed as not older than their metadata;
        /// ClearThumbnailCache empties it.
        /// </summary>
        private HashSet<string> _lstAlreadyCheckedPreviewFiles;


        /// <summary>
        /// Builds the web address of a graphic's thumbnail by swapping the extension to bmp and
        /// resolving "author/library/Thumbs/name.bmp" against sBaseWebAddress. Under standard
        /// relative resolution, a base without a trailing slash loses its last path segment.
        /// </summary>
        public static Uri GetOnlineThumbFullPath(string sAuthorNumber, string sLibraryNumber, string sGraphicFilename, string sBaseWebAddress)
        {
            string sThumbnailFileName = Path.ChangeExtension(sGraphicFilename, CONST_S_THUMB_FILE_EXTENSION);
            string sGraphicFolder = string.Format(CONST_S_ONLINE_THUMB_DIRECTORY_PATH_FORMAT, sAuthorNumber, sLibraryNumber);
            string sRelativeUri = sGraphicFolder + sThumbnailFileName;
            Uri objResult = new Uri(new Uri(sBaseWebAddress), sRelativeUri);
            return objResult;
        }

        internal ProductServices(ILOCATION objLocation, ILibraryDAO objLibraryDAO)
        {
            _objLocation = objLocation;
            _objLibraryDAO = objLibraryDAO;
            _lstAlreadyCheckedFiles = new HashSet<string>();
            _lstAlreadyCheckedPreviewFiles = new HashSet<string>();
        }

        public IPRODUCT_CLASSIFICATION GetClassification(string sClassificationNumber, ILIBRARY objLibrary)
        {
            return _objLibraryDAO.GetClassification(sClassificationNumber, objLibrary);
        }

        /// <summary>
        /// Wraps the caller's list in a GenericDualList typed on the editable interface, which is
        /// what the DAO loader accepts.
        /// </summary>
        public void LoadClassifications(IList<IPRODUCT_CLASSIFICATION> lstClassifications, ILIBRARY objLibrary)
        {
            GenericDualList<IEDITABLE_PRODUCT_CLASSIFICATION, IPRODUCT_CLASSIFICATION> lstDual = new GenericDualList<IEDITABLE_PRODUCT_CLASSIFICATION, IPRODUCT_CLASSIFICATION>(lstClassifications);
            _objLibraryDAO.LoadClassifications(lstDual, objLibrary);
        }

        /// <summary>
        /// Same as the overload above, but the DAO loads only classifications under
        /// objParentClassification.
        /// </summary>
        public void LoadClassifications(IList<IPRODUCT_CLASSIFICATION> lstClassifications, ILIBRARY objLibrary, IEDITABLE_PRODUCT_CLASSIFICATION objParentClassification)
        {
            GenericDualList<IEDITABLE_PRODUCT_CLASSIFICATION, IPRODUCT_CLASSIFICATION> lstDual = new GenericDualList<IEDITABLE_PRODUCT_CLASSIFICATION, IPRODUCT_CLASSIFICATION>(lstClassifications);
            _objLibraryDAO.LoadClassifications(lstDual, objLibrary, objParentClassification);
        }

        /// <summary>
        /// Both bounds are converted to UTC before reaching the DAO, so a value with unspecified
        /// kind is treated as local time.
        /// </summary>
        public void LoadAllProducts(IList<IPRODUCT> lstProducts, ILIBRARY objLibrary, DateTime dtStartFilter, DateTime dtEndFilter)
        {
            dtStartFilter = dtStartFilter.ToUniversalTime();
            dtEndFilter = dtEndFilter.ToUniversalTime();
            GenericDualList<IEDITABLE_PRODUCT, IPRODUCT> lstDual = new GenericDualList<IEDITABLE_PRODUCT, IPRODUCT>(lstProducts);
            _objLibraryDAO.LoadAllProducts(lstDual, objLibrary, dtStartFilter, dtEndFilter);
        }

        public void LoadAllProducts(IList<IPRODUCT> lstProducts, ILIBRARY objLibrary)
        {
            GenericDualList<IEDITABLE_PRODUCT, IPRODUCT> lstDual = new GenericDualList<IEDITABLE_PRODUCT, IPRODUCT>(lstProducts);
            _objLibraryDAO.LoadAllProducts(lstDual, objLibrary);
        }

        public IPRODUCT GetProduct(string sPartNumber, ILIBRARY objLibrary)
        {
            return _objLibraryDAO.GetProduct(sPartNumber, objLibrary);
        }

        /// <summary>
        /// Returns the full local path of a graphic, downloading it first when needed, or null when
        /// no usable local copy exists. If the file exists and its key was verified before, the
        /// disk checks are skipped. If the file exists and the metadata FileSize is 0, no date or
        /// size check runs and the path is cached as is.
        /// </summary>
        public string GetGraphicFileFullPath(IGRAPHIC_ANCESTOR objGraphic, IDownloadProductGraphic objGraphicDownloader)
        {
            string sThumbnailFolderPath = ServiceManager.GetCurrentLocationLibraryGraphicsPath(objGraphic.Library);
            string sGraphicFilePath = Path.Combine(sThumbnailFolderPath, objGraphic.Filename);

            // Used only in log messages; graphics that are not product graphics are identified by
            // their filename.
            string sPartNumber = objGraphic is IPRODUCT_GRAPHIC ? (objGraphic as IPRODUCT_GRAPHIC).Product.PartNumber : objGraphic.Filename;

            FileInfo objFileInfo = new FileInfo(sGraphicFilePath);
            sGraphicFilePath = objFileInfo.FullName;

            string sGraphicFileKey = string.Format(CONST_S_GRAPHIC_FILE_KEY_FORMAT,
                objGraphic.Library.Author.Number,
                objGraphic.Library.Number,
                objGraphic.Filename);
            if (objFileInfo.Exists && _lstAlreadyCheckedFiles.Contains(sGraphicFileKey))
            {
                return sGraphicFilePath;
            }

            bool bExistFile = objFileInfo.Exists;

            // Entered when the file is missing, or when the metadata gives a nonzero size to
            // compare against.
            if (!bExistFile || objGraphic.FileSize != 0)
            {
                // The file counts as current when its UTC write time is at or after the metadata
                // FileDateUTC and its length equals FileSize exactly. For example, a 1200-byte
                // local file against a FileSize of 1500 fails the size test and is downloaded
                // again.
                bool bCompareDates = bExistFile && CompareDateNewer(objGraphic, objFileInfo);
                bool bCompareSizes = bExistFile && objFileInfo.Length == objGraphic.FileSize;

                if (!bExistFile || !bCompareDates || !bCompareSizes)
                {
                    if (!ZlpIOHelper.DirectoryExists(objFileInfo.Directory.FullName))
                    {
                        ZlpIOHelper.CreateDirectory(objFileInfo.Directory.FullName);
                    }

                    // When both tests fail, only the date reason is logged.
                    if (bExistFile)
                    {
                        if (!bCompareDates)
                        {
                            ServiceLoggerAncestor.TryLogMessage(string.Format("*** INFORMATION: the system will try to download the file {0} for the item {1} again because the file UTC date ({2}) is older than the metadata UTC date ({3}).", objFileInfo.FullName, sPartNumber, objFileInfo.LastWriteTimeUtc, objGraphic.FileDateUTC));
                        }
                        else
                        {
                            ServiceLoggerAncestor.TryLogMessage(string.Format("*** INFORMATION: the system will try to download the file {0} for the item {1} again because the file size ({2}) is different from the metadata file size ({3}).", objFileInfo.FullName, sPartNumber, objFileInfo.Length, objGraphic.FileSize));
                        }
                    }

                    if (objGraphicDownloader != null)
                    {
                        // If the download fails and an older copy is on disk, that copy is still
                        // returned and cached. Only a file that was missing yields null.
                        if (!objGraphicDownloader.DownloadFile(objGraphic, sGraphicFilePath))
                        {
                            if (!bExistFile)
                            {
                                ServiceLoggerAncestor.TryLogMessage(string.Format("*** ERROR: the system was not able to download the file {0} for the item {1}, and this files does not exist locally. Returning NULL. See details below.", objFileInfo.FullName, sPartNumber));
                                ServiceLoggerAncestor.TryLogError(objGraphicDownloader.GetLastError());
                                return null;
                            }
                            else
                            {
                                ServiceLoggerAncestor.TryLogMessage(string.Format("*** WARNING: the system was not able to download the file {0} for the item {1}, but this file already exists locally. Returning the local file.", objFileInfo.FullName, sPartNumber));
                                ServiceLoggerAncestor.TryLogError(objGraphicDownloader.GetLastError());
                            }
                        }
                    }
                    else if (!bExistFile)
                    {
                        return null;
                    }
                }
            }

            // Reached for every non-null result, so the next call for this key only needs the file
            // to exist.
            lock (_objAlreadyCheckedFilesLocker)
            {
                _lstAlreadyCheckedFiles.Add(sGraphicFileKey);
            }

            return sGraphicFilePath;
        }

        /// <summary>
        /// Deletes each subfolder of the thumbnail root recursively, then forgets the verified
        /// thumbnail keys so later checks read the disk again. Files placed directly in the root
        /// are left.
        /// </summary>
        public void ClearThumbnailCache()
        {
            foreach (ZlpDirectoryInfo objDirInfo in ZlpIOHelper.GetDirectories(CONST_S_THUMB_FILE_LOCAL_ROOT_PATH))
            {
                objDirInfo.Delete(true);
            }
            _lstAlreadyCheckedPreviewFiles.Clear();
        }

        /// <summary>
        /// Deletes each render subfolder recursively; no in-memory key set is involved.
        /// </summary>
        public void ClearRenderCache()
        {
            foreach (ZlpDirectoryInfo objDirInfo in ZlpIOHelper.GetDirectories(CONST_S_RENDER_FILE_LOCAL_ROOT_PATH))
            {
                objDirInfo.Delete(true);
            }
        }

        public static string GetGraphicThumbRootFolder(string sAuthorNumber, string sLibraryNumber)
        {
            string sDestinationFolder = ZlpPathHelper.Combine(ZlpPathHelper.Combine(CONST_S_THUMB_FILE_LOCAL_ROOT_PATH, sAuthorNumber), sLibraryNumber);
            return sDestinationFolder;
        }

        public static string GetGraphicRenderRootFolder(string sAuthorNumber, string sLibraryNumber)
        {
            string sDestinationFolder = ZlpPathHelper.Combine(ZlpPathHelper.Combine(CONST_S_RENDER_FILE_LOCAL_ROOT_PATH, sAuthorNumber), sLibraryNumber);
            return sDestinationFolder;
        }

        /// <summary>
        /// Local thumbnail path: root, then author folder, then library folder, then the graphic
        /// filename with a bmp extension, e.g. "chair.dwg" becomes ".../10/5/chair.bmp".
        /// </summary>
        public static string GetGraphicThumbFullPath(string sGraphicFileName, string sAuthorNumber, string sLibraryNumber)
        {
            string sThumbnailFileName = Path.ChangeExtension(sGraphicFileName, CONST_S_THUMB_FILE_EXTENSION);
            string sDestinationFolder = ZlpPathHelper.Combine(ZlpPathHelper.Combine(CONST_S_THUMB_FILE_LOCAL_ROOT_PATH, sAuthorNumber), sLibraryNumber);
            string sDestinationPath = ZlpPathHelper.Combine(sDestinationFolder, sThumbnailFileName);
            return sDestinationPath;
        }

        public string GetGraphicThumbFullPath(IGRAPHIC_ANCESTOR objGraphic)
        {
            return ProductServices.GetGraphicThumbFullPath(objGraphic.Filename, objGraphic.Library.Author.Number, objGraphic.Library.Number);
        }

        /// <summary>
        /// Returns the thumbnail path after downloading it when IsGraphicThumbUpToDate says it is
        /// stale. objPreviewDownloader is dereferenced in that case. A failed download still
        /// returns an older file if one exists, otherwise null.
        /// </summary>
        public string GetGraphicThumbFullPath(IPRODUCT_GRAPHIC objGraphic, IDownloadProductThumb objPreviewDownloader)
        {
            string sPreviewPath = GetGraphicThumbFullPath((IGRAPHIC_ANCESTOR)objGraphic);

            if (!IsGraphicThumbUpToDate(objGraphic))
            {
                if (!objPreviewDownloader.DownloadFile(objGraphic, sPreviewPath))
                {
                    if (!ZlpIOHelper.FileExists(sPreviewPath))
                    {
                        return null;
                    }
                }
            }

            return sPreviewPath;
        }

        /// <summary>
        /// Returns the image path only when the file already exists in the library images folder;
        /// nothing is downloaded.
        /// </summary>
        public static string GetGenericImageFullPath(ILIBRARY objLibrary, string sImageName)
        {
            string sLocalPath = ZlpPathHelper.Combine(ServiceManager.GetCurrentLocationLibraryImagesPath(objLibrary), sImageName);
            ZlpFileInfo objLocalInfo = new ZlpFileInfo(sLocalPath);
            if (objLocalInfo.Exists)
            {
                return sLocalPath;
            }

            return null;
        }

        /// <summary>
        /// A thumbnail is up to date when it exists and its write time, converted to UTC, is at or
        /// after the metadata FileDateUTC; unlike graphic files, size is not compared. A true
        /// result caches the key, so later calls only check that the file exists.
        /// </summary>
        public bool IsGraphicThumbUpToDate(IGRAPHIC_ANCESTOR objGraphic)
        {
            var objFileInfo = new ZlpFileInfo(GetGraphicThumbFullPath(objGraphic));
            string sGraphicThumbnailFileKey = string.Format(CONST_S_THUMB_FILE_KEY_FORMAT,
                objGraphic.Library.Author.Number,
                objGraphic.Library.Number,
                objGraphic.Filename);
            if (objFileInfo.Exists && _lstAlreadyCheckedPreviewFiles.Contains(sGraphicThumbnailFileKey))
            {
                return true;
            }

            var bExistFile = objFileInfo.Exists;
            if (!bExistFile || !CompareDateNewer(objGraphic, objFileInfo))
            {
                return false;
            }

            lock (_objAlreadyCheckedPreviewLocker)
            {
                _lstAlreadyCheckedPreviewFiles.Add(sGraphicThumbnailFileKey);
            }

            return true;
        }

        /// <summary>
        /// Decodes the bytes with System.Drawing.Bitmap, creates the target folder (the path minus
        /// its file name), and saves to the thumbnail path. An invalid image throws from the
        /// constructor, before the try. Folder or save errors are caught and ignored, and the
        /// bitmap is disposed either way.
        /// </summary>
        public void SetGraphicThumbnail(IPRODUCT_GRAPHIC objGraphic, byte[] arrImage)
        {
            string sPath = GetGraphicThumbFullPath((IGRAPHIC_ANCESTOR)objGraphic);
            using (MemoryStream objStream = new MemoryStream(arrImage))
            {
                System.Drawing.Bitmap objBitmap = new System.Drawing.Bitmap(objStream);
                try
                {
                    string sFileName = ZlpPathHelper.GetFileNameFromFilePath(sPath);
                    ZlpIOHelper.CreateDirectory(sPath.Remove(sPath.Length - sFileName.Length));
                    objBitmap.Save(sPath);
                }
                catch (Exception)
                {
                }
                finally
                {
                    objBitmap.Dispose();
                }
            }
        }

        public IPRODUCT_FAMILY GetFamilyByGUID(ILIBRARY objLibrary, string sFamilyGUID)
        {
            return _objLibraryDAO.GetFamilyByGUID(objLibrary, sFamilyGUID);
        }

        /// <summary>
        /// Only the product's PartNumber is passed to the DAO, so objProduct must not be null.
        /// </summary>
        public IPRODUCT_FAMILY GetFamilyByProdPartNumber(ILIBRARY objLibrary, IPRODUCT objProduct)
        {
            return _objLibraryDAO.GetFamilyByProdPartNumber(objLibrary, objProduct.PartNumber);
        }

        public void LoadProductTags(IList<IPRODUCT_TAG> lstTags, IPRODUCT objProduct)
        {
            GenericDualList<IEDITABLE_PRODUCT_TAG, IPRODUCT_TAG> lstDual = new GenericDualList<IEDITABLE_PRODUCT_TAG, IPRODUCT_TAG>(lstTags);
            _objLibraryDAO.LoadProductTags(lstDual, objProduct.Library, objProduct);
        }

        /// <summary>
        /// Appends to lstTags the names of tags that every product in lstProducts has, without
        /// clearing lstTags first. lstProducts needs at least one item, since index 0 is read
        /// unconditionally. Each following product narrows the set through GetCommonTags. For
        /// example, {Red, Blue}, {blue, Green} and {BLUE} leave only "Blue", spelled as on the
        /// first product.
        /// </summary>
        public void LoadCommonProductTags(IList<string> lstTags, IList<IPRODUCT> lstProducts)
        {
            var objFirstProduct = lstProducts[0];
            IList<IEDITABLE_PRODUCT_TAG> lstInitialTags = new List<IEDITABLE_PRODUCT_TAG>();
            _objLibraryDAO.LoadProductTags(lstInitialTags, objFirstProduct.Library, objFirstProduct);

            for (int i = 1; i < lstProducts.Count; i++)
            {
                IList<IEDITABLE_PRODUCT_TAG> lstNextTags = new List<IEDITABLE_PRODUCT_TAG>();
                var objNextProduct = lstProducts[i];
                _objLibraryDAO.LoadProductTags(lstNextTags, objNextProduct.Library, objNextProduct);

                lstInitialTags = GetCommonTags(lstInitialTags, lstNextTags);
            }

            foreach (IEDITABLE_PRODUCT_TAG objTag in lstInitialTags)
            {
                lstTags.Add(objTag.Name);
            }
        }

        /// <summary>
        /// Keeps the tags of lstTags1 whose name appears in lstTags2, ignoring case with the
        /// invariant culture. The order, spelling and duplicates of lstTags1 are preserved.
        /// </summary>
        private IList<IEDITABLE_PRODUCT_TAG> GetCommonTags(IList<IEDITABLE_PRODUCT_TAG> lstTags1, IList<IEDITABLE_PRODUCT_TAG> lstTags2)
        {
            IList<IEDITABLE_PRODUCT_TAG> lstTags = new List<IEDITABLE_PRODUCT_TAG>();

            foreach (IEDITABLE_PRODUCT_TAG objTag in lstTags1)
            {
                if (lstTags2.FirstOrDefault(objItem => objItem.Name.Equals(objTag.Name, StringComparison.InvariantCultureIgnoreCase)) != null)
                {
                    lstTags.Add(objTag);
                }
            }

            return lstTags;
        }

        private void CheckWritePrivilegies(FileInfo objInfo)
        {
            string sLockFile = Path.ChangeExtension(objInfo.FullName, "lck");
            File.WriteAllText(sLockFile, "");
            File.Delete(sLockFile);
        }

        private static bool CompareDate(IGRAPHIC_ANCESTOR objGraphic, FileInfo objInfo)
        {
            DateTime dtServerTime = objGraphic.FileDateUTC;
            DateTime dtLocalFileTime = objInfo.LastWriteTimeUtc;

            return dtLocalFileTime.Year == dtServerTime.Year &&
                    dtLocalFileTime.Month == dtServerTime.Month &&
                    dtLocalFileTime.Day == dtServerTime.Day &&
                    dtLocalFileTime.Hour == dtServerTime.Hour &&
                    dtLocalFileTime.Minute == dtServerTime.Minute &&
                    dtLocalFileTime.Second == dtServerTime.Second;
        }

        /// <summary>
        /// Reads the FileInfo write time already in UTC.
        /// </summary>
        private static bool CompareDateNewer(IGRAPHIC_ANCESTOR objGraphic, FileInfo objInfo)
        {
            DateTime dtLocalFileTime = objInfo.LastWriteTimeUtc;
            return CompareDateNewer(objGraphic, dtLocalFileTime);
        }

        /// <summary>
        /// Converts ZlpFileInfo's write time to UTC before comparing, so it matches the UTC
        /// metadata date.
        /// </summary>
        private static bool CompareDateNewer(IGRAPHIC_ANCESTOR objGraphic, ZlpFileInfo objInfo)
        {
            DateTime dtLocalFileTime = objInfo.LastWriteTime.ToUniversalTime();
            return CompareDateNewer(objGraphic, dtLocalFileTime);
        }

        /// <summary>
        /// True when the local write time is equal to or later than the metadata FileDateUTC,
        /// meaning the local copy is not older than the server's.
        /// </summary>
        private static bool CompareDateNewer(IGRAPHIC_ANCESTOR objGraphic, DateTime dtFileInfoLastWrite)
        {
            DateTime dtServerTime = objGraphic.FileDateUTC;
            return dtFileInfoLastWrite.CompareTo(dtServerTime) >= 0;
        }
    }
}
