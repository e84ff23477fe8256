using System;
using System.Collections.Generic;
using System.Linq;
using PELRIMEX.Core.Entities;
using PELRIMEX.Core.DAO;
using System.IO;
using PELRIMEX.Core.Utils;

namespace PELRIMEX.Core.Services
{
	/// <summary>
	/// Services texture metadata and image files for one location. It caches which image files were
	/// already checked, so one instance is meant to live as long as its location's session.
	/// </summary>
	public sealed class TextureServices
	{
		/// <summary>
		/// Only to avoid multiple checkings
		/// </summary>
		private const string CONST_S_TEXTURE_IMAGE_FILE_KEY_FORMAT = "{0}_{1}";
		/// <summary>
		/// Supplies the access level that decides whether downloads are allowed.
		/// </summary>
		private ILOCATION _objLocation = null;
		private IOptionDAO _objOptionDAO = null;
		private ITextureDAO _objTextureDAO = null;
		private ILibraryDAO _objLibraryDAO = null;
		/// <summary>
		/// Keys of image files already found present and current, in the form "author_file", so
		/// later calls skip the date check.
		/// </summary>
		private HashSet<string> _lstAlreadyCheckedImageFiles = null;

		internal TextureServices(ILOCATION objLocation, ILibraryDAO objLibraryDAO, IOptionDAO objOptionDAO, ITextureDAO objTextureDAO)
		{
			this._objLocation = objLocation;
			this._objOptionDAO = objOptionDAO;
			this._objTextureDAO = objTextureDAO;
			this._objLibraryDAO = objLibraryDAO;
			this._lstAlreadyCheckedImageFiles = new HashSet<string>();
		}

		/// <summary>
		/// Compare the Textures info about the DB to get the AUTHORs we must to download
		/// </summary>
		public ICollection<IAUTHOR> GetAvailableTexturesMetadaUpdates()
		{
			//Check possibility to download without authentication
			if (this._objLocation.Access == LocationAccess.Read)
			{
				// Raised before any DAO call, so a read-only location never loads or compares
				// authors.
				throw new UnauthorizedAccessException("Can't download to a read only Location");
			}
			//First get all AUTHORs in the DB
			List<IEDITABLE_AUTHOR> lstAuthors = new List<IEDITABLE_AUTHOR>();
			this._objLibraryDAO.LoadAuthors(lstAuthors);

			//Now check update about textures from DB
			ICollection<IAUTHOR> lstUpdatableAuthors = new List<IAUTHOR>();
			IAUTHOR_TEXTURES_INFO objTexturesInfo = null;
			foreach (IEDITABLE_AUTHOR objAuthor in lstAuthors)
			{
				// Authors flagged as having no textures are never reported, even when the server
				// would have data for them.
				if ( objAuthor.ContainsTextures == false )
				{
					continue;
				}
				// A null result means no texture info is stored for this author yet, so the author
				// is treated as new and always listed.
				objTexturesInfo = this._objTextureDAO.GetTexturesInfo(objAuthor);
				if (objTexturesInfo != null)
				{
					//Check the dates, and verify if the Textures count are bigger than the current DB
					if (DateTimeUtils.IsSameDateTime(objAuthor.TexturesMetadataDateUTC, objTexturesInfo.MetadataDateUTC) == false
						|| objTexturesInfo.TexturesCount > this._objTextureDAO.GetTotalTextureCount(objAuthor)
						)
					{
						// Listed when the metadata date differs, or when the stored info promises
						// more textures than the DB holds. A lower count alone does not trigger an
						// update.
						lstUpdatableAuthors.Add(objAuthor);
					}
				}
				else
				{
					//NewAuthor that must be added
					lstUpdatableAuthors.Add(objAuthor);
				}
			}
			return lstUpdatableAuthors;
		}

		public ITEXTURE GetTexture(IAUTHOR objAuthor, string sTextureNumber)
		{
			return this._objTextureDAO.GetTexture(objAuthor, sTextureNumber);
		}

		/// <summary>
		/// Returns the full local path of a texture image, downloading it when it is missing or its
		/// date differs. Returns null only when the file is absent and could not be downloaded. A
		/// failed download over an existing file keeps the old copy.
		/// </summary>
		public string GetTextureImagePath(IImageData objTextureImageData, IDownloadTextureImage objDownloader)
		{
			string sTextureImageFileName = objTextureImageData.FileName;
			string sTextureRootPath = ServiceManager.GetCurrentLocationAuthorTexturesGraphicsPath(objTextureImageData.Texture.Author);
			string sPath = Path.Combine(sTextureRootPath, sTextureImageFileName);
			FileInfo objInfo = new FileInfo(sPath);
			sPath = objInfo.FullName;
			// For example, author "A1" and file "x.jpg" give the key "A1_x.jpg".
			string sKey = String.Format(CONST_S_TEXTURE_IMAGE_FILE_KEY_FORMAT, objTextureImageData.Texture.Author.Number, sTextureImageFileName);
			// Both checks are needed. A file deleted after it was first cached is downloaded again
			// instead of its path being returned.
			if (objInfo.Exists && this._lstAlreadyCheckedImageFiles.Contains(sKey))
			{
				return sPath;
			}
			// Captured before the download because objInfo does not refresh. Later branches need
			// the state as it was before the download.
			bool bExists = objInfo.Exists;
			if (bExists == false || IsDateTimeEqual(objTextureImageData, objInfo) == false)
			{
				//If image don't exists or is not the same date, download it
				Directory.CreateDirectory(objInfo.Directory.FullName);
				// Fails with an IO or access exception before any download starts when the folder
				// cannot be written. The exception goes to the caller.
				CheckWritePrivilegies(objInfo);		//Don't ever catch
				if (objDownloader == null || objDownloader.DownloadFile(objTextureImageData, sPath) == false)
				{
					if (bExists == false)
					{
						return null;
					}
				}
			}
			// Reached both after a successful download and after a failed one over an old file, so
			// a stale file is not checked again in this session.
			this._lstAlreadyCheckedImageFiles.Add(sKey);
			return sPath;
		}

		/// <summary>
		/// Probes write access by creating and deleting an empty ".lck" file beside the target. Any
		/// existing ".lck" file with that name is overwritten and then removed.
		/// </summary>
		private static void CheckWritePrivilegies(FileInfo objInfo)
		{
			string sLckPath = Path.ChangeExtension(objInfo.FullName, "lck");
			File.WriteAllText(sLckPath, "");
			File.Delete(sLckPath);
		}

		/// <summary>
		/// Compares the stored UTC date with the file's last write time. The comparison is done by
		/// DateTimeUtils.CompareDate.
		/// </summary>
		private static bool IsDateTimeEqual(IImageData objTextureImageData, FileInfo objInfo)
		{
			DateTime dtFileEntityDate = objTextureImageData.FileDateUTC;
			DateTime dtFileDate = objInfo.LastWriteTimeUtc;
			return (DateTimeUtils.CompareDate(dtFileEntityDate, dtFileDate) == 0);
		}

		/// <summary>
		/// Gives one entry per product layer using each layer's own texture, with no options
		/// applied.
		/// </summary>
		public TextureApplyingResult GetDefaultTextures(IPRODUCT objProduct)
		{
			TextureApplyingResult objResult = new TextureApplyingResult();
			for (int iLayerIndex = 0, iCountTextureLayer = objProduct.Layers.Count; iLayerIndex < iCountTextureLayer; iLayerIndex++)
			{
				objResult.AddTexture(new TextureAppliedLayer(objProduct.Layers[iLayerIndex]));
			}
			return objResult;
		}

		/// <summary>
		/// Each position is resolved with its own map and stack, so the layers of one group do not
		/// carry over into the next. In the combined layer view, a layer number seen again takes
		/// the texture of the later position.
		/// </summary>
		public TextureApplyingResult GetSelectedTextures(IList<IFinishedPosition> lstPositions)
		{
			TextureApplyingResult objResult = new TextureApplyingResult();
			Dictionary<string, TextureAppliedLayer> mapTextures = null;
			foreach (IFinishedPosition objPosition in lstPositions)
			{
				mapTextures = new Dictionary<string, TextureAppliedLayer>(StringComparer.InvariantCultureIgnoreCase);
				// A new empty stack is passed each time because ReadGroup changes it while it
				// recurses.
				TextureApplier.ReadGroup(objPosition.Group, objPosition.StartSelection, mapTextures, new List<ITEXTURE_LAYER>());
				foreach (TextureAppliedLayer objLayer in mapTextures.Values)
				{
					objResult.AddTexture(objPosition.Group.Number, objLayer);
				}
			}
			return objResult;
		}

		public TextureApplyingResult GetSelectedTextures(IFinishedPosition objPosition)
		{
			TextureApplyingResult objResult = new TextureApplyingResult();
			Dictionary<string, TextureAppliedLayer> mapTextures = new Dictionary<string, TextureAppliedLayer>(StringComparer.InvariantCultureIgnoreCase);
			TextureApplier.ReadGroup(objPosition.Group, objPosition.StartSelection, mapTextures, new List<ITEXTURE_LAYER>());
			foreach (TextureAppliedLayer objLayer in mapTextures.Values)
			{
				objResult.AddTexture(objPosition.Group.Number, objLayer);
			}
			return objResult;
		}

		/// <summary>
		/// Get AUTHOR textures metadata from server according to a AUTHOR Number
		/// then the system check if need the download
		/// </summary>
		/// <param name="sAuthorNumber">AUTHOR number</param>
		/// <param name="objDownloader">object that make connections to download files</param>
		public bool DownloadTexturesMetadata(string sAuthorNumber, IAuthorTexturesDownloader objDownloader)
		{
			//Check possibility to download without authentication
			if (this._objLocation.Access == LocationAccess.Read)
			{
				throw new UnauthorizedAccessException("Can't download to a read only Location");
			}
			//Get the current Location root Textures path
			string sTexturesPath = ServiceManager.GetCurrentLocationAuthorTexturesPath(this._objLocation, sAuthorNumber);
			//Download
			if (objDownloader.DownloadAuthorTexturesMetadata(this._objLocation, sAuthorNumber, sTexturesPath) == true)
			{
				return true;
			}
			return false;
		}
	}
}
