using System.IO;

using PELRIMEX.Controller.Core.Importers;
using PELRIMEX.Core.DAO.XmlDAO;
using PELRIMEX.Core.Entities;
using PELRIMEX.Core.Utils.IOLongPaths;
using PELRIMEX.Core.Services;

namespace PELRIMEX.Controller.Core.DAO.XmlDAO
{
	public class XmlControllerDAOTypicals : XmlDAOLibraryTypical, IControllerLibraryTypicalDAO, PELRIMEX.Requirements.R0013
	{

		public XmlControllerDAOTypicals(ILOCATION objLocation, IProjectManager objProjectManager) : base(objLocation, objProjectManager)
		{
		}
		#region IControllerLibraryTypicalDAO

		/// <summary>
		/// Rebuilds the project's extended properties and graphics from the typical, so anything
		/// left on the project that the typical lacks is dropped.
		/// </summary>
		private void DoSaveProject(IEDITABLE_TYPICAL objTypical)
		{
			string sNumber = objTypical.Number;
			string sName = objTypical.Name;
			string sDescription = objTypical.Description;
			IProject objProject = objTypical.Project;
			ILIBRARY objLibrary = objTypical.Library;

			// update project extended property
			objProject.ExtendedProperties.ClearExtendedProperties();
			foreach (string sPropertyName in objTypical.ExtendedProperties.ExtendedPropertyNames)
			{
				objProject.ExtendedProperties[sPropertyName] = objTypical.ExtendedProperties[sPropertyName];
			}

			// update project graphics AND copy graphic files
			objProject.Graphics.ClearAllGraphics();
			foreach (string sTitle in objTypical.Graphics.GetDWG2DTitles())
			{
				// The graphics are registered under their source file names before the files are
				// copied, and a failed copy does not undo that.
				objProject.Graphics.AddDWG2D(objTypical.Graphics.GetDWG2D(sTitle), sTitle);
			}
			foreach (string sTitle in objTypical.Graphics.GetDWG3DTitles())
			{
				objProject.Graphics.AddDWG3D(objTypical.Graphics.GetDWG3D(sTitle), sTitle);
			}
			foreach (string sTitle in objTypical.Graphics.GetRFATitles())
			{
				objProject.Graphics.AddRFA(objTypical.Graphics.GetRFA(sTitle), sTitle);
			}
			foreach (string sTitle in objTypical.Graphics.GetSKP2DTitles())
			{
				objProject.Graphics.AddSKP2D(objTypical.Graphics.GetSKP2D(sTitle), sTitle);
			}
			foreach (string sTitle in objTypical.Graphics.GetSKP3DTitles())
			{
				objProject.Graphics.AddSKP3D(objTypical.Graphics.GetSKP3D(sTitle), sTitle);
			}
			// now copy the graphics
			CopyTypicalGraphics(objTypical);

			// unit and std area
			objProject.SetLengthUnit(objLibrary.ScaleUnit);
			// Units are taken from the library on every save, so a typical always carries its
			// library's units.
			objProject.SetAngleUnit(objLibrary.AngleUnit);

			// The file path is derived from the number, so saving under an existing number
			// replaces that typical's project file.
			DoSaveProject(sNumber, sName, sDescription, objProject, objLibrary);
		}

		private void CopyTypicalGraphics(IEDITABLE_TYPICAL objTypical)
		{
			foreach (ITYPICAL_GRAPHIC objTypicalGraphic in objTypical.Graphics.GetAllDWG2D())
			{
				CheckAndCopyGraphic(objTypicalGraphic);
			}
			foreach (ITYPICAL_GRAPHIC objTypicalGraphic in objTypical.Graphics.GetAllDWG3D())
			{
				CheckAndCopyGraphic(objTypicalGraphic);
			}
			foreach (ITYPICAL_GRAPHIC objTypicalGraphic in objTypical.Graphics.GetAllRFA())
			{
				CheckAndCopyGraphic(objTypicalGraphic);
			}
			foreach (ITYPICAL_GRAPHIC objTypicalGraphic in objTypical.Graphics.GetAllSKP2D())
			{
				CheckAndCopyGraphic(objTypicalGraphic);
			}
			foreach (ITYPICAL_GRAPHIC objTypicalGraphic in objTypical.Graphics.GetAllSKP3D())
			{
				CheckAndCopyGraphic(objTypicalGraphic);
			}
		}

		/// <summary>
		/// Source graphics that do not exist are skipped without logging.
		/// </summary>
		private void CheckAndCopyGraphic(ITYPICAL_GRAPHIC objGraphic)
		{
			// make sure that the file exists
			if (!ZlpIOHelper.FileExists(objGraphic.Filename))
			{ return; }

			// copy it to the target folder
			string sPath = ServiceManager.GetCurrentLocationLibraryGraphicsPath(objGraphic.Typical.Library);
			if (!ZlpIOHelper.DirectoryExists(sPath))
			{
				ZlpIOHelper.CreateDirectory(sPath);
			}

			// Only the file name is kept, so two graphics with the same name from different source
			// folders overwrite each other in the graphics folder.
			string sFileName = ZlpPathHelper.GetFileNameFromFilePath(objGraphic.Filename);
			string sNewFilename = ZlpPathHelper.Combine(sPath, sFileName);

			// copy ( should overwrite )
			try
			{
				// A failed copy is logged and swallowed, so the save goes on and the project may
				// refer to a graphic missing from the library folder.
				ZlpIOHelper.CopyFile(objGraphic.Filename, sNewFilename, true);
			}
			catch (System.Exception objError)
			{
				ServiceLoggerAncestor.TryLogMessage(string.Format("*** ERROR trying to copy the typical graphic ({0}) to the folder {1}. See details below.", objGraphic.Filename, sPath));
				ServiceLoggerAncestor.TryLogError(objError);
			}
		}

		private void DoSaveProject(string sNumber, string sName, string sDescription, IProject objProject, ILIBRARY objLibrary)
		{
			// get the path to the file
			string sPath = GetTypicalProjectFilePath(objLibrary, sNumber);

			// save it
			_objProjectManager.SaveProject(objProject, sPath, sNumber, sName, sDescription);
		}

		private void DoSaveTypicalThumbnail(string sTypicalNumber, ILIBRARY objLibrary, System.IO.Stream objStream)
		{
			// get the path to the file
			string sPath = GetTypicalPreviewFilePath(objLibrary, sTypicalNumber);
			// delete the file if it exist
			if (ZlpIOHelper.FileExists(sPath))
			{
				// The old preview is deleted first, because File.OpenWrite does not truncate: a
				// shorter new image would otherwise leave trailing bytes of the old file.
				ZlpIOHelper.DeleteFile(sPath);
			}

			// do we have a stream?
			if (objStream == null)
			{ return; }

			// read and save it
			using (FileStream objTargetStream = File.OpenWrite(sPath))
			{
				// read
				int iBufferSize = 2048;
				byte[] arrBytesBuffer = new byte[iBufferSize];
				// Copies in 2048-byte chunks until Read returns 0; a stream holding 5000 bytes
				// takes three writes of 2048, 2048 and 904.
				int iBytesRead = objStream.Read(arrBytesBuffer, 0, iBufferSize);

				while (iBytesRead > 0)
				{
					objTargetStream.Write(arrBytesBuffer, 0, iBytesRead);
					iBytesRead = objStream.Read(arrBytesBuffer, 0, iBufferSize);
				}

				objTargetStream.Flush();
			}
		}

		/// <summary>
		/// Returns true when there is no stored preview or no stream, so a null stream still
		/// reaches DoSaveTypicalThumbnail, which then deletes the old preview.
		/// </summary>
		private bool HasThumbnailChange(IEDITABLE_TYPICAL objTypical, System.IO.Stream objStream)
		{
			// get the path to the file
			string sPath = GetTypicalPreviewFilePath(objTypical.Library, objTypical.Number);

			// check if file exist
			if (!ZlpIOHelper.FileExists(sPath) || objStream == null)
			{ return true; }

			// Only the lengths are compared, so a new thumbnail of the same byte length as the
			// stored file counts as unchanged and is not written.
			using (FileStream objFileStream = File.OpenRead(sPath))
			{
				// check if same length
				if (objFileStream.Length != objStream.Length)
				{ return true; }
			}

			return false;
		}

		#endregion IControllerLibraryTypicalDAO

		#region IControllerObjectDAO
		#region IObjectDAO

		public void PostTypical(IEDITABLE_TYPICAL objNewTypical)
		{
			// --- SAVE PROJECT ---

			// save/update the project
			DoSaveProject(objNewTypical);

			// --- SAVE THUMBNAIL ---

			if (objNewTypical.Thumbnail != null)
			{
				// The stream is read both by HasThumbnailChange (Length only) and by
				// DoSaveTypicalThumbnail (from its current position), so it must report Length and
				// start at position zero.
				using (Stream objStreamThumb = objNewTypical.Thumbnail.GetNewImageStreamInstance())
				{
					// if the thumbnail changed, save it
					if (HasThumbnailChange(objNewTypical, objStreamThumb))
					{
						DoSaveTypicalThumbnail(objNewTypical.Number, objNewTypical.Library, objStreamThumb);
					}
				}
			}

			// Do this LAST!
			// update modified date
			UpdateLibraryModificationDate(objNewTypical.Library);
		}

		public int ImportTypicals(ILIBRARY objLibrary, IImportTypical objImporter)
		{
			int iTotalImported = 0;

			// --- Delete the entire typical folder ----
			string sPath = GetTypicalsBasePath(objLibrary);
			if (Directory.Exists(sPath))
			{
				// The whole typicals folder is deleted before the import, so any typical the
				// importer does not supply is lost and the library ends up holding only the
				// imported set.
				Directory.Delete(sPath, true);
			}

			// Each pass must be matched by CloseCurrentReader; if a read or save throws, the loop
			// ends with the current reader still open and the typicals saved so far kept on disk.
			while (objImporter.OpenReaderForNextTypical()) // LOOP EOF
			{
				// get the typical number
				string sTypicalNumber = objImporter.ReadTypicalNumber();

				// get the project
				IProject objProject = objImporter.ReadProject();

				// get the thumbnail
				IThumbnail objThumbnail = objImporter.ReadThumbnail();

				// save the project
				DoSaveProject(sTypicalNumber, objProject.Name, objProject.Description, objProject, objLibrary);

				// save the thumbnail
				using (Stream objStreamThumb = objThumbnail.GetNewImageStreamInstance())
				{
					DoSaveTypicalThumbnail(sTypicalNumber, objLibrary, objStreamThumb);
				}

				// close the reader
				objImporter.CloseCurrentReader();

				iTotalImported++;
			}

			// update modified date
			UpdateLibraryModificationDate(objLibrary);

			return iTotalImported;
		}

		/// <summary>
		/// The graphic files are left in the shared graphics folder, and the method returns true
		/// even when neither file existed.
		/// </summary>
		public bool RemoveTypical(IEDITABLE_TYPICAL objTypical)
		{
			// -- delete the typical project file ( we ignore all the graphics file )

			string sPath = GetTypicalProjectFilePath(objTypical.Library, objTypical.Number);
			// delete the file if it exist
			if (File.Exists(sPath))
			{
				File.Delete(sPath);
			}

			// -- delete the typical thumbnail file

			string sPath2 = GetTypicalPreviewFilePath(objTypical.Library, objTypical.Number);
			// delete the file if it exist
			if (File.Exists(sPath2))
			{
				File.Delete(sPath2);
			}

			// update modified date
			UpdateLibraryModificationDate(objTypical.Library);

			return true;
		}

		#endregion IObjectDAO
		#endregion IControllerObjectDAO
	}
}
