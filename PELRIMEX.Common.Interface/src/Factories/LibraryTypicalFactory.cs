/*
 * Creates editable typicals for the core factory interface by wrapping a typical's info and its
 * library in a new ModelLibraryTypical on every call.
 */
using PELRIMEX.Core.Entities;
using PELRIMEX.Core.Entities.Typicals.LibraryTypicals;
using PELRIMEX.Core.Factories;
using PELRIMEX.Requirements;

namespace PELRIMEX.Common.Interface.Factories
{
    public class LibraryTypicalFactory : ILibraryTypicalFactory, R0013, R0014
    {
        public IEDITABLE_TYPICAL CreateTypicalInstance(ILibraryTypicalInfo objInfo, ILIBRARY objLibrary)
        {
            return new Models.ModelLibraryTypical(objInfo, objLibrary);
        }
    }
}
