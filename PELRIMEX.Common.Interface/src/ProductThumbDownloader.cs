/*
 * Fetches the thumbnail file for one product graphic into a target path. DownloadFile first tries
 * the plain file from a server folder built from the author number, the library number and a
 * thumbs folder, then copies the temporary download to the target. If that attempt records an
 * error, is cancelled or throws, it tries a tar.gz archive named after the graphic's filename and
 * decompresses it into the target's folder. Two nested listener classes receive the downloader
 * callbacks, raise this instance's six events and store the last error in a shared field.
 * DownloadFile reads that field right after each Download call, so the outcome depends on the
 * listener having been called by then.
 */
using PELRIMEX.Common.Interface.Services;
using PELRIMEX.Core.Entities;
using PELRIMEX.Core.Utils.IOLongPaths;
using System;
using System.IO;

namespace PELRIMEX.Common.Interface
{
    public class ProductThumbDownloader : PELRIMEX.Core.Services.IDownloadProductThumb
    {
        #region Constantes

        /// <summary>
        /// Resolved once, when the type is first used, through the registry helper, which is given
        /// a fallback address.
        /// </summary>
        private static readonly string CONST_S_FTP_SERVER = Services.ServiceRegistryCommon.GetServerAddress(Services.ServiceRegistryCommon.CONST_S_CLOUD_FTP_SERVER_REG_KEY, "ftp://cloud.example/");
        private const string CONST_S_FTP_USER = "<FTP_USER>";
        private const string CONST_S_FTP_PASS = "<FTP_PASSWORD>";
        /// <summary>
        /// Trailing slashes are trimmed before the public folder is appended, so a base with or
        /// without a final slash joins the folder with exactly one slash.
        /// </summary>
        private static readonly string CONST_S_HTTP_SERVER = Services.ServiceRegistryCommon.GetServerAddress(Services.ServiceRegistryCommon.CONST_S_CLOUD_HTTP_SERVER_REG_KEY, "http://cloud.example").TrimEnd('/') + "/ContentCommunityPublic/";
        private const string CONST_S_HTTP_USER = "";
        private const string CONST_S_HTTP_PASS = "";

        /// <summary>
        /// Server-relative path of author/library/folder/file; for example author "12", library
        /// "34" and file "a.png" give "12/34/Thumbs/a.png".
        /// </summary>
        private const string CONST_S_LIBRARY_SERVER_RELATIVE_PATH_FILE_FORMAT = "{0}/{1}/{2}/{3}";
        private const string CONST_S_LIBRARY_THUMBS_FOLDER_NAME = "Thumbs";
        private const string CONST_S_LIBRARY_THUMBS_COMPRESSED_FILE_EXTENSION = "tar.gz";

        #endregion

        #region Enumerados

        public enum Phase
        {
            None,
            Starting,
            Downloading,
            Decompressing,
            Done,
        }

        #endregion

        #region Variables locales

        /// <summary>
        /// Private backing events, raised by the nested listeners and by the Compressor handlers;
        /// the public event accessors below add and remove handlers on them.
        /// </summary>
        event ProgressFinishedHandler<IPRODUCT_GRAPHIC> evDownloadFinished;
        event ProgressFailedHandler<IPRODUCT_GRAPHIC> evDownloadFailed;
        event ProgressChangedHandler<IPRODUCT_GRAPHIC> evDownloadProgressChanged;
        event ProgressFinishedHandler<IPRODUCT_GRAPHIC> evDecompressFinished;
        event ProgressFailedHandler<IPRODUCT_GRAPHIC> evDecompressFailed;
        event ProgressChangedHandler<IPRODUCT_GRAPHIC> evDecompressProgressChanged;

        private Downloader<IPRODUCT_GRAPHIC> _objRegularDownloader;
        private Downloader<IPRODUCT_GRAPHIC> _objCompressedDownloader;
        /// <summary>
        /// A single FTP client shared by both downloaders; field initializers run before the
        /// constructor body, so it already exists when the downloaders are built.
        /// </summary>
        private FTPClient _objFTPClient = new FTPClient(CONST_S_FTP_SERVER, CONST_S_FTP_USER, CONST_S_FTP_PASS);
        private IPRODUCT_GRAPHIC _objGraphic;
        private string _sDownloadTargetFile;
        /// <summary>
        /// Replaced by each download attempt, so CancelDownload and the success checks in
        /// DownloadFile act on the attempt currently in progress.
        /// </summary>
        private DownloadInfo<IPRODUCT_GRAPHIC> _objDownloadInfo;
        /// <summary>
        /// Last error reported by a listener or the decompressor; a finished download resets it to
        /// null.
        /// </summary>
        private Exception _excError;

        #endregion

        #region Constructor

        /// <summary>
        /// Each downloader gets its own listener holding a reference back to this instance, so
        /// callbacks from either attempt update this instance's state and raise its events.
        /// </summary>
        public ProductThumbDownloader(IPRODUCT_GRAPHIC objGraphic)
        {
            _objGraphic = objGraphic;
            _objCompressedDownloader = new Downloader<IPRODUCT_GRAPHIC>(_objFTPClient, CONST_S_HTTP_SERVER, CONST_S_HTTP_USER, CONST_S_HTTP_PASS, false, new CompressedListener(this));
            _objRegularDownloader = new Downloader<IPRODUCT_GRAPHIC>(_objFTPClient, CONST_S_HTTP_SERVER, CONST_S_HTTP_USER, CONST_S_HTTP_PASS, false, new RegularListener(this));
        }

        #endregion

        #region Métodos

        public void CancelDownload()
        {
            // Marks the current attempt cancelled; DownloadFile then does not count that attempt
            // as a success.
            _objDownloadInfo.CancellationPending = true;
        }

        public bool DownloadFile(IPRODUCT_GRAPHIC objGraphic, string sTargetFile)
        {
            // A reference comparison: an instance serves only the graphic it was constructed with.
            if (objGraphic != _objGraphic)
            {
                throw new System.UnauthorizedAccessException("Wrong downloader, you should create a new one for each product");
            }

            _sDownloadTargetFile = sTargetFile;

            try
            {
                // Exceptions are swallowed so that any failure of the regular attempt falls
                // through to the compressed one.
                TryDownloadRegularVersion(objGraphic);

                // Success requires that no error was recorded and the attempt was not cancelled.
                if (_excError == null && !_objDownloadInfo.CancellationPending)
                {
                    return true;
                }
            }
            catch
            {
                // No need to do anything
            }

            try
            {
                TryDownloadCompressedVersion(objGraphic);

                if (_excError == null && !_objDownloadInfo.CancellationPending)
                {
                    return true;
                }
            }
            catch
            {
                // No need to do anything
            }

            // Reached only when neither attempt succeeded; the failure event carries the last
            // recorded error.
            if (evDownloadFailed != null)
            {
                evDownloadFailed(objGraphic, _excError);
            }

            return false;
        }

        #region RegularVersion

        /// <summary>
        /// Example: target "C:\out\a.png", author "12" and library "34" give server path
        /// "12/34/Thumbs/a.png" and temporary file "&lt;temp&gt;\12\34\Thumbs\a.png".
        /// </summary>
        private void TryDownloadRegularVersion(IPRODUCT_GRAPHIC objGraphic)
        {
            string sAuthor = objGraphic.Product.Library.Author.Number;
            string sLibrary = objGraphic.Product.Library.Number;
            string sTargetFile = Path.GetFileName(_sDownloadTargetFile);

            string sRelativePath = string.Format(CONST_S_LIBRARY_SERVER_RELATIVE_PATH_FILE_FORMAT, sAuthor, sLibrary, CONST_S_LIBRARY_THUMBS_FOLDER_NAME, sTargetFile);
            string sLibraryFullPath = Path.GetTempPath();

            // Directory.CreateDirectory leaves an existing folder as it is and returns its full
            // path, which becomes the base for the library and thumbs subfolders.
            sLibraryFullPath = Directory.CreateDirectory(Path.Combine(sLibraryFullPath, sAuthor)).FullName;
            sLibraryFullPath = Path.Combine(Path.Combine(sLibraryFullPath, sLibrary), CONST_S_LIBRARY_THUMBS_FOLDER_NAME);

            if (!ZlpIOHelper.DirectoryExists(sLibraryFullPath))
            {
                ZlpIOHelper.CreateDirectory(sLibraryFullPath);
            }

            // The graphic is the Tag that the listener later passes to the events; the third
            // argument is the temporary download path.
            _objDownloadInfo = new DownloadInfo<IPRODUCT_GRAPHIC>(objGraphic, sRelativePath, Path.Combine(sLibraryFullPath, sTargetFile));
            _objRegularDownloader.Download(_objDownloadInfo, false);
        }

        private class RegularListener : IDownloadListener<IPRODUCT_GRAPHIC>
        {
            private ProductThumbDownloader _objDownloader;

            public RegularListener(ProductThumbDownloader objDownloader)
            {
                _objDownloader = objDownloader;
            }

            #region IDownloadListener<IPRODUCT_GRAPHIC> Members

            /// <summary>
            /// Clears the error so DownloadFile counts the attempt as a success. It then creates
            /// the target folder and copies the temporary file over any existing target. No
            /// decompression takes place, but the decompress events are still raised so subscribers
            /// see one completion path for both variants. The temporary file is deleted in every
            /// case.
            /// </summary>
            void IDownloadListener<IPRODUCT_GRAPHIC>.DownloadFinished(DownloadInfo<IPRODUCT_GRAPHIC> objInfo)
            {
                _objDownloader._excError = null;
                if (_objDownloader.evDownloadFinished != null)
                {
                    _objDownloader.evDownloadFinished(objInfo.Tag);
                }

                try
                {
                    ZlpIOHelper.CreateDirectory(Path.GetDirectoryName(_objDownloader._sDownloadTargetFile));
                    ZlpIOHelper.CopyFile(objInfo.TempDownloadFullPath, _objDownloader._sDownloadTargetFile, true);

                    // Skips an unset DateTime, whose year is 1, so only a real server timestamp is
                    // written to the copied file.
                    if (objInfo.Tag.FileDateUTC.Year > 1)
                    {
                        File.SetLastWriteTimeUtc(_objDownloader._sDownloadTargetFile, objInfo.Tag.FileDateUTC);
                    }

                    if (_objDownloader.evDecompressFinished != null)
                    {
                        _objDownloader.evDecompressFinished(objInfo.Tag);
                    }
                }
                catch (Exception excError)
                {
                    if (_objDownloader.evDecompressFailed != null)
                    {
                        _objDownloader.evDecompressFailed(objInfo.Tag, excError);
                    }
                }
                finally
                {
                    try
                    {
                        if (File.Exists(objInfo.TempDownloadFullPath))
                        {
                            File.Delete(objInfo.TempDownloadFullPath);
                        }
                    }
                    catch (Exception excError)
                    {
                        // A failed delete is only logged; the copy has already succeeded or been
                        // reported.
                        ServiceLogger.LogError(excError);
                    }
                }
            }

            void IDownloadListener<IPRODUCT_GRAPHIC>.DownloadFailed(DownloadInfo<IPRODUCT_GRAPHIC> objInfo, Exception excError)
            {
                // Recording the error is what makes DownloadFile move on to the compressed
                // attempt.
                _objDownloader._excError = excError;
                if (_objDownloader.evDownloadFailed != null)
                {
                    _objDownloader.evDownloadFailed(objInfo.Tag, excError);
                }
            }

            void IDownloadListener<IPRODUCT_GRAPHIC>.DownloadProgressChanged(DownloadInfo<IPRODUCT_GRAPHIC> objInfo, int iPctRead)
            {
                if (_objDownloader.evDownloadProgressChanged != null)
                {
                    _objDownloader.evDownloadProgressChanged(objInfo.Tag, iPctRead);
                }
            }

            void IDownloadListener<IPRODUCT_GRAPHIC>.LogPossibleExpectedError(Exception excError)
            {
                // Errors reported here also count as a failure of the attempt, because they are
                // stored in the same field that DownloadFile checks.
                _objDownloader._excError = excError;
                ServiceLogger.LogError(excError);
            }
            #endregion
        }
        #endregion

        #region CompressedVersion

        /// <summary>
        /// Unlike the regular attempt, the archive name comes from the graphic's Filename and not
        /// the target; for example "a.png" becomes "a.tar.gz".
        /// </summary>
        private void TryDownloadCompressedVersion(IPRODUCT_GRAPHIC objGraphic)
        {
            string sAuthor = objGraphic.Product.Library.Author.Number;
            string sLibrary = objGraphic.Product.Library.Number;
            string sTargetFile = Path.ChangeExtension(objGraphic.Filename, CONST_S_LIBRARY_THUMBS_COMPRESSED_FILE_EXTENSION);

            string sRelativePath = string.Format(CONST_S_LIBRARY_SERVER_RELATIVE_PATH_FILE_FORMAT, sAuthor, sLibrary, CONST_S_LIBRARY_THUMBS_FOLDER_NAME, sTargetFile);
            string sLibraryFullPath = Path.GetTempPath();

            sLibraryFullPath = Directory.CreateDirectory(Path.Combine(sLibraryFullPath, sAuthor)).FullName;
            sLibraryFullPath = Path.Combine(Path.Combine(sLibraryFullPath, sLibrary), CONST_S_LIBRARY_THUMBS_FOLDER_NAME);

            if (!ZlpIOHelper.DirectoryExists(sLibraryFullPath))
            {
                ZlpIOHelper.CreateDirectory(sLibraryFullPath);
            }

            _objDownloadInfo = new DownloadInfo<IPRODUCT_GRAPHIC>(objGraphic, sRelativePath, Path.Combine(sLibraryFullPath, sTargetFile));
            _objCompressedDownloader.Download(_objDownloadInfo, false);
        }

        /// <summary>
        /// Forwards Compressor progress as decompress progress for the graphic this instance
        /// serves.
        /// </summary>
        private void objCompressor_ProgressChanged(Compressor objItem, int iPctRead)
        {
            if (evDecompressProgressChanged != null)
            {
                evDecompressProgressChanged(_objGraphic, iPctRead);
            }
        }

        /// <summary>
        /// Handles failures the Compressor reports and exceptions thrown by DecompressFile. It
        /// stores the error so the attempt counts as failed if this runs before Download returns,
        /// removes the temporary archive and raises the decompress failure event.
        /// </summary>
        private void objCompressor_ProgressFailed(Compressor objItem, Exception excError)
        {
            _excError = excError;

            try
            {
                if (File.Exists(_objDownloadInfo.TempDownloadFullPath))
                {
                    File.Delete(_objDownloadInfo.TempDownloadFullPath);
                }
            }
            catch
            {
                // No need to do anything. No cleanup possible
            }

            if (evDecompressFailed != null)
            {
                evDecompressFailed(_objGraphic, excError);
            }
        }

        private void objCompressor_ProgressFinished(Compressor objItem)
        {
            if (evDecompressFinished != null)
            {
                evDecompressFinished(_objGraphic);
            }
        }

        private class CompressedListener : IDownloadListener<IPRODUCT_GRAPHIC>
        {
            private ProductThumbDownloader _objDownloader;

            public CompressedListener(ProductThumbDownloader objDownloader)
            {
                _objDownloader = objDownloader;
            }

            #region IDownloadListener<IPRODUCT_GRAPHIC> Members

            /// <summary>
            /// Clears the error, raises the download-finished event and then extracts the archive
            /// into the target file's folder, with a new Compressor wired to this downloader's
            /// handlers.
            /// </summary>
            void IDownloadListener<IPRODUCT_GRAPHIC>.DownloadFinished(DownloadInfo<IPRODUCT_GRAPHIC> objInfo)
            {
                _objDownloader._excError = null;
                if (_objDownloader.evDownloadFinished != null)
                {
                    _objDownloader.evDownloadFinished(objInfo.Tag);
                }

                Compressor objCompressor = new Compressor();

                objCompressor.ProgressFinished += new ProgressFinishedHandler<Compressor>(_objDownloader.objCompressor_ProgressFinished);
                objCompressor.ProgressChanged += new ProgressChangedHandler<Compressor>(_objDownloader.objCompressor_ProgressChanged);
                objCompressor.ProgressFailed += new ProgressFailedHandler<Compressor>(_objDownloader.objCompressor_ProgressFailed);

                try
                {
                    objCompressor.DecompressFile(objInfo.TempDownloadFullPath, Path.GetDirectoryName(_objDownloader._sDownloadTargetFile));
                }
                catch (Exception excError)
                {
                    // Exceptions thrown directly by DecompressFile go through the same path as
                    // failures the Compressor reports.
                    _objDownloader.objCompressor_ProgressFailed(objCompressor, excError);
                }
            }

            void IDownloadListener<IPRODUCT_GRAPHIC>.DownloadFailed(DownloadInfo<IPRODUCT_GRAPHIC> objInfo, Exception excError)
            {
                _objDownloader._excError = excError;
                if (_objDownloader.evDownloadFailed != null)
                {
                    _objDownloader.evDownloadFailed(objInfo.Tag, excError);
                }
            }

            void IDownloadListener<IPRODUCT_GRAPHIC>.DownloadProgressChanged(DownloadInfo<IPRODUCT_GRAPHIC> objInfo, int iPctRead)
            {
                if (_objDownloader.evDownloadProgressChanged != null)
                {
                    _objDownloader.evDownloadProgressChanged(objInfo.Tag, iPctRead);
                }
            }

            void IDownloadListener<IPRODUCT_GRAPHIC>.LogPossibleExpectedError(Exception excError)
            {
                _objDownloader._excError = excError;
                ServiceLogger.LogError(excError);
            }
            #endregion
        }
        #endregion
        #endregion

        #region IDownloadProductThumb Members

        /// <summary>
        /// Field-like events can only be raised inside their declaring type and its nested types,
        /// so the public events forward to the private ones that the listeners invoke.
        /// </summary>
        public event ProgressFinishedHandler<IPRODUCT_GRAPHIC> OnDownloadFinished
        {
            add { evDownloadFinished += value; }
            remove { evDownloadFinished -= value; }
        }

        public event ProgressFailedHandler<IPRODUCT_GRAPHIC> OnDownloadFailed
        {
            add { evDownloadFailed += value; }
            remove { evDownloadFailed -= value; }
        }

        public event ProgressChangedHandler<IPRODUCT_GRAPHIC> OnDownloadProgressChanged
        {
            add { evDownloadProgressChanged += value; }
            remove { evDownloadProgressChanged -= value; }
        }

        public event ProgressFinishedHandler<IPRODUCT_GRAPHIC> OnDecompressFinished
        {
            add { evDecompressFinished += value; }
            remove { evDecompressFinished -= value; }
        }

        public event ProgressFailedHandler<IPRODUCT_GRAPHIC> OnDecompressFailed
        {
            add { evDecompressFailed += value; }
            remove { evDecompressFailed -= value; }
        }

        public event ProgressChangedHandler<IPRODUCT_GRAPHIC> OnDecompressProgressChanged
        {
            add { evDecompressProgressChanged += value; }
            remove { evDecompressProgressChanged -= value; }
        }

        /// <summary>
        /// Target path from the most recent DownloadFile call; null before the first call.
        /// </summary>
        public string DownloadTargetFile
        {
            get { return _sDownloadTargetFile; }
        }

        #endregion
    }
}
