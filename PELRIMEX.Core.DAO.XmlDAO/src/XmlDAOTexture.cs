using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using PELRIMEX.Core.Entities;
using PELRIMEX.Core.Services;
using PELRIMEX.Core.Utils;

namespace PELRIMEX.Core.DAO.XmlDAO
{
	/// <summary>
	/// This class is used to manage the loading and storing of textures.
	/// Textures are another type of data that can be loaded indipendently
	/// from the product libraries. Texture managing is quite simple because
	/// they are written and read on disk singularly, consequently synchronization
	/// methods are not provided.
	/// 
	/// If a user needs to share its texture collection with someone else, it is
	/// suggested to send him/a zipped collection of textures, taken from
	/// ServiceManager.GetCurrentLocationAuthorTexturesPath().
	/// </summary>
	public class XmlDAOTexture : AXMLLocationAwareDAO, ITextureDAO, IIDSLocationAwareDAO
	{
		/// <summary>
		/// Every texture is its own "&lt;number&gt;.xml" file in the author folder. The info file
		/// uses the same extension, so it shows up in the same file listings.
		/// </summary>
		private const string CONST_S_TEXTURE_FILE_EXTENSION = "xml";
		private const string CONST_S_TEXTURES_INFO_FILENAME = "textures_info.xml";
		private const string CONST_S_TEXTURES_INFO_ROOT_TAG = "texturesinfo";
		private const string CONST_S_ATT_AUTHOR_NUMBER = "author";
		private const string CONST_S_ATT_METADATA_DATE = "metadate";
		private const string CONST_S_ATT_TEXTURES_COUNT = "count";

		/// <summary>
		/// There are two caches: up to 50 per-author info entries and up to 500 textures.
		/// </summary>
		private CacheManager<string, XmlAuthorTexturesInfo> _mapTexturesInfoByKey = new CacheManager<string, XmlAuthorTexturesInfo>(50);
		private CacheManager<string, XmlTexture> _mapTextureByKey = new CacheManager<string, XmlTexture>(500);

		//Object instantiated once to serialize a texture's children attribute
		private XmlTextureMapper _objInterfaceMapper = new XmlTextureMapper();

		#region Constructors

		public XmlDAOTexture(ILOCATION objLocation)
			: base(objLocation)
		{
		}

		#endregion


		#region ITextureDAO Members

		/// <summary>
		/// Loads a single texture from the memory
		/// </summary>
		/// <param name="objAuthor">The texture author to load</param>
		/// <param name="sTextureNumber">The user required texture number</param>
		/// <returns>The correctly loaded texture, or null when not found</returns>
		IEDITABLE_TEXTURE ITextureDAO.GetTexture(IAUTHOR objAuthor, string sTextureNumber)
		{
			// The path lookup is not guarded here, unlike the bulk load. Any exception it throws
			// is passed to the caller.
			return DoGetTexture(sTextureNumber, objAuthor, ServiceManager.GetCurrentLocationAuthorTexturesPath(objAuthor));
		}

		/// <summary>
		/// Loads all the texture available for a certain author and
		/// location
		/// </summary>
		/// <param name="lstTextures">Collection where results will be stored</param>
		/// <param name="objAuthor">The author whose textures will be loaded</param>
		void ITextureDAO.LoadAllTextureList(ICollection<IEDITABLE_TEXTURE> lstTextures, IAUTHOR objAuthor)
		{
			string sAuthorPath = null;
			try
			{
				sAuthorPath = ServiceManager.GetCurrentLocationAuthorTexturesPath(objAuthor);
				if (!Directory.Exists(sAuthorPath)) { return; }
			}
			catch (Exception) { return; }

			// This listing also returns textures_info.xml, which is skipped.
			string[] arrTextureFiles = Directory.GetFiles(sAuthorPath, "*." + CONST_S_TEXTURE_FILE_EXTENSION);
			IEDITABLE_TEXTURE objTexture;
			foreach (string sFile in arrTextureFiles)
			{
				if (string.Equals(Path.GetFileName(sFile), CONST_S_TEXTURES_INFO_FILENAME, StringComparison.OrdinalIgnoreCase)) { continue; }
				objTexture = DoGetTexture(Path.GetFileNameWithoutExtension(sFile), objAuthor, sAuthorPath);
				if (objTexture != null)
				{
					lstTextures.Add(objTexture);
				}
			}
		}

		/// <summary>
		/// Updates the in memory info transients and metadata, both database and file level.
		/// The metadata file path is calculated looking at the author location as defined in the direct implementations
		/// of this interface.
		/// 
		/// In case the manager is configured to use caching, the author texture info will be updated as well.
		/// </summary>
		/// <param name="objAuthor">The author owning the texture info</param>
		/// <returns>The texture info updated with transients properties updated and, if not available already, the metadata</returns>
		IAUTHOR_TEXTURES_INFO ITextureDAO.UpdateTexturesInfo(IAUTHOR objAuthor)
		{
			XmlAuthorTexturesInfo objTexturesInfo = DoGetTexturesInfo(objAuthor);

			if (objTexturesInfo == null)
			{
				objTexturesInfo = new XmlAuthorTexturesInfo();
			}

			objTexturesInfo.Author = objAuthor;
			// The count is taken from the files on disk, not from the stored info.
			objTexturesInfo.TexturesCount = ((ITextureDAO)this).GetTotalTextureCount(objAuthor);
			objTexturesInfo.MetadataDateUTC = objAuthor.TexturesMetadataDateUTC;

			// The info file goes in the same folder as the texture files, and each write replaces
			// the root attributes author, metadate and count.
			string sAuthorPath = ServiceManager.GetCurrentLocationAuthorTexturesPath(objAuthor);
			string sTexturesInfoPath = Path.Combine(sAuthorPath, CONST_S_TEXTURES_INFO_FILENAME);

			SingleTreeLevelXmlDB objInfoXmlDb = new SingleTreeLevelXmlDB(sTexturesInfoPath, CONST_S_TEXTURES_INFO_ROOT_TAG, new XmlTagType(CONST_S_TEXTURES_INFO_ROOT_TAG, CONST_S_ATT_AUTHOR_NUMBER));

			Dictionary<string, string> mapAttributes = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);
			mapAttributes[CONST_S_ATT_AUTHOR_NUMBER] = objAuthor.Number;
			mapAttributes[CONST_S_ATT_METADATA_DATE] = AXmlDB.ConvertDateToString(objTexturesInfo.MetadataDateUTC);
			mapAttributes[CONST_S_ATT_TEXTURES_COUNT] = objTexturesInfo.TexturesCount.ToString();

			objInfoXmlDb.WriteRootAttributes(mapAttributes);

			//Cache updating if caching is enabled
			_mapTexturesInfoByKey.Update(objAuthor.Number, objTexturesInfo);
			return objTexturesInfo;
		}

		/// <summary>
		/// This method access all texture files in the author texture path and performs an update
		/// on all the image info attributes, like file size and last file modified date-time.
		/// This depends on file organization and is generally not called by the XmlDAO.
		/// </summary>
		/// <param name="objAuthor">The author owning the textures</param>
		void ITextureDAO.UpdateImageFilesInfo(IAUTHOR objAuthor)
		{
			string sAuthorPath = null;
			string sAuthorGraphicsPath = null;
			try
			{
				sAuthorPath = ServiceManager.GetCurrentLocationAuthorTexturesPath(objAuthor);
				if (!Directory.Exists(sAuthorPath)) { return; }
				sAuthorGraphicsPath = ServiceManager.GetCurrentLocationAuthorTexturesGraphicsPath(objAuthor);
				if (!Directory.Exists(sAuthorPath)) { return; }
			}
			catch (Exception) { return; }

			string[] arrTextureFiles = Directory.GetFiles(sAuthorPath, "*." + CONST_S_TEXTURE_FILE_EXTENSION);
			
			XmlTexture objTexture;
			foreach (string sFile in arrTextureFiles)
			{
				if (string.Equals(Path.GetFileName(sFile), CONST_S_TEXTURES_INFO_FILENAME, StringComparison.OrdinalIgnoreCase)) { continue; }
				// Each texture read here comes from the cache, so cached instances are changed in
				// place before being saved again.
				objTexture = DoGetTexture(Path.GetFileNameWithoutExtension(sFile), objAuthor, sAuthorPath);
				if (objTexture != null)
				{
					if (objTexture.Image != null)
					{
						DoUpdateImageDataFileInfo(sAuthorPath, sAuthorGraphicsPath, objTexture.Image);
					}
					if (objTexture.TransparencyInfo != null && objTexture.TransparencyInfo.Image != null)
					{
						DoUpdateImageDataFileInfo(sAuthorPath, sAuthorGraphicsPath, objTexture.TransparencyInfo.Image);
					}
					if (objTexture.Bump != null && objTexture.Bump.Image != null)
					{
						DoUpdateImageDataFileInfo(sAuthorPath, sAuthorGraphicsPath, objTexture.Bump.Image);
					}
					if (objTexture.Cutouts != null && objTexture.Cutouts.Image != null)
					{
						DoUpdateImageDataFileInfo(sAuthorPath, sAuthorGraphicsPath, objTexture.Cutouts.Image);
					}

					//Save changes
					DoPostTexture(objTexture, sAuthorPath);
				}
			}
		}

		/// <summary>
		/// This method returns the TexturesInfo for the specified author. This depends on caching, which is
		/// disabled by default.
		/// </summary>
		/// <param name="objAuthor">The author whose texture info are desired</param>
		/// <returns></returns>
		IAUTHOR_TEXTURES_INFO ITextureDAO.GetTexturesInfo(IAUTHOR objAuthor)
		{
			return DoGetTexturesInfo(objAuthor);
		}

		/// <summary>
		/// This metho returns the total number of textures in the specified author path, performing a check at
		/// the same time to check for malformed textures count, that can happen due to manual changes of the files.
		/// 
		/// For better performances when accessing texture counts for authors, it is suggested to cache the authors
		/// (using the AuthorsManager.EnableCaching(), after having loaded the metadata file for each location.)
		/// </summary>
		/// <param name="objAuthor"></param>
		/// <returns></returns>
		int ITextureDAO.GetTotalTextureCount(IAUTHOR objAuthor)
		{
			// Get the texture directory and check it for folders
			string sAuthorPath = ServiceManager.GetCurrentLocationAuthorTexturesPath(objAuthor);

			// Without a folder the count is zero and no info file is read.
			if (!Directory.Exists(sAuthorPath)) { return 0; }

			//Texture count performed on standalone files
			string[] arrTextureFiles = Directory.GetFiles(sAuthorPath, "*." + CONST_S_TEXTURE_FILE_EXTENSION);
			string sAuthorTextureInfoFile = Path.Combine(sAuthorPath, CONST_S_TEXTURES_INFO_FILENAME);
			if (File.Exists(sAuthorTextureInfoFile))
			{
				// One file is the info file and is not counted. Math.Max keeps the result at zero
				// or above.
				return Math.Max(0, arrTextureFiles.Length - 1);
			}
			else
			{
				return Math.Max(0, arrTextureFiles.Length);
			}
		}

		#endregion


		public override void DisableCaching()
		{
			this._mapTexturesInfoByKey.DisableCaching();
			this._mapTextureByKey.DisableCaching();
		}

		public override void EnableCaching()
		{
			this._mapTexturesInfoByKey.EnableCaching();
			this._mapTextureByKey.EnableCaching();
		}

		/// <summary>
		/// This method gets the loaded objTexturesInfo out of the cache if it is available, or, if not,
		/// loads a new one from its location and stores it in the local objects list.
		/// </summary>
		/// <param name="objAuthor">The author whose textures info must be loaded</param>
		/// <returns></returns>
		/// <exception cref="System.Xml.XmlException">Input file is invalid</exception>
		/// <exception cref="System.IO.FileNotFoundException">The Author texture info file is not found in its expected location</exception>
		/// <exception cref="System.IO.IOException">There is a hardware reading error</exception>
		private XmlAuthorTexturesInfo DoGetTexturesInfo(IAUTHOR objAuthor)
		{
			//If found, returns it already
			if (_mapTexturesInfoByKey.Contains(objAuthor.Number))
			{
				// On a cache hit the disk is not read, so changes made to the file later are not
				// seen while the entry stays cached.
				return _mapTexturesInfoByKey.GetItem(objAuthor.Number);
			}

			//Otherwise, calculates its path and tries to read it from harddisk
			string sAuthorPath = ServiceManager.GetCurrentLocationAuthorTexturesPath(objAuthor);
			string sTexturesInfoPath = Path.Combine(sAuthorPath, CONST_S_TEXTURES_INFO_FILENAME);

			//Path is converted to xml and read as an Xml node
			SingleTreeLevelXmlDB objInfoXmlDb = new SingleTreeLevelXmlDB(sTexturesInfoPath, CONST_S_TEXTURES_INFO_ROOT_TAG, new XmlTagType(CONST_S_TEXTURES_INFO_ROOT_TAG, CONST_S_ATT_AUTHOR_NUMBER));

			//The node is read here
			XmlNode objInfoNode = objInfoXmlDb.GetRootNodeInfo();
			// A missing or empty info file gives null, and the caller then builds a new info
			// object.
			if (objInfoNode == null) { return null; }

			XmlAuthorTexturesInfo objInfoObject = new XmlAuthorTexturesInfo();
			objInfoObject.Author = objAuthor;
			objInfoObject.MetadataDateUTC = AXmlDB.GetDatetimeAttribute(objInfoNode, CONST_S_ATT_METADATA_DATE);
			// If the count attribute is missing, the count defaults to 0.
			objInfoObject.TexturesCount = AXmlDB.GetOptionalIntegerAttribute(objInfoNode, CONST_S_ATT_TEXTURES_COUNT, 0);

			//Caching performed, if enabled the item will not be overwritten
			_mapTexturesInfoByKey.Update(objAuthor.Number, objInfoObject);
			return objInfoObject;
		}

		/// <summary>
		/// This method loads the specified texture object either from the cache or from file system.
		/// When caching is enabled it stores the copy in memory.
		/// </summary>
		/// <param name="sTextureNumber">The texture</param>
		/// <param name="objAuthor">The Supplier of the texture</param>
		/// <param name="sAuthorPath">The author path where the texture xml file is</param>
		/// <returns>The texture, or null when it is not found or cannot be read</returns>
		private XmlTexture DoGetTexture(string sTextureNumber, IAUTHOR objAuthor, string sAuthorPath)
		{
			//Format <author>|<number>, as for ProductClassification
			string sKey = objAuthor.Number + '|' + sTextureNumber;

			//If found, returns it already
			if (_mapTextureByKey.Contains(sKey))
			{
				return _mapTextureByKey.GetItem(sKey);
			}

			try
			{
				//Otherwise, calculates its path and tries to read it from harddisk
				string sTextureDBPath = Path.Combine(sAuthorPath, Path.ChangeExtension(sTextureNumber, CONST_S_TEXTURE_FILE_EXTENSION));

				if (!File.Exists(sTextureDBPath)) { return null; }

				XmlTexture objTexture = new XmlTexture(objAuthor, sTextureNumber);

				XmlDocument objTextureDocument = new XmlDocument();
				// With no resolver, external DTDs and entities are not fetched while the texture
				// file loads.
				objTextureDocument.XmlResolver = null;
				objTextureDocument.Load(sTextureDBPath);

				XmlConverter.LoadFromDocument(objTextureDocument, objTexture, _objInterfaceMapper);

				//Caching performed, if enabled the item will not be overwritten
				_mapTextureByKey.Update(sKey, objTexture);

				// The back-references from images to their texture are restored after loading,
				// since the file does not hold them.
				if (objTexture.Image != null) { objTexture.Image.Texture = objTexture; }
				if (objTexture.TransparencyInfo != null && objTexture.TransparencyInfo.Image != null) { objTexture.TransparencyInfo.Image.Texture = objTexture; }
				if (objTexture.Bump != null && objTexture.Bump.Image != null) { objTexture.Bump.Image.Texture = objTexture; }
				if (objTexture.Cutouts != null && objTexture.Cutouts.Image != null) { objTexture.Cutouts.Image.Texture = objTexture; }

				return objTexture;
			}
			catch (Exception)
			{
				// A file that cannot be read or parsed counts as not found and is not cached.
				return null;
			}
		}

		/// <summary>
		/// This method saves the specified texture object to xml file
		/// </summary>
		/// <param name="objTextureToSave">The texture to save</param>
		/// <returns>True when file is saved without errors, false in any other case</returns>
		protected bool DoPostTexture(ITEXTURE objTextureToSave)
		{
			try
			{
				string sTextureSupplierPath = ServiceManager.GetCurrentLocationAuthorTexturesPath(objTextureToSave.Author);
				if (!Directory.Exists(sTextureSupplierPath))
				{
					// The author folder is created on the first save, so a new author's first
					// texture can be written.
					Directory.CreateDirectory(sTextureSupplierPath);
				}

				return DoPostTexture(objTextureToSave, sTextureSupplierPath);
			}
			catch (Exception)
			{
				return false;
			}
		}

		private bool DoPostTexture(ITEXTURE objTextureToSave, string sTextureSupplierPath)
		{
			try
			{
				string sTextureDBPath = Path.Combine(sTextureSupplierPath, Path.ChangeExtension(objTextureToSave.Number, CONST_S_TEXTURE_FILE_EXTENSION));

				XmlDocument objTextureDocument = XmlConverter.ConvertToDocument(objTextureToSave);
				string sTempPath = sTextureDBPath + ".tmp";
				objTextureDocument.Save(sTempPath);

				if (File.Exists(sTextureDBPath))
				{
					// The old file is deleted only after the new content has been written to a
					// temporary file, which then takes its place.
					File.Delete(sTextureDBPath);
				}

				File.Move(sTempPath, sTextureDBPath);
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}

		/// <summary>
		/// This method removes the texture specified
		/// </summary>
		/// <param name="objTextureToSave">The texture to remove</param>
		/// <returns>True when file is removed without errors or doesn't exist
		/// at all, false in any other case</returns>
		protected bool DoRemoveTexture(ITEXTURE objTextureToSave)
		{
			try
			{
				string sTextureSupplierPath = ServiceManager.GetCurrentLocationAuthorTexturesPath(objTextureToSave.Author);
				if (!Directory.Exists(sTextureSupplierPath))
				{
					return true;
				}

				return DoRemoveTexture(objTextureToSave, sTextureSupplierPath);
			}
			catch (Exception)
			{
				return false;
			}
		}

		/// <summary>
		/// This method removes the texture specified
		/// </summary>
		/// <param name="objTextureToSave">The texture to remove</param>
		/// <param name="sTextureSupplierPath">The author path where the texture xml file is</param>
		/// <returns>True when file is removed without errors or doesn't exist
		/// at all, false in any other case</returns>
		protected bool DoRemoveTexture(ITEXTURE objTextureToSave, string sTextureSupplierPath)
		{
			try
			{
				// The path is built the same way as for saving, with the texture number plus the
				// ".xml" extension.
				string sTextureDBPath = Path.Combine(sTextureSupplierPath, Path.ChangeExtension(objTextureToSave.Number, CONST_S_TEXTURE_FILE_EXTENSION));

				if (File.Exists(sTextureDBPath))
				{
					File.Delete(sTextureDBPath);
				}
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}

		/// <summary>
		/// This method performs info update for an image data object by using the file metadata taken
		/// from harddrive, starting from the graphics author path
		/// </summary>
		/// <param name="sAuthorPath"></param>
		/// <param name="sAuthorGraphicsPath"></param>
		/// <param name="objImageData"></param>
		private void DoUpdateImageDataFileInfo(string sAuthorPath, string sAuthorGraphicsPath, IEditableImageData objImageData)
		{
			//Graphics update
			try
			{
				// Image files are looked up in the graphics folder, not in the texture folder.
				// Only a missing file is ignored; other IO errors reach the caller.
				FileInfo objFileInfo = new FileInfo(Path.Combine(sAuthorGraphicsPath, objImageData.FileName));
				objImageData.FileSize = objFileInfo.Length;
				objImageData.FileDateUTC = objFileInfo.LastWriteTimeUtc;
			}
			catch (FileNotFoundException) { }
		}

		/// <summary>
		/// This private helper class implements IXmlConverterInterfaceMapper for mapping serialization of images and texture details.
		/// It is implemented in its canonical form, assuming that all interfaces have first letter starting with capital I and that the
		/// correct implementation of the concrete class is attached to the end of the interface name minus this first letter.
		/// </summary>
		private class XmlTextureMapper : IXmlConverterInterfaceMapper
		{
			#region IXmlConverterInterfaceMapper Members

			public Type GetConcreteType(Type objInterfaceType)
			{
				// Checks run in order and the first match wins, so an interface that extends
				// several of these gets the first concrete type listed. Returns null for
				// interfaces not listed.
				if (HasInterface(objInterfaceType, typeof(ITransparencyData))) { return typeof(TransparencyData); }
				if (HasInterface(objInterfaceType, typeof(IBumpData))) { return typeof(BumpData); }
				if (HasInterface(objInterfaceType, typeof(ICutoutsData))) { return typeof(CutoutsData); }
				if (HasInterface(objInterfaceType, typeof(IColorData))) { return typeof(ColorData); }
				if (HasInterface(objInterfaceType, typeof(IAngleValue))) { return typeof(AngleValue); }
				if (HasInterface(objInterfaceType, typeof(IImageData))) { return typeof(ImageData); }
				if (HasInterface(objInterfaceType, typeof(IRotationData))) { return typeof(RotationData); }
				if (HasInterface(objInterfaceType, typeof(IOffsetData))) { return typeof(OffsetData); }
				if (HasInterface(objInterfaceType, typeof(IRepeatData))) { return typeof(RepeatData); }
				if (HasInterface(objInterfaceType, typeof(IScaleData))) { return typeof(ScaleData); }

				return null;
			}

			#endregion

			private bool HasInterface(Type objBase, Type objInterface)
			{
				// Matches the interface itself or any type that implements or extends it.
				return objBase == objInterface || objBase.GetInterfaces().Contains(objInterface);
			}
		}

	}
}
