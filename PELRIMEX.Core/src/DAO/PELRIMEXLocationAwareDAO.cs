/*
 * Declares a DAO bound to one ILOCATION whose caching can be switched off and on, plus a result
 * holding added, removed and changed names for products and for graphics.
 */
using System.Collections.Generic;

namespace PELRIMEX.Core.DAO {

    public interface IIDSLocationAwareDAO {
        PELRIMEX.Core.Entities.ILOCATION DAOLocation { get; }

        void DisableCaching();

        void EnableCaching();
    }

    public interface ILibraryCompareResult {
        ICollection<string> AddedProducts { get; }
        ICollection<string> RemovedProducts { get; }
        ICollection<string> ChangedProducts { get; }

        ICollection<string> AddedGraphics { get; }
        ICollection<string> RemovedGraphics { get; }
        ICollection<string> ChangedGraphics { get; }
    }
}
