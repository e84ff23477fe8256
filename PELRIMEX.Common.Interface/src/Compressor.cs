/*
 * Packs files and folders into gzip-compressed tar archives and unpacks them into a folder,
 * reporting progress through events. Each public method opens a chain of streams (file, then gzip,
 * then tar). It gathers TarEntry objects, then writes or reads them in order and feeds a
 * ProgressStrategy from ProgressStrategyFactory. Errors are passed to ProgressFailed rather than
 * thrown, and ProgressFinished marks the end. Callers usually go through the shared Instance, so
 * its event subscribers are shared across every call. AddDirectoryFilesToTar names entries
 * relative to the input root, and IsRelativePathInsideFolder screens entry names during
 * extraction.
 */
using System;
using System.IO;

using ICSharpCode.SharpZipLib.GZip;
using ICSharpCode.SharpZipLib.Tar;

using PELRIMEX.Core.Utils.IOLongPaths;

using PELRIMEX.Common.Interface.Services;

namespace PELRIMEX.Common.Interface
{
    public class Compressor : IReportProgress
    {
        #region Events

        public event ProgressFinishedHandler<Compressor> ProgressFinished;
        public event ProgressFailedHandler<Compressor> ProgressFailed;
        public event ProgressChangedHandler<Compressor> ProgressChanged;
        /// <summary>
        /// Raised with an entry name after each entry is extracted or written, but not by
        /// CompressFile.
        /// </summary>
        public event ProgressItemChangedHandler ProgressItemChanged;

        #endregion Events

        #region Variables

        /// <summary>
        /// The callback receives the tar entry name exactly as it is stored in the archive, using
        /// forward slashes.
        /// </summary>
        public delegate void ProgressItemChangedHandler(Compressor objSender, string sItemName);

        private WindowOwner _objOwner;

        #endregion Variables

        #region Constructors

        public Compressor()
        {
            // The window handle is read once, when the instance is built; for the static Instance,
            // that happens at type initialisation.
            _objOwner = new WindowOwner(ServiceMain.MainWindowHandle);
        }

        #endregion Constructors

        #region Public Methods

        /// <summary>
        /// Extracts a gzip-compressed tar archive into the output folder, reporting progress by extracted size.
        /// </summary>
        /// <param name="sInputTarFilePath"></param>
        /// <param name="sOutputFolderPath"></param>
        public void DecompressFile(string sInputTarFilePath, string sOutputFolderPath)
        {
            // populate the tarball entries, get a count
            long lngTotalFileSize = 0;
            // The archive is read twice. This first pass only adds up the sizes of the
            // non-directory entries so that progress has a total; for example, entries of 100 and
            // 300 bytes give 400.
            using (FileStream tarball = File.Open(sInputTarFilePath, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                using (Stream gzipStream = new GZipInputStream(tarball))
                {
                    using (TarInputStream tarStream = new TarInputStream(gzipStream))
                    {
                        TarEntry tarEntry;
                        while ((tarEntry = tarStream.GetNextEntry()) != null)
                        {
                            if (!tarEntry.IsDirectory)
                            {
                                // Directory entries are skipped in both passes. Folders are
                                // created only from the parent paths of files, so an empty
                                // directory stored in the archive is not recreated.
                                lngTotalFileSize += tarEntry.Size;
                            }
                        }
                    }
                }
            }

            // open & decompress
            using (FileStream tarball = File.Open(sInputTarFilePath, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                using (Stream gzipStream = new GZipInputStream(tarball))
                {
                    using (TarInputStream tarStream = new TarInputStream(gzipStream))
                    {
                        // The total in bytes comes from the first pass. Each later report passes
                        // the running byte count, so with the 100 and 300 byte entries it reports
                        // 100 and then 400.
                        ProgressStrategy objProgress = ProgressStrategyFactory.GetProgressStrategy(this, lngTotalFileSize);
                        long lngCurrent = 0;
                        TarEntry tarEntry;

                        while ((tarEntry = tarStream.GetNextEntry()) != null)
                        {
                            if (!tarEntry.IsDirectory)
                            {
                                // The size is added before the copy, but it is reported only after
                                // the file has been written successfully.
                                lngCurrent += tarEntry.Size;

                                // Converts the unix forward slashes in the filenames to windows backslashes,
                                // and then uses the longed filenanme API to guarantee we don't get stuck
                                // bumping into the dotnet 260 (though; in practicality, 254) character path limit
                                // see http://msdn.microsoft.com/en-us/library/system.io.path.aspx
                                string destFile = tarEntry.Name.Replace('/', Path.DirectorySeparatorChar).TrimStart(Path.DirectorySeparatorChar);

                                // This runs before any folder or file is created, so a rejected
                                // entry stops the whole extraction with nothing written for it.
                                // Entries that were already extracted stay on disk.
                                if (!IsRelativePathInsideFolder(destFile))
                                {
                                    OnProgressFailed(new InvalidDataException(string.Format("The archive entry [{0}] points outside of the output folder.", tarEntry.Name)));

                                    // Every failure path returns without raising ProgressFinished,
                                    // so during extraction exactly one of ProgressFailed or
                                    // ProgressFinished is raised.
                                    return;
                                }

                                // destFile has no leading separator at this point. Without that,
                                // Path.Combine would ignore the output folder and use the entry
                                // path as if it were rooted.
                                string sCurrDestFile = Path.Combine(sOutputFolderPath, destFile);
                                string sCurrDestPath = string.Empty;

                                try
                                {
                                    sCurrDestPath = ZlpPathHelper.GetDirectoryNameFromFilePath(sCurrDestFile);
                                    // Creates every missing folder along the path, so the entries
                                    // can arrive in any order.
                                    ZlpIOHelper.CreateDirectory(sCurrDestPath);
                                }
                                catch (Exception excCreateDir)
                                {
                                    OnProgressFailed(excCreateDir);

                                    return;
                                }

                                try
                                {
                                    using (FileStream outStream = ZlpIOHelper.Open(sCurrDestFile, FileMode.Create))
                                    {
                                        // Copies only the current entry's bytes from the tar
                                        // stream. The stream is then positioned at the next header
                                        // for the following GetNextEntry call.
                                        tarStream.CopyEntryContents(outStream);
                                        outStream.Close();
                                    }

                                    // dotnet's extract method does not preserve the time, so we will restore it here
                                    File.SetLastWriteTimeUtc(sCurrDestFile, tarEntry.ModTime);
                                }
                                catch (Exception excOutStream)
                                {
                                    OnProgressFailed(excOutStream);

                                    return;
                                }

                                // treating each file like the unit to install as a package.
                                objProgress.DoReportProgress(lngCurrent);

                                if (ProgressItemChanged != null)
                                {
                                    // The null check and the call are two separate reads of the
                                    // event field.
                                    ProgressItemChanged(this, tarEntry.Name);
                                }
                            }
                        }
                    }
                }
            }

            OnProgressFinished();
        }

        /// <summary>
        /// Archives every file below sInputFolderPath, with paths relative to that folder, plus the
        /// extra files at the archive root. Directory headers are written while entries are being
        /// collected, so they come before all file data in the archive. Any exception is passed to
        /// ProgressFailed, and ProgressFinished is still raised afterwards.
        /// </summary>
        public void CompressFolder(string sOutputTarFilePath, string sInputFolderPath, string[] arrExtraFiles)
        {
            DirectoryInfo dirRoot = new DirectoryInfo(sInputFolderPath);

            using (FileStream outStream = new FileStream(sOutputTarFilePath, FileMode.Create, FileAccess.Write, FileShare.None))
            {
                using (Stream gzoStream = new GZipOutputStream(outStream))
                {
                    using (TarArchive tarArchive = TarArchive.CreateOutputTarArchive(gzoStream))
                    {
                        try
                        {
                            // Creates the list of entries
                            System.Collections.Generic.List<TarEntry> lstEntries = new System.Collections.Generic.List<TarEntry>();
                            // Writes directory headers straight away and collects file entries
                            // into lstEntries. The file contents are written in the loops below,
                            // so that the number of files is known for progress.
                            AddDirectoryFilesToTar(tarArchive, lstEntries, dirRoot, sInputFolderPath, true);

                            // A null array simply means that there are no extra files.
                            if (arrExtraFiles != null)
                            {
                                // Adds the extra files to the list of entries
                                foreach (string sValidAppModDataFile in arrExtraFiles)
                                {
                                    FileInfo appModDataFile = new FileInfo(sValidAppModDataFile);

                                    try
                                    {
                                        TarEntry tarEntry = TarEntry.CreateEntryFromFile(appModDataFile.FullName);
                                        // Extra files are stored under their bare file name at the
                                        // archive root. Two extra files with the same name produce
                                        // two entries with the same name.
                                        tarEntry.Name = appModDataFile.Name;

                                        lstEntries.Add(tarEntry);
                                    }
                                    catch (Exception excEntryCreateExtra)
                                    {
                                        string sErrorMsg = string.Format("An error has happened while creating an entry for the extra file [{0}]. See inner exception for details.", appModDataFile.FullName);
                                        // Wraps the error with the file path. The outer catch
                                        // turns it into a ProgressFailed notification, and nothing
                                        // more is added after that.
                                        throw new Exception(sErrorMsg, excEntryCreateExtra);
                                    }
                                }
                            }

                            // compress, with progress updates
                            ProgressStrategy objProgress = ProgressStrategyFactory.GetProgressStrategy(this, lstEntries.Count);

                            // The subscriber check is made once, before the loop; the two loops
                            // differ only in raising ProgressItemChanged.
                            if (ProgressItemChanged != null)
                            {
                                for (int i = 0; i < lstEntries.Count; i++)
                                {
                                    TarEntry currEntry = lstEntries[i];

                                    try
                                    {
                                        // package
                                        tarArchive.WriteEntry(currEntry, true);

                                        // Reported as i + 1 because the entry at index i has just
                                        // been completed.
                                        objProgress.DoReportProgress(i + 1);

                                        ProgressItemChanged(this, currEntry.Name);
                                    }
                                    catch (Exception excWriteEntry)
                                    {
                                        string sErrorMsg = string.Format("An error has happened while writing an entry for TarEntry Name [{0}], File [{1}]. Input folder: [{2}]. See inner exception for details.", currEntry.Name, currEntry.File, sInputFolderPath);
                                        throw new Exception(sErrorMsg, excWriteEntry);
                                    }
                                }
                            }
                            else
                            {
                                for (int i = 0; i < lstEntries.Count; i++)
                                {
                                    TarEntry currEntry = lstEntries[i];

                                    try
                                    {
                                        // package
                                        tarArchive.WriteEntry(currEntry, true);

                                        objProgress.DoReportProgress(i + 1);
                                    }
                                    catch (Exception excWriteEntry)
                                    {
                                        string sErrorMsg = string.Format("An error has happened while writing an entry for TarEntry Name [{0}], File [{1}]. Input folder: [{2}]. See inner exception for details.", currEntry.Name, currEntry.File, sInputFolderPath);
                                        throw new Exception(sErrorMsg, excWriteEntry);
                                    }
                                }
                            }
                        }
                        catch (Exception excCompress)
                        {
                            // Any failure is reported here and is not thrown to the caller. The
                            // using blocks still close the tar, gzip and file streams, leaving a
                            // partly written archive at the output path.
                            OnProgressFailed(excCompress);
                        }
                    }
                }
            }

            // Reached after both success and failure, so subscribers to both events get a call
            // when a write fails.
            OnProgressFinished();
        }

        /// <summary>
        /// Creates a compressed archive with the content of every folder with name equals to sFolderNameFilter and o content of arrExtraFiles.
        /// It can be used to compress the content of all sub folders with name AppModData (excluding all others folders) and a specific file.
        /// </summary>
        public void CompressFolders(string sOutputTarFilePath, string sInputFolderPath, string sFolderNameFilter, string[] arrExtraFiles)
        {
            // Entry names are made relative to this root, so a matching folder keeps its full path
            // inside the archive.
            DirectoryInfo dirRoot = new DirectoryInfo(sInputFolderPath);

            using (FileStream outStream = new FileStream(sOutputTarFilePath, FileMode.Create, FileAccess.Write, FileShare.None))
            {
                using (Stream gzoStream = new GZipOutputStream(outStream))
                {
                    using (TarArchive tarArchive = TarArchive.CreateOutputTarArchive(gzoStream))
                    {
                        try
                        {
                            // Creates the list of entries
                            System.Collections.Generic.List<TarEntry> lstEntries = new System.Collections.Generic.List<TarEntry>();

                            // Pesquisa em todos os folders a busca pelo folder desejado
                            System.Collections.Generic.Queue<string> objDirs = new System.Collections.Generic.Queue<string>(Directory.GetDirectories(sInputFolderPath));
                            // Breadth-first search below the input folder. Files directly inside
                            // sInputFolderPath are never archived; only folders are searched.
                            while (objDirs.Count > 0)
                            {
                                string sCurrPath = objDirs.Dequeue();
                                DirectoryInfo objCurrDir = new DirectoryInfo(sCurrPath);
                                // Matching ignores case under the invariant culture. Once a folder
                                // matches, its whole subtree is added and is not searched again,
                                // so a matching folder nested inside it is not added twice. For
                                // example, with root C:\in and filter AppModData,
                                // C:\in\x\AppModData\f.dat becomes x/AppModData/f.dat.
                                if (objCurrDir.Name.Equals(sFolderNameFilter, StringComparison.InvariantCultureIgnoreCase))
                                {
                                    // Adiciona o folder encontrado recursivamente
                                    AddDirectoryFilesToTar(tarArchive, lstEntries, dirRoot, sCurrPath, true);
                                }
                                else
                                {
                                    // Enfileira todos os subfolders para a busca
                                    foreach (string sPath in Directory.GetDirectories(sCurrPath))
                                    {
                                        // Only folders that do not match are expanded, so the
                                        // search goes down until it finds a match or reaches a
                                        // leaf folder.
                                        objDirs.Enqueue(sPath);
                                    }
                                }
                            }

                            // The extra files are handled as in CompressFolder: bare names at the
                            // archive root, and null means there are none.
                            if (arrExtraFiles != null)
                            {
                                // Adds the extra files to the list of entries
                                foreach (string sValidAppModDataFile in arrExtraFiles)
                                {
                                    FileInfo appModDataFile = new FileInfo(sValidAppModDataFile);

                                    try
                                    {
                                        TarEntry tarEntry = TarEntry.CreateEntryFromFile(appModDataFile.FullName);
                                        tarEntry.Name = appModDataFile.Name;

                                        lstEntries.Add(tarEntry);
                                    }
                                    catch (Exception excEntryCreateExtra)
                                    {
                                        string sErrorMsg = string.Format("An error has happened while creating an entry for the extra file [{0}]. See inner exception for details.", appModDataFile.FullName);
                                        throw new Exception(sErrorMsg, excEntryCreateExtra);
                                    }
                                }
                            }

                            // compress, with progress updates
                            ProgressStrategy objProgress = ProgressStrategyFactory.GetProgressStrategy(this, lstEntries.Count);

                            if (ProgressItemChanged != null)
                            {
                                for (int i = 0; i < lstEntries.Count; i++)
                                {
                                    TarEntry currEntry = lstEntries[i];

                                    try
                                    {
                                        // package
                                        tarArchive.WriteEntry(currEntry, true);

                                        objProgress.DoReportProgress(i + 1);

                                        ProgressItemChanged(this, currEntry.Name);
                                    }
                                    catch (Exception excWriteEntry)
                                    {
                                        string sErrorMsg = string.Format("An error has happened while writing an entry for TarEntry Name [{0}], File [{1}]. Input folder: [{2}]. See inner exception for details.", currEntry.Name, currEntry.File, sInputFolderPath);
                                        throw new Exception(sErrorMsg, excWriteEntry);
                                    }
                                }
                            }
                            else
                            {
                                for (int i = 0; i < lstEntries.Count; i++)
                                {
                                    TarEntry currEntry = lstEntries[i];

                                    try
                                    {
                                        // package
                                        tarArchive.WriteEntry(currEntry, true);

                                        objProgress.DoReportProgress(i + 1);
                                    }
                                    catch (Exception excWriteEntry)
                                    {
                                        string sErrorMsg = string.Format("An error has happened while writing an entry for TarEntry Name [{0}], File [{1}]. Input folder: [{2}]. See inner exception for details.", currEntry.Name, currEntry.File, sInputFolderPath);
                                        throw new Exception(sErrorMsg, excWriteEntry);
                                    }
                                }
                            }
                        }
                        catch (Exception excCompress)
                        {
                            // As in CompressFolder, the failure is reported and ProgressFinished
                            // is still raised below.
                            OnProgressFailed(excCompress);
                        }
                    }
                }
            }

            OnProgressFinished();
        }

        /// <summary>
        /// Archives only the given files, each stored under its bare name at the archive root. A
        /// null array produces an archive with no entries, and ProgressFinished is still raised.
        /// </summary>
        public void CompressFiles(string sOutputTarFilePath, string[] arrExtraFiles)
        {
            using (FileStream outStream = new FileStream(sOutputTarFilePath, FileMode.Create, FileAccess.Write, FileShare.None))
            {
                using (Stream gzoStream = new GZipOutputStream(outStream))
                {
                    using (TarArchive tarArchive = TarArchive.CreateOutputTarArchive(gzoStream))
                    {
                        try
                        {
                            // Creates the list of entries
                            System.Collections.Generic.List<TarEntry> lstEntries = new System.Collections.Generic.List<TarEntry>();

                            if (arrExtraFiles != null)
                            {
                                // Adds the extra files to the list of entries
                                foreach (string sFile in arrExtraFiles)
                                {
                                    FileInfo appModDataFile = new FileInfo(sFile);

                                    // Unlike the folder methods, there is no wrapping here. A
                                    // missing or unreadable file reaches the outer catch with its
                                    // original exception.
                                    TarEntry tarEntry = TarEntry.CreateEntryFromFile(appModDataFile.FullName);
                                    tarEntry.Name = appModDataFile.Name;

                                    lstEntries.Add(tarEntry);
                                }
                            }

                            // compress, with progress updates
                            ProgressStrategy objProgress = ProgressStrategyFactory.GetProgressStrategy(this, lstEntries.Count);

                            if (ProgressItemChanged != null)
                            {
                                for (int i = 0; i < lstEntries.Count; i++)
                                {
                                    TarEntry currEntry = lstEntries[i];

                                    // package
                                    tarArchive.WriteEntry(currEntry, true);

                                    objProgress.DoReportProgress(i + 1);

                                    // Raised after the progress report for the same entry.
                                    ProgressItemChanged(this, currEntry.Name);
                                }
                            }
                            else
                            {
                                for (int i = 0; i < lstEntries.Count; i++)
                                {
                                    TarEntry currEntry = lstEntries[i];

                                    // package
                                    tarArchive.WriteEntry(currEntry, true);

                                    objProgress.DoReportProgress(i + 1);
                                }
                            }
                        }
                        catch (Exception excCompress)
                        {
                            // The first failing file stops the loop. Entries already written
                            // remain in the output archive.
                            OnProgressFailed(excCompress);
                        }
                    }
                }
            }

            OnProgressFinished();
        }

        /// <summary>
        /// Archives one file under its bare name. The only progress report is 0, made before any
        /// work is done. Completion is signalled only through ProgressFinished, which is raised
        /// even after a failure.
        /// </summary>
        public void CompressFile(string sOutputTarFilePath, string sInputFilePath)
        {
            using (FileStream outStream = new FileStream(sOutputTarFilePath, FileMode.Create, FileAccess.Write, FileShare.None))
            {
                using (Stream gzoStream = new GZipOutputStream(outStream))
                {
                    using (TarArchive tarArchive = TarArchive.CreateOutputTarArchive(gzoStream))
                    {
                        try
                        {
                            // compress, with progress updates
                            ReportProgress(0);

                            // Adds the file to the list of entries
                            FileInfo objFile = new FileInfo(sInputFilePath);

                            TarEntry objEntry = TarEntry.CreateEntryFromFile(objFile.FullName);
                            objEntry.Name = objFile.Name;

                            tarArchive.WriteEntry(objEntry, true);
                        }
                        catch (Exception excCompress)
                        {
                            OnProgressFailed(excCompress);
                        }
                    }
                }
            }

            OnProgressFinished();
        }

        #endregion Public Methods

        #region Private Methods

        // Recursive building of entries and its children
        private void AddDirectoryFilesToTar(TarArchive tarArchive, System.Collections.Generic.List<TarEntry> lstEntries, DirectoryInfo objRootDir, string sourceDirectory, bool recurse)
        {
            // Optionally, write each entry in the list of entries
            string[] filenames = Directory.GetFiles(sourceDirectory);
            foreach (string filename in filenames)
            {
                try
                {
                    TarEntry tarEntry = TarEntry.CreateEntryFromFile(filename);
                    tarEntry.Name = filename.Remove(0, objRootDir.FullName.Length).Replace('\\', '/').TrimStart('/');
                    lstEntries.Add(tarEntry);
                }
                catch (Exception excEntry)
                {
                    string sErrorMsg = string.Format("An error has happened while creating an entry for the file [{0}] from the directory [{1}]. See inner exception for details.", filename, sourceDirectory);
                    // Wraps the error with the file and folder paths. The caller's catch then
                    // reports it through ProgressFailed.
                    throw new Exception(sErrorMsg, excEntry);
                }
            }

            if (recurse)
            {
                string[] directories = Directory.GetDirectories(sourceDirectory);
                foreach (string directory in directories)
                {
                    try
                    {
                        TarEntry tarEntry = TarEntry.CreateEntryFromFile(directory);
                        tarEntry.Name = directory.Remove(0, objRootDir.FullName.Length).Replace('\\', '/').TrimStart('/');
                        // A directory header is written to the archive immediately, and false
                        // stops the library from writing the folder's contents. Those contents are
                        // collected by the recursive call below and written later, in file order.
                        tarArchive.WriteEntry(tarEntry, false);
                    }
                    catch (Exception excEntry)
                    {
                        string sErrorMsg = string.Format("An error has happened while creating an entry for the directory [{0}]. See inner exception for details.", directory);
                        throw new Exception(sErrorMsg, excEntry);
                    }
                    // The recursion runs after the header is written, so each folder's header
                    // comes before the headers of its subfolders.
                    AddDirectoryFilesToTar(tarArchive, lstEntries, objRootDir, directory, recurse);
                }
            }
        }

        // Checks that a relative entry path has no root and no parent folder segments
        private static bool IsRelativePathInsideFolder(string sRelativePath)
        {
            if (Path.IsPathRooted(sRelativePath)) return false;

            foreach (string sPart in sRelativePath.Split(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar))
            {
                // Trailing dots and spaces are trimmed because Windows drops them from path
                // segments, so ". . ." style segments would also resolve upward.
                if (sPart.Contains("..") && sPart.TrimEnd(' ', '.').Length == 0) return false;
            }

            return true;
        }

        private void OnProgressFinished()
        {
            // Every public operation ends here on success. The compress methods also end here
            // after a failure.
            if (ProgressFinished != null)
            {
                ProgressFinished(this);
            }
        }

        private void OnProgressFailed(Exception excError)
        {
            // If there are no subscribers, the exception is dropped and the caller gets no sign of
            // the failure.
            if (ProgressFailed != null)
            {
                ProgressFailed(this, excError);
            }
        }

        /// <summary>
        /// Notifies interested clients of the current progress.
        /// </summary>
        /// <param name="iPctRead"></param>
        public void ReportProgress(int iPctRead)
        {
            if (ProgressChanged != null)
            {
                ProgressChanged(this, iPctRead);
            }
        }

        #endregion Private Methods

        #region Instance

        /// <summary>
        /// One shared instance, created when the type is first used. Handlers attached to its
        /// events receive notifications from every operation run through it.
        /// </summary>
        private static Compressor _objInstance = new Compressor();
        public static Compressor Instance
        {
            get { return _objInstance; }
        }
        #endregion Instance
    }
}
