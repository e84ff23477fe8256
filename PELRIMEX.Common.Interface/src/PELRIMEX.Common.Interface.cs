/*
 * Downloads an online library and the graphics of its products, then reports progress for each
 * download. LibraryDownloaderMachine logs the request with the web service and passes a
 * LibraryDownloader to the location's library services. It then listens to that downloader's
 * download and decompress events and, once the library archive is decompressed, starts the
 * extension's extended-metadata download. All of these stages are combined into one overall
 * percentage raised through OnProgressChanged. ProductDownloader handles a single graphic: it logs
 * the request, builds the source and temp paths, runs a Downloader that calls back into it as
 * listener, and then decompresses the archive beside the target file. A static FTP client is
 * shared by every ProductDownloader built with a shared connection.
 */
namespace PELRIMEX.Common.Interface {

    using System;

    /// <summary>
    /// Combines the library download, its decompression and the extension's extra steps into a
    /// single stage counter, so that the caller sees one overall percentage plus the percentage of
    /// the current stage.
    /// </summary>
    public class LibraryDownloaderMachine {
        /// <summary>
        /// Number of equal-width stages the overall percentage is split into: two for the library's
        /// download and decompression, plus whatever the extension reports.
        /// </summary>
        private int _iTotalSteps;

        /// <summary>
        /// Zero-based index of the stage in progress; each finished handler advances it, and it
        /// multiplies the stage width when the overall percentage is computed.
        /// </summary>
        private int _iCurrentStep;

        /// <summary>
        /// Overall percentage passed to OnProgressChanged; the progress handlers recompute it
        /// before each report.
        /// </summary>
        private int _iLibraryInstallProgress;

        private ILibraryDownloaderExtension _objDownloaderExtension;

        private Models.ModelLocation _objLocationToInstallTo;

        private Models.ModelOnlineLibrary _objLibrayToInstall;

        /// <summary>
        /// Phase passed with every report; the finished handlers switch it between Downloading and
        /// Decompressing.
        /// </summary>
        private LibraryDownloader.Phase _enumCurrentPhase;

        /// <summary>
        /// Returns false without downloading when the web log refuses the request; otherwise
        /// returns whatever the location's library services return. The failure events below only
        /// log, so they never change this result by themselves.
        /// </summary>
        public bool DownloadLibrary(Models.ModelLocation objLocationToInstallTo, Models.ModelOnlineLibrary objLibrayToInstall)
        {
            // The extension is fetched again on every call, so the step count and event wiring
            // always match the current extension.
            this._objDownloaderExtension = global::PELRIMEX.Common.Interface.Services.ServiceMain.GetILibraryDownloaderExtension();
            this._objLocationToInstallTo = objLocationToInstallTo;
            this._objLibrayToInstall = objLibrayToInstall;
            // Logging runs before any progress state is reset, so a refused request raises no
            // progress event at all.
            if ((this.LogLibraryDownload() == false))
            {
                return false;
            }
            // For example, if the extension reports 2 additional steps the total is 4, and each
            // stage is worth 100 / 4 = 25 points of overall progress.
            this._iTotalSteps = (2 + this._objDownloaderExtension.GetAditionalSteps());
            this._iLibraryInstallProgress = 0;
            this._enumCurrentPhase = LibraryDownloader.Phase.Downloading;
            this._iCurrentStep = 0;
            // Tells listeners a new run has started, with 0 overall and 0 partial.
            this.ReportProgressChanged(0);
            LibraryDownloadInfo objInfo = new LibraryDownloadInfo(this._objLocationToInstallTo.Location, this._objLibrayToInstall.Author.Number, this._objLibrayToInstall.Number);
            LibraryDownloader objDownloader = new LibraryDownloader(objInfo);
            try
            {
                // Download and decompress progress of the library share one handler, and the same
                // goes for failures. Only _enumCurrentPhase, changed by the finished handlers,
                // tells the two apart in reports and log lines.
                objDownloader.OnDownloadProgressChanged += new global::PELRIMEX.Common.Interface.ProgressChangedHandler<LibraryDownloadInfo>(this.objLibraryDownloader_OnDownloadProgressChanged);
                objDownloader.OnDownloadFailed += new global::PELRIMEX.Common.Interface.ProgressFailedHandler<LibraryDownloadInfo>(this.objLibraryDownloader_OnDownloadFailed);
                objDownloader.OnDownloadFinished += new global::PELRIMEX.Common.Interface.ProgressFinishedHandler<LibraryDownloadInfo>(this.objLibraryDownloader_OnDownloadFinished);
                objDownloader.OnDecompressProgressChanged += new global::PELRIMEX.Common.Interface.ProgressChangedHandler<LibraryDownloadInfo>(this.objLibraryDownloader_OnDownloadProgressChanged);
                objDownloader.OnDecompressFailed += new global::PELRIMEX.Common.Interface.ProgressFailedHandler<LibraryDownloadInfo>(this.objLibraryDownloader_OnDownloadFailed);
                objDownloader.OnDecompressFinished += new global::PELRIMEX.Common.Interface.ProgressFinishedHandler<LibraryDownloadInfo>(this.objLibraryDownloader_OnDecompressFinished);
                // The extension's handlers are attached before the library download starts because
                // objLibraryDownloader_OnDecompressFinished starts the extension's download from
                // inside the library's event chain.
                this._objDownloaderExtension.OnDownloadProgressChanged += new global::PELRIMEX.Common.Interface.ProgressChangedHandler<ExtendedMetadataDownloadInfo>(this.objExtensionDownloader_OnDownloadProgressChanged);
                this._objDownloaderExtension.OnDownloadFailed += new global::PELRIMEX.Common.Interface.ProgressFailedHandler<ExtendedMetadataDownloadInfo>(this.objExtensionDownloader_OnDownloadFailed);
                this._objDownloaderExtension.OnDownloadFinished += new global::PELRIMEX.Common.Interface.ProgressFinishedHandler<ExtendedMetadataDownloadInfo>(this.objExtensionDownloader_OnDownloadFinished);
                this._objDownloaderExtension.OnDecompressProgressChanged += new global::PELRIMEX.Common.Interface.ProgressChangedHandler<ExtendedMetadataDownloadInfo>(this.objExtensionDownloader_OnDownloadProgressChanged);
                this._objDownloaderExtension.OnDecompressFailed += new global::PELRIMEX.Common.Interface.ProgressFailedHandler<ExtendedMetadataDownloadInfo>(this.objExtensionDownloader_OnDownloadFailed);
                this._objDownloaderExtension.OnDecompressFinished += new global::PELRIMEX.Common.Interface.ProgressFinishedHandler<ExtendedMetadataDownloadInfo>(this.objExtensionDownloader_OnDecompressFinished);
                bool bResult = this._objLocationToInstallTo.Manager.LibraryServices.DownloadLibrary(objInfo.AuthorNumber, objInfo.LibraryNumber, objDownloader);
                if (bResult)
                {
                    // The author is marked read-only only when the download succeeded.
                    this._objLocationToInstallTo.SetAuthorAsReadOnly(this._objLibrayToInstall.Author.Number);
                }
                return bResult;
            }
            finally
            {
                // Every handler is detached even when the download throws, so later use of the
                // same downloader or extension object no longer calls into this instance. Removing
                // a freshly built delegate works because delegates compare equal by target and
                // method.
                objDownloader.OnDownloadProgressChanged -= new global::PELRIMEX.Common.Interface.ProgressChangedHandler<LibraryDownloadInfo>(this.objLibraryDownloader_OnDownloadProgressChanged);
                objDownloader.OnDownloadFailed -= new global::PELRIMEX.Common.Interface.ProgressFailedHandler<LibraryDownloadInfo>(this.objLibraryDownloader_OnDownloadFailed);
                objDownloader.OnDownloadFinished -= new global::PELRIMEX.Common.Interface.ProgressFinishedHandler<LibraryDownloadInfo>(this.objLibraryDownloader_OnDownloadFinished);
                objDownloader.OnDecompressProgressChanged -= new global::PELRIMEX.Common.Interface.ProgressChangedHandler<LibraryDownloadInfo>(this.objLibraryDownloader_OnDownloadProgressChanged);
                objDownloader.OnDecompressFailed -= new global::PELRIMEX.Common.Interface.ProgressFailedHandler<LibraryDownloadInfo>(this.objLibraryDownloader_OnDownloadFailed);
                objDownloader.OnDecompressFinished -= new global::PELRIMEX.Common.Interface.ProgressFinishedHandler<LibraryDownloadInfo>(this.objLibraryDownloader_OnDecompressFinished);
                this._objDownloaderExtension.OnDownloadProgressChanged -= new global::PELRIMEX.Common.Interface.ProgressChangedHandler<ExtendedMetadataDownloadInfo>(this.objExtensionDownloader_OnDownloadProgressChanged);
                this._objDownloaderExtension.OnDownloadFailed -= new global::PELRIMEX.Common.Interface.ProgressFailedHandler<ExtendedMetadataDownloadInfo>(this.objExtensionDownloader_OnDownloadFailed);
                this._objDownloaderExtension.OnDownloadFinished -= new global::PELRIMEX.Common.Interface.ProgressFinishedHandler<ExtendedMetadataDownloadInfo>(this.objExtensionDownloader_OnDownloadFinished);
                this._objDownloaderExtension.OnDecompressProgressChanged -= new global::PELRIMEX.Common.Interface.ProgressChangedHandler<ExtendedMetadataDownloadInfo>(this.objExtensionDownloader_OnDownloadProgressChanged);
                this._objDownloaderExtension.OnDecompressFailed -= new global::PELRIMEX.Common.Interface.ProgressFailedHandler<ExtendedMetadataDownloadInfo>(this.objExtensionDownloader_OnDownloadFailed);
                this._objDownloaderExtension.OnDecompressFinished -= new global::PELRIMEX.Common.Interface.ProgressFinishedHandler<ExtendedMetadataDownloadInfo>(this.objExtensionDownloader_OnDecompressFinished);
            }
        }

        /// <summary>
        /// Asks the web service to record the download. On refusal it shows a topmost warning
        /// naming the library and its author, then returns false so DownloadLibrary stops.
        /// </summary>
        private bool LogLibraryDownload()
        {
            if (Services.ServiceWeb.LogDownloadLibrary(this._objLibrayToInstall.Author.Number, this._objLibrayToInstall.Number))
            {
                return true;
            }
            Classes.TopMostMessageBox.Show(string.Format(Properties.Resources.LibraryDownloader_AccessDenied, this._objLibrayToInstall.Name, this._objLibrayToInstall.Author.Name), Properties.Resources.LibraryDownloader_AccessDeniedTitle, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
            return false;
        }

        /// <summary>
        /// Arguments are the current phase, the overall percentage and the percentage of the
        /// current stage.
        /// </summary>
        public event ProgressTotalAndPartialChangedHandler<LibraryDownloader.Phase> OnProgressChanged;

        /// <summary>
        /// Reads the phase and overall progress from fields, so callers must update those fields
        /// before calling it.
        /// </summary>
        private void ReportProgressChanged(int iPctPartial)
        {
            if ((this.OnProgressChanged != null))
            {
                this.OnProgressChanged(this._enumCurrentPhase, this._iLibraryInstallProgress, iPctPartial);
            }
        }

        private void objLibraryDownloader_OnDownloadProgressChanged(LibraryDownloadInfo objItem, int iPctRead)
        {
            // Integer arithmetic: with 4 steps, step 1 and 50% read this gives 50 / 4 = 12 plus 25
            // * 1 = 25, so 37 overall. With 3 steps the stage width truncates to 33, so the last
            // stage at 100% gives 33 + 66 = 99.
            this._iLibraryInstallProgress = ((iPctRead / this._iTotalSteps) 
                        + ((100 / this._iTotalSteps) * this._iCurrentStep));
            this.ReportProgressChanged(iPctRead);
        }

        /// <summary>
        /// Only logs the failure; the step counter and phase are left as they are. The phase in the
        /// message shows whether downloading or decompressing failed.
        /// </summary>
        private void objLibraryDownloader_OnDownloadFailed(LibraryDownloadInfo objItem, System.Exception excError)
        {
            global::PELRIMEX.Common.Interface.Services.ServiceLogger.LogMessage(string.Format("*** Error downloading the library {0} ({1}), author {2} ({3}) - phase {4}. See details below.", this._objLibrayToInstall.Name, this._objLibrayToInstall.Number, this._objLibrayToInstall.Author.Name, this._objLibrayToInstall.Author.Number, this._enumCurrentPhase.ToString()));
            global::PELRIMEX.Common.Interface.Services.ServiceLogger.LogError(excError);
        }

        /// <summary>
        /// The library archive is downloaded, so decompression becomes stage 1 and restarts at 0
        /// partial.
        /// </summary>
        private void objLibraryDownloader_OnDownloadFinished(LibraryDownloadInfo objItem)
        {
            this._enumCurrentPhase = LibraryDownloader.Phase.Decompressing;
            this._iCurrentStep++;
            this.ReportProgressChanged(0);
        }

        /// <summary>
        /// Moves to stage 2 with the phase set back to Downloading before starting the extension,
        /// so the extension's progress is placed after the library's two stages. No report is
        /// raised here; the next one comes from the extension's own events.
        /// </summary>
        private void objLibraryDownloader_OnDecompressFinished(LibraryDownloadInfo objItem)
        {
            this._enumCurrentPhase = LibraryDownloader.Phase.Downloading;
            this._iCurrentStep++;
            this._objDownloaderExtension.DownloadExtendedMetadata(this._objLocationToInstallTo.Location, this._objLibrayToInstall.Author.Number, this._objLibrayToInstall.Author.Name, this._objLibrayToInstall.Number, this._objLibrayToInstall.Name);
        }


        /// <summary>
        /// Uses the same stage formula as the library handler, so the extension's stages continue
        /// the same overall scale.
        /// </summary>
        private void objExtensionDownloader_OnDownloadProgressChanged(ExtendedMetadataDownloadInfo objItem, int iPctRead)
        {
            this._iLibraryInstallProgress = ((iPctRead / this._iTotalSteps) 
                        + ((100 / this._iTotalSteps) * this._iCurrentStep));
            this.ReportProgressChanged(iPctRead);
        }

        /// <summary>
        /// Logs only, as the library failure handler does; nothing records the error for
        /// DownloadLibrary's result.
        /// </summary>
        private void objExtensionDownloader_OnDownloadFailed(ExtendedMetadataDownloadInfo objItem, System.Exception excError)
        {
            global::PELRIMEX.Common.Interface.Services.ServiceLogger.LogMessage(string.Format("*** Error while downloading the extension info for the library {0} ({1}), author {2} ({3}) - phase {4}. See details below.", this._objLibrayToInstall.Name, this._objLibrayToInstall.Number, this._objLibrayToInstall.Author.Name, this._objLibrayToInstall.Author.Number, this._enumCurrentPhase.ToString()));
            global::PELRIMEX.Common.Interface.Services.ServiceLogger.LogError(excError);
        }

        /// <summary>
        /// The extension's download finished, so its decompression becomes the next stage.
        /// </summary>
        private void objExtensionDownloader_OnDownloadFinished(ExtendedMetadataDownloadInfo objItem)
        {
            this._enumCurrentPhase = LibraryDownloader.Phase.Decompressing;
            this._iCurrentStep++;
            this.ReportProgressChanged(0);
        }

        /// <summary>
        /// Final report with 100 partial; the overall value keeps whatever the last progress event
        /// computed.
        /// </summary>
        private void objExtensionDownloader_OnDecompressFinished(ExtendedMetadataDownloadInfo objItem)
        {
            this.ReportProgressChanged(100);
        }
    }
    
    /// <summary>
    /// Serves exactly one graphic per instance and is also the listener of its own Downloader,
    /// turning that downloader's callbacks and the later decompression into its own six events.
    /// </summary>
    public class ProductDownloader : global::PELRIMEX.Core.Services.IDownloadProductGraphic, IDownloadListener<global::PELRIMEX.Core.Entities.IGRAPHIC_ANCESTOR> {

        public enum Phase : int
        {
            None = 0,
            Starting = 1,
            Downloading = 2,
            Decompressing = 3,
            Done = 4
        }

        /// <summary>
        /// Resolved once, when the type is initialized, through ServiceRegistryCommon with the
        /// given key and the second argument.
        /// </summary>
        private static readonly string CONST_S_FTP_SERVER = Services.ServiceRegistryCommon.GetServerAddress(Services.ServiceRegistryCommon.CONST_S_CLOUD_FTP_SERVER_REG_KEY, "ftp://cloud.example/");

        private const string CONST_S_FTP_USER = "<FTP_USER>";

        private const string CONST_S_FTP_PASS = "<FTP_PASSWORD>";

        private static readonly string CONST_S_HTTP_SERVER = Services.ServiceRegistryCommon.GetServerAddress(Services.ServiceRegistryCommon.CONST_S_CLOUD_HTTP_SERVER_REG_KEY, "http://cloud.example");

        private const string CONST_S_HTTP_USER = "<HTTP_USER>";

        private const string CONST_S_HTTP_PASS = "<HTTP_PASSWORD>";

        /// <summary>
        /// Builds the relative source path author/library/folder/file, for example
        /// "A1/L7/Graphics/part.tar.gz" for author A1 and library L7.
        /// </summary>
        private const string CONST_S_LIBRARY_PATH_FILE_FORMAT = "{0}/{1}/{2}/{3}";

        private const string CONST_S_LIBRARY_GRAPHICS_FOLDER_NAME = "Graphics";

        /// <summary>
        /// Path.ChangeExtension replaces only the last extension, so "part.dwg" becomes
        /// "part.tar.gz".
        /// </summary>
        private const string CONST_S_LIBRARY_GRAPHIC_COMPRESSED_FILE_EXTENSION = "tar.gz";

        public event global::PELRIMEX.Common.Interface.ProgressFinishedHandler<global::PELRIMEX.Core.Entities.IGRAPHIC_ANCESTOR> OnDownloadFinished;

        public event global::PELRIMEX.Common.Interface.ProgressFailedHandler<global::PELRIMEX.Core.Entities.IGRAPHIC_ANCESTOR> OnDownloadFailed;

        public event global::PELRIMEX.Common.Interface.ProgressChangedHandler<global::PELRIMEX.Core.Entities.IGRAPHIC_ANCESTOR> OnDownloadProgressChanged;

        public event global::PELRIMEX.Common.Interface.ProgressFinishedHandler<global::PELRIMEX.Core.Entities.IGRAPHIC_ANCESTOR> OnDecompressFinished;

        public event global::PELRIMEX.Common.Interface.ProgressFailedHandler<global::PELRIMEX.Core.Entities.IGRAPHIC_ANCESTOR> OnDecompressFailed;

        public event global::PELRIMEX.Common.Interface.ProgressChangedHandler<global::PELRIMEX.Core.Entities.IGRAPHIC_ANCESTOR> OnDecompressProgressChanged;

        /// <summary>
        /// Created during type initialization and used by every instance constructed with
        /// bUseSharedConnection set; the other instances get a connection of their own from the
        /// same FTP settings.
        /// </summary>
        private static FTPClient _objSharedFTPClient = new FTPClient(CONST_S_FTP_SERVER, CONST_S_FTP_USER, CONST_S_FTP_PASS);

        private Downloader<global::PELRIMEX.Core.Entities.IGRAPHIC_ANCESTOR> _objCurrentDownloader;

        private global::PELRIMEX.Core.Entities.IGRAPHIC_ANCESTOR _objCurrentGraphic;

        /// <summary>
        /// Only its directory is used, as the destination of the decompression.
        /// </summary>
        private string _sDownloadTargetFile;
        
        /// <summary>
        /// Created by DownloadFile and stays null until then; CancelDownload and the decompress
        /// failure cleanup both read it.
        /// </summary>
        private DownloadInfo<global::PELRIMEX.Core.Entities.IGRAPHIC_ANCESTOR> _objDownloadInfo;

        /// <summary>
        /// Last error from download or decompression. DownloadFile does not clear it, so once it is
        /// set every later DownloadFile on this instance returns false.
        /// </summary>
        private System.Exception _excError;

        /// <summary>
        /// Passes this instance as the downloader's listener, so the IDownloadListener members
        /// below receive its callbacks.
        /// </summary>
        public ProductDownloader(global::PELRIMEX.Core.Entities.IGRAPHIC_ANCESTOR objGraphic, bool bUseSharedConnection)
        {
            this._objCurrentGraphic = objGraphic;
            if (bUseSharedConnection)
            {
                this._objCurrentDownloader = new Downloader<global::PELRIMEX.Core.Entities.IGRAPHIC_ANCESTOR>(_objSharedFTPClient, CONST_S_HTTP_SERVER, CONST_S_HTTP_USER, CONST_S_HTTP_PASS, false, this);
            }
            else
            {
                this._objCurrentDownloader = new Downloader<global::PELRIMEX.Core.Entities.IGRAPHIC_ANCESTOR>(CONST_S_FTP_SERVER, CONST_S_FTP_USER, CONST_S_FTP_PASS, CONST_S_HTTP_SERVER, CONST_S_HTTP_USER, CONST_S_HTTP_PASS, false, this);
            }
        }

        /// <summary>
        /// Only raises the cancellation flag, and does nothing before DownloadFile has created the
        /// download info. A raised flag makes DownloadFile return false.
        /// </summary>
        public void CancelDownload()
        {
            if ((this._objDownloadInfo != null))
            {
                this._objDownloadInfo.CancellationPending = true;
            }
        }

        /// <summary>
        /// Throws when given a graphic other than the one passed to the constructor (a reference
        /// comparison, since the operands are interface-typed). Returns true only when no error was
        /// recorded and no cancellation was requested; any exception from building paths or
        /// downloading is swallowed, giving false without setting _excError.
        /// </summary>
        bool global::PELRIMEX.Core.Services.IDownloadProductGraphic.DownloadFile(global::PELRIMEX.Core.Entities.IGRAPHIC_ANCESTOR objGraphic, string sTargetFile)
        {
            if ((objGraphic != this._objCurrentGraphic))
            {
                throw new System.UnauthorizedAccessException("Wrong downloader, you should create a new one for each product");
            }
            if ((this.LogProductDownload(objGraphic) == false))
            {
                return false;
            }
            this._sDownloadTargetFile = sTargetFile;
            try
            {
                string sAuthorNumber = objGraphic.Library.Author.Number;
                string sLibraryNumber = objGraphic.Library.Number;
                string sTempFileName = System.IO.Path.ChangeExtension(objGraphic.Filename, CONST_S_LIBRARY_GRAPHIC_COMPRESSED_FILE_EXTENSION);
                string sHTTPSourceFile = string.Format(CONST_S_LIBRARY_PATH_FILE_FORMAT, sAuthorNumber, sLibraryNumber, CONST_S_LIBRARY_GRAPHICS_FOLDER_NAME, sTempFileName);
                // With temp "C:\T\", author A1 and library L7 the folder becomes
                // "C:\T\A1\L7\Graphics", created if absent; the archive is downloaded there under
                // its tar.gz name.
                string sDownloadFolder = System.IO.Directory.CreateDirectory(System.IO.Path.Combine(System.IO.Path.GetTempPath(), sAuthorNumber)).FullName;
                sDownloadFolder = System.IO.Path.Combine(System.IO.Path.Combine(sDownloadFolder, sLibraryNumber), CONST_S_LIBRARY_GRAPHICS_FOLDER_NAME);
                if (System.IO.Directory.Exists(sDownloadFolder))
                {
                    sDownloadFolder = new System.IO.DirectoryInfo(sDownloadFolder).FullName;
                }
                else
                {
                    sDownloadFolder = System.IO.Directory.CreateDirectory(sDownloadFolder).FullName;
                }
                // The graphic travels as the Tag, and the listener callbacks hand it back out
                // through the events.
                this._objDownloadInfo = new DownloadInfo<global::PELRIMEX.Core.Entities.IGRAPHIC_ANCESTOR>(objGraphic, sHTTPSourceFile, System.IO.Path.Combine(sDownloadFolder, sTempFileName));
                this._objCurrentDownloader.Download(this._objDownloadInfo);
                // _excError is set by the listener and decompress failure callbacks, so this
                // reflects any failure they reported during Download.
                return ((this._excError == null) 
                            && (this._objDownloadInfo.CancellationPending == false));
            }
            catch
            {
                return false;
            }
        }

        System.Exception global::PELRIMEX.Core.Services.IDownloadProductGraphic.GetLastError()
        {
            return this._excError;
        }

        /// <summary>
        /// Graphics that are not product graphics are allowed without logging. Product graphics are
        /// logged with the part number and file name, and a refusal shows a topmost warning and
        /// returns false.
        /// </summary>
        private bool LogProductDownload(global::PELRIMEX.Core.Entities.IGRAPHIC_ANCESTOR objGraphic)
        {
            if ((objGraphic is global::PELRIMEX.Core.Entities.IPRODUCT_GRAPHIC))
            {
                global::PELRIMEX.Core.Entities.IPRODUCT objProduct = (objGraphic as global::PELRIMEX.Core.Entities.IPRODUCT_GRAPHIC).Product;
                if (Services.ServiceWeb.LogProductDownload(
                            objGraphic.Library.Author.Number,
                            objGraphic.Library.Number,
                            objProduct.PartNumber,
                            objGraphic.Filename))
                {
                    return true;
                }
                Classes.TopMostMessageBox.Show(string.Format(Properties.Resources.ProductDownloader_AccessDenied, objGraphic.Filename, objProduct.PartNumber, objGraphic.Library.Name, objGraphic.Library.Author.Name), Properties.Resources.ProductDownloader_AccessDeniedTitle, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Raises OnDownloadFinished first, then unpacks the temp archive into the target file's
        /// folder. An exception thrown by DecompressFile is routed to the same handler as a
        /// reported failure, so the error is recorded and the archive removed either way.
        /// </summary>
        void IDownloadListener<global::PELRIMEX.Core.Entities.IGRAPHIC_ANCESTOR>.DownloadFinished(DownloadInfo<global::PELRIMEX.Core.Entities.IGRAPHIC_ANCESTOR> objInfo)
        {
            if ((this.OnDownloadFinished != null))
            {
                this.OnDownloadFinished(objInfo.Tag);
            }
            Compressor objCompressor = new Compressor();
            objCompressor.ProgressFinished += new global::PELRIMEX.Common.Interface.ProgressFinishedHandler<Compressor>(objCompressor_ProgressFinished);
            objCompressor.ProgressChanged += new global::PELRIMEX.Common.Interface.ProgressChangedHandler<Compressor>(objCompressor_ProgressChanged);
            objCompressor.ProgressFailed += new global::PELRIMEX.Common.Interface.ProgressFailedHandler<Compressor>(objCompressor_ProgressFailed);
            try
            {
                objCompressor.DecompressFile(objInfo.TempDownloadFullPath, System.IO.Path.GetDirectoryName(this._sDownloadTargetFile));
            }
            catch (System.Exception excError)
            {
                this.objCompressor_ProgressFailed(objCompressor, excError);
            }
            finally
            {
                // The compressor is local to this call; detaching keeps the pattern used for the
                // downloader.
                objCompressor.ProgressFinished -= new global::PELRIMEX.Common.Interface.ProgressFinishedHandler<Compressor>(objCompressor_ProgressFinished);
                objCompressor.ProgressChanged -= new global::PELRIMEX.Common.Interface.ProgressChangedHandler<Compressor>(objCompressor_ProgressChanged);
                objCompressor.ProgressFailed -= new global::PELRIMEX.Common.Interface.ProgressFailedHandler<Compressor>(objCompressor_ProgressFailed);
            }
        }

        /// <summary>
        /// Stores the error so that DownloadFile returns false and GetLastError returns it, then
        /// forwards it with the graphic from the Tag.
        /// </summary>
        void IDownloadListener<global::PELRIMEX.Core.Entities.IGRAPHIC_ANCESTOR>.DownloadFailed(DownloadInfo<global::PELRIMEX.Core.Entities.IGRAPHIC_ANCESTOR> objInfo, System.Exception excError)
        {
            this._excError = excError;
            if ((this.OnDownloadFailed != null))
            {
                this.OnDownloadFailed(objInfo.Tag, excError);
            }
        }

        void IDownloadListener<global::PELRIMEX.Core.Entities.IGRAPHIC_ANCESTOR>.DownloadProgressChanged(DownloadInfo<global::PELRIMEX.Core.Entities.IGRAPHIC_ANCESTOR> objInfo, int iPctRead)
        {
            if ((this.OnDownloadProgressChanged != null))
            {
                this.OnDownloadProgressChanged(objInfo.Tag, iPctRead);
            }
        }

        /// <summary>
        /// Only logs; the error is not stored, so it does not affect DownloadFile's result.
        /// </summary>
        void IDownloadListener<global::PELRIMEX.Core.Entities.IGRAPHIC_ANCESTOR>.LogPossibleExpectedError(System.Exception excError)
        {
            global::PELRIMEX.Common.Interface.Services.ServiceLogger.LogError(excError);
        }

        /// <summary>
        /// Reports the current graphic rather than the compressor, so subscribers see the same
        /// sender for every event.
        /// </summary>
        void objCompressor_ProgressChanged(Compressor objItem, int iPctRead)
        {
            if ((this.OnDecompressProgressChanged != null))
            {
                this.OnDecompressProgressChanged(this._objCurrentGraphic, iPctRead);
            }
        }

        /// <summary>
        /// Records the error, deletes the temp archive while ignoring any deletion error, then
        /// raises OnDecompressFailed. The archive is removed only on this failure path.
        /// </summary>
        void objCompressor_ProgressFailed(Compressor objItem, System.Exception excError)
        {
            this._excError = excError;
            try
            {
                if (System.IO.File.Exists(this._objDownloadInfo.TempDownloadFullPath))
                {
                    System.IO.File.Delete(this._objDownloadInfo.TempDownloadFullPath);
                }
            }
            catch { }
            if ((this.OnDecompressFailed != null))
            {
                this.OnDecompressFailed(this._objCurrentGraphic, excError);
            }
        }

        /// <summary>
        /// Passes the current graphic, matching the other decompress events.
        /// </summary>
        void objCompressor_ProgressFinished(Compressor objItem)
        {
            if ((this.OnDecompressFinished != null))
            {
                this.OnDecompressFinished(this._objCurrentGraphic);
            }
        }
    }

}
