/*
 * Downloads one image's compressed texture archive into a temp folder and then unpacks it into the
 * folder of the requested target file. DownloadFile builds the remote and temp paths, stores them
 * in _objDownloadInfo and passes them to the Downloader. The IDownloadListener methods receive the
 * download callbacks, and DownloadFinished starts a Compressor whose callbacks end the flow. Each
 * stage is raised as finished, failed and progress events. _excError is shared between the failure
 * callbacks and DownloadFile, whose result depends on it. Each instance is bound to the single
 * image given to its constructor.
 */
using System;
using System.IO;
using PELRIMEX.Core.Entities;
using PELRIMEX.Core.Services;

namespace PELRIMEX.Common.Interface
{
    public class TextureDownloader : IDownloadTextureImage, IDownloadListener<IImageData>
    {
        #region Internal classes...

        public enum Phase
        {
            None,
            Starting,
            Downloading,
            Decompressing,
            Done,
        }

        #endregion

        #region Consts...

        /// <summary>
        /// Resolved once, during type initialization, through GetServerAddress with a literal
        /// fallback. Static initializers run in textual order, so this must stay above
        /// _objSharedFTPClient, which reads it.
        /// </summary>
        private static readonly string CONST_S_FTP_SERVER = Services.ServiceRegistryCommon.GetServerAddress(Services.ServiceRegistryCommon.CONST_S_CLOUD_FTP_SERVER_REG_KEY, "ftp://cloud.example/");
        private const string CONST_S_FTP_USER = "<FTP_USER>";
        private const string CONST_S_FTP_PASS = "<FTP_PASSWORD>";

        private static readonly string CONST_S_HTTP_SERVER = Services.ServiceRegistryCommon.GetServerAddress(Services.ServiceRegistryCommon.CONST_S_CLOUD_HTTP_SERVER_REG_KEY, "http://cloud.example");
        private const string CONST_S_HTTP_USER = "<FTP_USER>";
        private const string CONST_S_HTTP_PASS = "<FTP_PASSWORD>";

        /// <summary>
        /// Remote layout is author/folder/file. For example, author "0042", folder TextureGraphics
        /// and file "wood.tar.gz" give "0042/TextureGraphics/wood.tar.gz".
        /// </summary>
        private const string CONST_S_AUTHOR_TEXTURES_PATH_FILE_FORMAT = "{0}/{1}/{2}";
        private const string CONST_S_AUTHOR_TEXTURES_GRAPHICS_FOLDER_NAME = "TextureGraphics";
        private const string CONST_S_AUTHOR_TEXTURES_GRAPHIC_COMPRESSED_FILE_EXTENSION = "tar.gz";
        #endregion

        #region Static fields...

        /// <summary>
        /// One FTP connection for the whole class, reused by every instance constructed with
        /// bUseSharedConnection set to true. Instances built the other way open their own.
        /// </summary>
        private static FTPClient _objSharedFTPClient = new FTPClient(CONST_S_FTP_SERVER, CONST_S_FTP_USER, CONST_S_FTP_PASS);

        #endregion

        #region Events...

        /// <summary>
        /// Explicit add/remove accessors keep each handler list in a private field, so the class
        /// can null-check the field and invoke it directly. The events below follow the same
        /// pattern.
        /// </summary>
        private ProgressFinishedHandler<IImageData> _evDownloadFinished;
        public event ProgressFinishedHandler<IImageData> OnDownloadFinished
        {
            add { _evDownloadFinished = (ProgressFinishedHandler<IImageData>)Delegate.Combine(_evDownloadFinished, value); }
            remove { _evDownloadFinished = (ProgressFinishedHandler<IImageData>)Delegate.Remove(_evDownloadFinished, value); }
        }

        private ProgressFailedHandler<IImageData> _evDownloadFailed;
        public event ProgressFailedHandler<IImageData> OnDownloadFailed
        {
            add { _evDownloadFailed = (ProgressFailedHandler<IImageData>)Delegate.Combine(_evDownloadFailed, value); }
            remove { _evDownloadFailed = (ProgressFailedHandler<IImageData>)Delegate.Remove(_evDownloadFailed, value); }
        }

        private ProgressChangedHandler<IImageData> _evDownloadProgressChanged;
        public event ProgressChangedHandler<IImageData> OnDownloadProgressChanged
        {
            add { _evDownloadProgressChanged = (ProgressChangedHandler<IImageData>)Delegate.Combine(_evDownloadProgressChanged, value); }
            remove { _evDownloadProgressChanged = (ProgressChangedHandler<IImageData>)Delegate.Remove(_evDownloadProgressChanged, value); }
        }



        /// <summary>
        /// The decompression events report _objImage, not the download info's Tag.
        /// </summary>
        private ProgressFinishedHandler<IImageData> _evDecompressFinished;
        public event ProgressFinishedHandler<IImageData> OnDecompressFinished
        {
            add { _evDecompressFinished = (ProgressFinishedHandler<IImageData>)Delegate.Combine(_evDecompressFinished, value); }
            remove { _evDecompressFinished = (ProgressFinishedHandler<IImageData>)Delegate.Remove(_evDecompressFinished, value); }
        }

        private ProgressFailedHandler<IImageData> _evDecompressFailed;
        public event ProgressFailedHandler<IImageData> OnDecompressFailed
        {
            add { _evDecompressFailed = (ProgressFailedHandler<IImageData>)Delegate.Combine(_evDecompressFailed, value); }
            remove { _evDecompressFailed = (ProgressFailedHandler<IImageData>)Delegate.Remove(_evDecompressFailed, value); }
        }

        private ProgressChangedHandler<IImageData> _evDecompressProgressChanged;
        public event ProgressChangedHandler<IImageData> OnDecompressProgressChanged
        {
            add { _evDecompressProgressChanged = (ProgressChangedHandler<IImageData>)Delegate.Combine(_evDecompressProgressChanged, value); }
            remove { _evDecompressProgressChanged = (ProgressChangedHandler<IImageData>)Delegate.Remove(_evDecompressProgressChanged, value); }
        }


        #endregion

        #region Private fields...



        /// <summary>
        /// Chosen in the constructor, either with its own FTP connection or with the shared one.
        /// </summary>
        private Downloader<IImageData> _objActualDownloader;
        private IImageData _objImage;
        /// <summary>
        /// Set by DownloadFile. Only its directory is used, as the extraction destination.
        /// </summary>
        private string _sDownloadTargetFile;
        /// <summary>
        /// Replaced on each DownloadFile call. CancelDownload and the decompression failure handler
        /// read it.
        /// </summary>
        private DownloadInfo<IImageData> _objDownloadInfo;
        
        /// <summary>
        /// Set by DownloadFailed or by a decompression failure. DownloadFile reports false while it
        /// is non-null.
        /// </summary>
        private Exception _excError;

        #endregion

        #region Constructors...

        /// <summary>
        /// Always builds a private Downloader with its own FTP credentials and passes this instance
        /// as the listener argument.
        /// </summary>
        public TextureDownloader(IImageData objImage)
        {
            _objImage = objImage;
            _objActualDownloader = new Downloader<IImageData>(CONST_S_FTP_SERVER, CONST_S_FTP_USER, CONST_S_FTP_PASS, 
                                                              CONST_S_HTTP_SERVER, CONST_S_HTTP_USER, CONST_S_HTTP_PASS, false, this);
        }

        /// <summary>
        /// When true, the Downloader reuses the static _objSharedFTPClient instead of opening its
        /// own FTP connection. When false, it behaves like the one-argument constructor.
        /// </summary>
        public TextureDownloader(IImageData objImage, bool bUseSharedConnection)
        {
            _objImage = objImage;
            if (bUseSharedConnection)
            {
                _objActualDownloader = new Downloader<IImageData>(_objSharedFTPClient, CONST_S_HTTP_SERVER, CONST_S_HTTP_USER, CONST_S_HTTP_PASS, false, this);
            }
            else
            {
                _objActualDownloader = new Downloader<IImageData>(CONST_S_FTP_SERVER, CONST_S_FTP_USER, CONST_S_FTP_PASS, 
                                                                  CONST_S_HTTP_SERVER, CONST_S_HTTP_USER, CONST_S_HTTP_PASS, false, this);
            }
        }

        #endregion

        #region Methods...

        /// <summary>
        /// Only flags the current _objDownloadInfo, so it must follow a DownloadFile call. Once the
        /// flag is set, DownloadFile returns false.
        /// </summary>
        public void CancelDownload()
        {
            _objDownloadInfo.CancellationPending = true;
        }

        #endregion

        #region IDownloadTextureImage implementation

        /// <summary>
        /// Returns true only when no error has been recorded and no cancellation has been flagged
        /// by the time Download returns.
        /// </summary>
        bool IDownloadTextureImage.DownloadFile(IImageData objImage, string sTargetFile)
        {
            // check we have been invoked from the current product
            if (objImage != _objImage)
            {
                // The image is compared by reference. The throw sits before the try block, so a
                // mismatched image reaches the caller as an exception rather than as a false
                // result.
                throw new UnauthorizedAccessException("Wrong downloader, you should create a new one for each product");
            }
            _sDownloadTargetFile = sTargetFile;
            try
            {
                string sAuthorNumber = _objImage.Texture.Author.Number;

                // Swaps the image file's extension, so "wood.png" becomes "wood.tar.gz". The
                // result is used as both the remote file name and the temp file name.
                string sExtension = Path.ChangeExtension(_objImage.FileName, CONST_S_AUTHOR_TEXTURES_GRAPHIC_COMPRESSED_FILE_EXTENSION);
                string sCompressedSourceFile = String.Format(CONST_S_AUTHOR_TEXTURES_PATH_FILE_FORMAT, sAuthorNumber, CONST_S_AUTHOR_TEXTURES_GRAPHICS_FOLDER_NAME, sExtension);

                // Download the file in the temp directory, then uncompress it to the target folder.
                string sTempUncompressedPath = Path.Combine(Path.GetTempPath(), sAuthorNumber);
                // CreateDirectory returns the existing directory when one is already present, and
                // it creates any missing parents, so this also turns the path into its full form.
                sTempUncompressedPath = Directory.CreateDirectory(sTempUncompressedPath).FullName;
                sTempUncompressedPath = Path.Combine(sTempUncompressedPath, CONST_S_AUTHOR_TEXTURES_GRAPHICS_FOLDER_NAME);
                // Both branches give the full path. For author "0042", the archive lands at the
                // temp folder's 0042/TextureGraphics/wood.tar.gz.
                if (Directory.Exists(sTempUncompressedPath))
                {
                    sTempUncompressedPath = new DirectoryInfo(sTempUncompressedPath).FullName;
                }
                else
                {
                    sTempUncompressedPath = Directory.CreateDirectory(sTempUncompressedPath).FullName;
                }
                string sTempDownloadFile = Path.Combine(sTempUncompressedPath, sExtension);
                // Must be assigned before Download, so that CancelDownload and the failure handler
                // find the current temp path.
                _objDownloadInfo = new DownloadInfo<IImageData>(objImage, sCompressedSourceFile, sTempDownloadFile);

                // The download operation...
                _objActualDownloader.Download(_objDownloadInfo);

                // Reads state written by the listener callbacks. A callback that runs after
                // Download returns cannot change this result.
                return _excError == null && !(_objDownloadInfo.CancellationPending);

            }
            catch
            {
                // Any exception in path building, directory creation or Download ends as false,
                // and no failure event is raised.
                return false;
            }
        }

        #endregion

        #region IDownloadListener implementation

        /// <summary>
        /// Raises the download-finished event first. It then extracts the temp archive into the
        /// folder that contains _sDownloadTargetFile.
        /// </summary>
        void IDownloadListener<IImageData>.DownloadFinished(DownloadInfo<IImageData> objInfo) 
        {
            if (_evDownloadFinished != null) _evDownloadFinished(objInfo.Tag);

            Compressor objCompressor = new Compressor();
            objCompressor.ProgressFinished += objCompressor_ProgressFinished;
            objCompressor.ProgressChanged += objCompressor_ProgressChanged;
            objCompressor.ProgressFailed += objCompressor_ProgressFailed;
            try
            {
                objCompressor.DecompressFile(objInfo.TempDownloadFullPath, Path.GetDirectoryName(_sDownloadTargetFile));
            }
            catch (Exception exc)
            {
                // A thrown exception goes through the same handler as a reported failure.
                // Subscribers therefore get OnDecompressFailed, and _excError is set, either way.
                objCompressor_ProgressFailed(objCompressor, exc);
            }
        }

        void IDownloadListener<IImageData>.DownloadFailed(DownloadInfo<IImageData> objInfo, Exception excError) 
        {
            // Recorded before the event fires, so DownloadFile's result already reflects the
            // failure while subscribers run.
            _excError = excError;
            if (_evDownloadFailed != null) _evDownloadFailed(objInfo.Tag, excError);
        }

        void IDownloadListener<IImageData>.DownloadProgressChanged(DownloadInfo<IImageData> objInfo, int iPctRead) 
        {
            if (_evDownloadProgressChanged != null) _evDownloadProgressChanged(objInfo.Tag, iPctRead);
        }

        /// <summary>
        /// Only logs the error. It sets no state and raises no event, so it does not affect
        /// DownloadFile's result.
        /// </summary>
        void IDownloadListener<IImageData>.LogPossibleExpectedError(Exception excError)
        {
            Services.ServiceLogger.LogError(excError);
        }

        #endregion

        #region Privates...

        private void objCompressor_ProgressChanged(Compressor objItem, int iPctRead)
        {
            // Reports the bound image rather than a tag taken from the download info.
            if (_evDecompressProgressChanged != null) _evDecompressProgressChanged(_objImage, iPctRead);
        }

        private void objCompressor_ProgressFailed(Compressor objItem, Exception excError)
        {
            // If the failure happens before Download returns, this makes DownloadFile return
            // false.
            _excError = excError;

            // Delete local file in case of failures unzipping it...
            try
            {
                // Delete errors are swallowed, so the failure event below is still raised.
                if (File.Exists(_objDownloadInfo.TempDownloadFullPath))
                {
                    File.Delete(_objDownloadInfo.TempDownloadFullPath);
                }
            }
            catch { }
            if (_evDecompressFailed != null) _evDecompressFailed(_objImage, excError);
        }

        private void objCompressor_ProgressFinished(Compressor objItem)
        {
            // No temp cleanup happens on this path, so a successfully extracted archive stays in
            // the temp folder.
            if (_evDecompressFinished != null) _evDecompressFinished(_objImage);
        }

        #endregion

    }
}
