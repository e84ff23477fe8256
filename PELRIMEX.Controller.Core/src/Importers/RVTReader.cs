/*
 * Declares a reader for RVT item data. It returns an array of items, each exposing string
 * identifiers and classification fields, plus the path of the file read.
 */
namespace PELRIMEX.Controller.Core.Importers
{
    #region Read RVT information

    public interface IRVTItemInfo
    {
        string PartNumber { get; }

        string UniqueID { get; }

        string Description { get; }

        string OmniClassNumber { get; }

        string OmniClassTitle { get; }

        string AssemblyCode { get; }

        string AssemblyDescription { get; }
    }

    public interface IRVTReader
    {
        IRVTItemInfo[] GetItems();

        string GetFilePath();
    }

    #endregion
}
