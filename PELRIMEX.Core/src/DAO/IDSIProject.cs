/*
 * Declares a project stored by file path that reports its used libraries.
 */
namespace PELRIMEX.Core.DAO {
    public interface IDSIProject {
        void WriteTo(string sFilePath);
        void ReadFrom(string sFilePath);
        PELRIMEX.Core.Entities.ILIBRARY[] GetUsedLibraries();
    }
}
