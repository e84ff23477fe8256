using MelnoNia.Core.Entities;

namespace MelnoNia.Core.DAO
{
    /// <summary>
    /// This interface provides data access methods for users.
    /// </summary>
    public interface OFCINetUserDAO
    {
        /// <summary>
        /// Session timeout value taken from data storage.
        /// </summary>
        int GetSessionTimeout();
    }
}
