using MelnoNia.Core.Entities;

namespace MelnoNia.Core.DAO
{
    /// <summary>
    /// This interface provides the load and save methods for entities of the Framework.
    /// </summary>
    public interface OFCINetBasicDAO
    {
        /// <summary>
        /// Loads an object from database by ID.
        /// </summary>
        void Load(OFCNETBasicEntity objItem, int iID);
        /// <summary>
        /// Inserts or updates an object in the database.
        /// </summary>
        void Save(OFCNETBasicEntity objItem);
    }
}
