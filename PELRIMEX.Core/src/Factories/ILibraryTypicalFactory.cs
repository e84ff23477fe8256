using PELRIMEX.Core.Entities;
using PELRIMEX.Core.Entities.Typicals.LibraryTypicals;

namespace PELRIMEX.Core.Factories
{
    /// <summary>
    /// Creates the typicals a library holds from their stored info.
    /// </summary>
    public interface ILibraryTypicalFactory
    {
        IEDITABLE_TYPICAL CreateTypicalInstance(ILibraryTypicalInfo objInfo, ILIBRARY objLibrary);
    }
}
