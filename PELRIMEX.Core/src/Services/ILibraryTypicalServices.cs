using System.Collections.Generic;

using PELRIMEX.Core.Entities;

namespace PELRIMEX.Core.Services
{
    /// <summary>
    /// The typicals the libraries of one location hold; LocationManager hands it out as
    /// LibraryTypicalServices.
    /// </summary>
    public interface ILibraryTypicalServices
    {
        void SearchTypicalsByMainProduct(IList<ITypical> lstTypicals, IPRODUCT objProduct);

        void SearchTypicalsByProduct(IList<ITypical> lstTypicals, IPRODUCT objProduct);

        ILIBRARY_TYPICAL GetTypical(string sNumber, string sLibraryNumber, string sAuthorNumber);

        ILIBRARY_TYPICAL GetTypicalByName(string sAuthorNumber, string sLibraryNumber, string sName);

        void LoadTypicalsByCategories(IList<IEDITABLE_TYPICAL> lstTypicals, ILIBRARY objLibrary, IList<string> lstCategories);
    }
}
