using PELRIMEX.Core.Entities.Search;

namespace PELRIMEX.Core.Entities
{
    /// <summary>
    /// A saved search placed in a shared folder of a location; folders refer to it by number.
    /// </summary>
    public interface ISharedSmartSearch : ISmartSearch
    {
    }
}
