/*
 * Downloads one library's compressed metadata archive to a per-author, per-library temp folder,
 * then unpacks it into a caller-chosen folder, reporting each phase through events.
 * LibraryDownloader hands itself to a Downloader as the listener, so the Downloader's finished,
 * failed and progress callbacks come back here; the finished callback starts a Compressor, and
 * that Compressor's own callbacks finish the job. State set in DownloadLibraryMetadata (the target
 * metadata path and the DownloadInfo) is read later by those callbacks, so that method must run
 * first. LibraryDownloadInfo is the identity tag carried through every event, and
 * LibraryDownloaderExtensionDefault is an extension that adds no steps.
 */
using System;
using System.Linq;
using System.Text;
using PELRIMEX.Core.Entities;
using System.IO;
using PELRIMEX.Core.Services;
using PELRIMEX.Common.Interface.Services;

namespace PELRIMEX.Common.Interface
{
	/// <summary>
	/// Each instance is bound to the single library given to its constructor, and both the download
	/// and the decompress results are written into its shared fields.
	/// </summary>
	public class LibraryDownloader : ILibraryDownloader, IDownloadListener<LibraryDownloadInfo>
	{
		public enum Phase { Downloading, Decompressing };

		#region Const and Static
		private static readonly string CONST_S_FTP_SERVER = Services.ServiceRegistryCommon.GetServerAddress(Services.ServiceRegistryCommon.CONST_S_FILES_FTP_SERVER_REG_KEY, "ftp://files.example/");
		private const string CONST_S_FTP_USER = "<FTP_USER>";
		private const string CONST_S_FTP_PASS = "<FTP_PASSWORD>";

		private static readonly string CONST_S_HTTP_SERVER = Services.ServiceRegistryCommon.GetServerAddress(Services.ServiceRegistryCommon.CONST_S_FILES_HTTP_SERVER_REG_KEY, "http://files.example");
		private const string CONST_S_HTTP_USER = "";
		private const string CONST_S_HTTP_PASS = "";

		private const string CONST_S_LIBRARY_PATH_FILE_FORMAT = "{0}/{1}/{2}"; // AuthorNumber / LibraryNumber / file name

		private const string CONST_S_LIBRARY_COMMON_FILE = "Common.tar.gz";

		private const string CONST_S_AUTHOR_XML_FILE = "author.xml"; 
		#endregion

		#region Public Events
		public event ProgressFinishedHandler<LibraryDownloadInfo> OnDownloadFinished;
		public event ProgressFailedHandler<LibraryDownloadInfo> OnDownloadFailed;
		public event ProgressChangedHandler<LibraryDownloadInfo> OnDownloadProgressChanged;

		public event ProgressFinishedHandler<LibraryDownloadInfo> OnDecompressFinished;
		public event ProgressFailedHandler<LibraryDownloadInfo> OnDecompressFailed;
		public event ProgressChangedHandler<LibraryDownloadInfo> OnDecompressProgressChanged;		
		#endregion

		#region Private Varibles

		/// <summary>
		/// The transfer engine; it receives this instance as its listener, which routes its
		/// callbacks into the IDownloadListener members below.
		/// </summary>
		private Downloader<LibraryDownloadInfo> _objActualDownloader;
		private LibraryDownloadInfo _objLibraryDownloadInfo;
		/// <summary>
		/// Set by DownloadLibraryMetadata and then read by DownloadFinished and by the compressor
		/// handlers, which clear it, unpack into it and read author.xml from it.
		/// </summary>
		private string _sDownloadTargetLibraryMetadataPath;
		/// <summary>
		/// Built on each download call. CancelDownload and the temp-file cleanup both dereference
		/// it, so they rely on a download having been started.
		/// </summary>
		private DownloadInfo<LibraryDownloadInfo> _objDownloadInfo;
		/// <summary>
		/// Set by either failure path (download or decompress) and checked after Download to decide
		/// the return value.
		/// </summary>
		private Exception _excError;
		#endregion

		#region Creation
		public LibraryDownloader(LibraryDownloadInfo objLibraryDownloadInfo)
		{
			_objLibraryDownloadInfo = objLibraryDownloadInfo;

			_objActualDownloader = new Downloader<LibraryDownloadInfo>(
				CONST_S_FTP_SERVER, CONST_S_FTP_USER, CONST_S_FTP_PASS,
				CONST_S_HTTP_SERVER, CONST_S_HTTP_USER, CONST_S_HTTP_PASS,
				true,
				this);
		} 
		#endregion

		#region Public manipulation 

		/// <summary>
		/// Only raises a flag on the current DownloadInfo. Stopping the transfer is left to the
		/// Downloader, and DownloadLibraryMetadata then returns false.
		/// </summary>
		public void CancelDownload()
		{
			_objDownloadInfo.CancellationPending = true;
		}


		#endregion		

		#region ILibraryDownloader Members

		/// <summary>
		/// Returns true only if Download succeeded, no failure was recorded in _excError, and no
		/// cancellation was requested. Any exception while preparing or downloading is swallowed
		/// and reported as false.
		/// </summary>
		bool ILibraryDownloader.DownloadLibraryMetadata(ILOCATION objTargetLocation, string sAuthorNumber, string sLibraryNumber, string sTargetLibraryMetadataPath)
		{			
			//Check we are making the petition to the right downloader (no error happens, doens't matter)
			if (!_objLibraryDownloadInfo.IsEqual(objTargetLocation, sAuthorNumber, sLibraryNumber))
			{
				// The log shows both identities, so a caller that reused a downloader for another
				// library can see which values did not match.
				ServiceLogger.LogMessage(string.Format(
					"*** ERROR checking the ILibraryDownloader owner (the download will not happen). The data compared is:\n\n" +
					"Source Location: {0} ({1})\nSource Author: {2}\nSource Library: {3}" +
					"\n\nTarget Location: {4} ({5})\nTarget Author: {6}\nTarget Library: {7}", 
					 _objLibraryDownloadInfo.Location.Name, _objLibraryDownloadInfo.Location.Path, _objLibraryDownloadInfo.AuthorNumber, _objLibraryDownloadInfo.LibraryNumber,
					objTargetLocation.Name, objTargetLocation.Path, sAuthorNumber, sLibraryNumber));

				// This is thrown outside the try block, so it reaches the caller instead of
				// becoming a false result.
				throw new UnauthorizedAccessException("Wrong downloader, you should create a new one for each library");
			}

			// This must be stored before the download starts, because DownloadFinished unpacks
			// into this path.
			this._sDownloadTargetLibraryMetadataPath = sTargetLibraryMetadataPath;

			try
			{
				// Builds the remote path. For example, author "A12" and library "L3" give
				// "A12/L3/Common.tar.gz".
				string sBaseFTPPath = string.Format(CONST_S_LIBRARY_PATH_FILE_FORMAT, sAuthorNumber, sLibraryNumber, CONST_S_LIBRARY_COMMON_FILE);

				// The local copy mirrors the remote directory part, so the example above lands in
				// the temp path's PELRIMEXLibrary folder under A12 and then L3.
				string sTempDownloadDirectory = Path.Combine(Path.GetTempPath(), "PELRIMEXLibrary");

				//Create the base file and get the full file name
				string sTargetFilePath = Path.Combine(sTempDownloadDirectory, Path.GetDirectoryName(sBaseFTPPath));
				// Both branches produce the absolute folder path. CreateDirectory also makes any
				// missing parent folders.
				if (Directory.Exists(sTargetFilePath))
				{
					sTargetFilePath = new DirectoryInfo(sTargetFilePath).FullName;
				}
				else
				{
					sTargetFilePath = Directory.CreateDirectory(sTargetFilePath).FullName;
				}

				string sTargetFilePathFull = Path.Combine(sTargetFilePath, CONST_S_LIBRARY_COMMON_FILE);


				_objDownloadInfo = new DownloadInfo<LibraryDownloadInfo>(_objLibraryDownloadInfo, sBaseFTPPath, sTargetFilePathFull);
				if (!_objActualDownloader.Download(_objDownloadInfo))
				{
					return false;
				}

				return _excError == null && !_objDownloadInfo.CancellationPending;
			}
			catch (Exception)
			{
				return false;
			}
		}

		#endregion

		#region IDownloadListener<LibraryDownloadInfo> Members

		/// <summary>
		/// Raises OnDownloadFinished first and then decompresses the downloaded archive. Each
		/// decompress outcome, including an exception thrown here, is sent to the compressor
		/// handlers.
		/// </summary>
		void IDownloadListener<LibraryDownloadInfo>.DownloadFinished(DownloadInfo<LibraryDownloadInfo> objInfo)
		{
			if (this.OnDownloadFinished != null)
			{
				this.OnDownloadFinished(objInfo.Tag);
			}

			//Now decompress the file
			Compressor objCompressor = new Compressor();

			objCompressor.ProgressFinished += new ProgressFinishedHandler<Compressor>(objCompressor_ProgressFinished);
			objCompressor.ProgressChanged += new ProgressChangedHandler<Compressor>(objCompressor_ProgressChanged);
			objCompressor.ProgressFailed += new ProgressFailedHandler<Compressor>(objCompressor_ProgressFailed);

			try
			{
				//Before decompress first delete the folder contents (if it existed)
				if (Directory.Exists(_sDownloadTargetLibraryMetadataPath))
				{
					// Files and subfolders are removed, but the target folder itself is kept, so
					// the unpacked contents replace the previous ones without leaving stale files.
					foreach (string sFileName in Directory.GetFiles(_sDownloadTargetLibraryMetadataPath))
					{
						File.Delete(sFileName);
					}
					foreach (string sDirName in Directory.GetDirectories(_sDownloadTargetLibraryMetadataPath))
					{
						Directory.Delete(sDirName, true);
					}

				}

				objCompressor.DecompressFile(objInfo.TempDownloadFullPath, this._sDownloadTargetLibraryMetadataPath);
			}
			catch (Exception excError)
			{
				// A failure while clearing the folder or while decompressing takes the same path
				// as a reported compressor failure: the error is recorded, the archive is deleted,
				// and OnDecompressFailed is raised.
				this.objCompressor_ProgressFailed(objCompressor, excError);
			}
			finally
			{
				// Unsubscribing with new delegate instances works because delegates compare equal
				// when they share a target and a method.
				objCompressor.ProgressFinished -= new ProgressFinishedHandler<Compressor>(objCompressor_ProgressFinished);
				objCompressor.ProgressChanged -= new ProgressChangedHandler<Compressor>(objCompressor_ProgressChanged);
				objCompressor.ProgressFailed -= new ProgressFailedHandler<Compressor>(objCompressor_ProgressFailed);
			}
		}

		/// <summary>
		/// Recording the error makes DownloadLibraryMetadata return false even if Download itself
		/// reported success.
		/// </summary>
		void IDownloadListener<LibraryDownloadInfo>.DownloadFailed(DownloadInfo<LibraryDownloadInfo> objInfo, Exception excError)
		{
			_excError = excError;

			if (this.OnDownloadFailed != null)
			{
				this.OnDownloadFailed(objInfo.Tag, excError);
			}

		}

		void IDownloadListener<LibraryDownloadInfo>.DownloadProgressChanged(DownloadInfo<LibraryDownloadInfo> objInfo, int iPctRead)
		{
			if (this.OnDownloadProgressChanged != null)
			{
				this.OnDownloadProgressChanged(objInfo.Tag, iPctRead);
			}
		}

		/// <summary>
		/// Errors the downloader treats as possibly expected are only logged. They do not set
		/// _excError.
		/// </summary>
		void IDownloadListener<LibraryDownloadInfo>.LogPossibleExpectedError(Exception excError)
		{
			ServiceLogger.LogError(excError);
		}

		#endregion

		#region Compressor Events
		/// <summary>
		/// The progress is tagged with the constructor's library info, not with a DownloadInfo tag.
		/// </summary>
		private void objCompressor_ProgressChanged(Compressor objItem, int iPctRead)
		{
			if (this.OnDecompressProgressChanged != null)
			{
				this.OnDecompressProgressChanged(this._objLibraryDownloadInfo, iPctRead);
			}
		}

		/// <summary>
		/// Deleting the temp archive is best effort, and a failed delete is ignored so that
		/// OnDecompressFailed is still raised.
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
			catch  { }

			if (this.OnDecompressFailed != null)
			{
				this.OnDecompressFailed(this._objLibraryDownloadInfo, excError);
			}
		}

		/// <summary>
		/// After unpacking, this publishes the downloaded author.xml to the author's root folder.
		/// It then removes the unpacked copy and the temp archive. Errors in these steps are
		/// ignored, and OnDecompressFinished is raised regardless.
		/// </summary>
		private void objCompressor_ProgressFinished(Compressor objItem)
		{
			//Decompress OK, the last thing to do is copy the author xml to the localappdata.
			try
			{
				string sFilePathAuthorLibFolder = Path.Combine(ServiceManager.GetAuthorRootLocation(this._objLibraryDownloadInfo.Location, this._objLibraryDownloadInfo.AuthorNumber), CONST_S_AUTHOR_XML_FILE);
				string sFilePathDownloadLibFolder = Path.Combine(this._sDownloadTargetLibraryMetadataPath, CONST_S_AUTHOR_XML_FILE);

				FileInfo objAuthorLibXml = new FileInfo(sFilePathAuthorLibFolder);
				FileInfo objDownloadledLibXml = new FileInfo(sFilePathDownloadLibFolder);

				// The file is copied when the target is missing or older. When the timestamps are
				// equal, it is copied only if the contents differ by hash. A target with a newer
				// timestamp is left as is.
				if (!objAuthorLibXml.Exists)
					File.Copy(sFilePathDownloadLibFolder, sFilePathAuthorLibFolder, true);
				else if (objDownloadledLibXml.LastWriteTimeUtc > objAuthorLibXml.LastWriteTimeUtc)
					File.Copy(sFilePathDownloadLibFolder, sFilePathAuthorLibFolder, true);
				else if (objDownloadledLibXml.LastWriteTimeUtc == objAuthorLibXml.LastWriteTimeUtc)
				{
					//Equal things. Now check the md5 in cas that the date is in the future or something.
					string sAuthorLibMD5 = GetMD5HashFromFile(sFilePathAuthorLibFolder);
					string sDownload = GetMD5HashFromFile(sFilePathDownloadLibFolder);

					if (!sDownload.Equals(sAuthorLibMD5))
						File.Copy(sFilePathDownloadLibFolder, sFilePathAuthorLibFolder, true);
				}

				// Remove the downloaded author xml file
				File.Delete(sFilePathDownloadLibFolder);

				// The archive is no longer needed once it has been unpacked.
				if (File.Exists(_objDownloadInfo.TempDownloadFullPath))
				{
					File.Delete(_objDownloadInfo.TempDownloadFullPath);
				}
			}
			catch (Exception)
			{
				// In this case simply ignore the error, it isn't important
			}

			if (this.OnDecompressFinished != null)
			{
				this.OnDecompressFinished(this._objLibraryDownloadInfo);
			}
		}
		/// <summary>
		/// Returns the file's MD5 hash as lowercase hex, or an empty string if the file cannot be
		/// opened or read.
		/// </summary>
		protected string GetMD5HashFromFile(string fileName)
		{
			try
			{
				FileStream file = new FileStream(fileName, FileMode.Open);
				System.Security.Cryptography.MD5 md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
				byte[] retVal = md5.ComputeHash(file);
				file.Close();

				StringBuilder sb = new StringBuilder();
				for (int i = 0; i < retVal.Length; i++)
				{
					// "x2" writes each byte as two lowercase hex digits, so 16 hash bytes give a
					// 32-character string. For example, the byte 10 becomes "0a".
					sb.Append(retVal[i].ToString("x2"));
				}
				return sb.ToString();
			}
			catch
			{
				return String.Empty;
			}
		}
		#endregion
	}

	/// <summary>
	/// Identifies one library by location, author number and library number. It is passed as the
	/// tag on every progress event.
	/// </summary>
	public class LibraryDownloadInfo
	{
		private ILOCATION _objTargetLocation;
		private string _sAuthorNumber;
		private string _sLibraryNumber;

		public LibraryDownloadInfo(ILIBRARY objLibrary)
		{
			_objTargetLocation = objLibrary.Location;
			_sAuthorNumber = objLibrary.Author.Number;
			_sLibraryNumber = objLibrary.Number;
		}

		public LibraryDownloadInfo(ILOCATION objTargetLocation, string sAuthorNumber, string sLibraryNumber)
		{
			_objTargetLocation = objTargetLocation;
			_sAuthorNumber = sAuthorNumber;
			_sLibraryNumber = sLibraryNumber;
		}

		/// <summary>
		/// All three parts are compared case-insensitively, and location is compared by its Number
		/// alone. For example, author "a12" matches "A12".
		/// </summary>
		public bool IsEqual(ILOCATION objTargetLocation, string sAuthorNumber, string sLibraryNumber)
		{
			return _objTargetLocation.Number.Equals(objTargetLocation.Number,StringComparison.InvariantCultureIgnoreCase)
				&& _sAuthorNumber.Equals(sAuthorNumber, StringComparison.InvariantCultureIgnoreCase)
				&& _sLibraryNumber.Equals(sLibraryNumber, StringComparison.InvariantCultureIgnoreCase);
		}

		public ILOCATION Location { get { return _objTargetLocation; } }
		public string AuthorNumber { get { return _sAuthorNumber; } }
		public string LibraryNumber { get { return _sLibraryNumber; } }
	}

	/// <summary>
	/// A no-op extension that declares its events but never raises them in its own code.
	/// </summary>
	public class LibraryDownloaderExtensionDefault : ILibraryDownloaderExtension
	{
		#region ILibraryDownloaderExtension Members

		/// <summary>
		/// Zero means this extension contributes no extra progress steps.
		/// </summary>
		public int GetAditionalSteps()
		{
			return 0;
		}

		public void DownloadExtendedMetadata(ILOCATION objLocation, string sAuthorNumber, string sAuthorName, string sLibraryNumber, string sLibraryName)
		{
			//Do nothing by default
		}

		public event ProgressFinishedHandler<ExtendedMetadataDownloadInfo> OnDownloadFinished;

		public event ProgressFailedHandler<ExtendedMetadataDownloadInfo> OnDownloadFailed;

		public event ProgressChangedHandler<ExtendedMetadataDownloadInfo> OnDownloadProgressChanged;

		public event ProgressFinishedHandler<ExtendedMetadataDownloadInfo> OnDecompressFinished;

		public event ProgressFailedHandler<ExtendedMetadataDownloadInfo> OnDecompressFailed;

		public event ProgressChangedHandler<ExtendedMetadataDownloadInfo> OnDecompressProgressChanged;

		#endregion
	}
}
