namespace PelreNor.Utilities.Packager
{
    using System.IO;

    /// <summary>
    /// Writes update packages to disk.
    /// </summary>
    public static class OFCPackager
    {
        /// <summary>
        /// Writes every file of the package under the directory, at its path relative to the
        /// package root, creating the folders it needs and replacing files already there.
        /// </summary>
        public static void SavePackageToDirectory(OFCPckg objPackage, string sDirectory)
        {
            foreach (OFCPckgFile objFile in objPackage.ArrayCurrentFiles)
            {
                string sFolder = Path.Combine(sDirectory, objFile.FileInfo.FilePath ?? string.Empty);
                Directory.CreateDirectory(sFolder);
                File.WriteAllBytes(Path.Combine(sFolder, objFile.FileInfo.Name), objFile.FileBytes);
            }
        }
    }
}
