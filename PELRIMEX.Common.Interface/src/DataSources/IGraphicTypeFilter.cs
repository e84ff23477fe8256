/*
 * Declares a check that accepts or rejects either a product or a library typical through two
 * IsValid overloads.
 */
using PELRIMEX.Common.Interface.Models;

namespace PELRIMEX.Common.Interface.DataSources
{
    #region Interfaces

    public interface IGraphicTypeFilter
    {
        #region IGraphicTypeFilter Members

        bool IsValid(ModelProduct objProduct);
        bool IsValid(ModelLibraryTypical objTypical);

        #endregion
    }
    #endregion
}
