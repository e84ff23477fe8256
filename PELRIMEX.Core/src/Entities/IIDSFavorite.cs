namespace PELRIMEX.Core.Entities
{
    /// <summary>
    /// Read-only favourite entry, placed within a PELRIMEXFavoriteGroup.
    /// </summary>
    public interface IIDSFavorite
    {
        PELRIMEXFavoriteGroup Group { get; }
        string Name { get; }
        string Number { get; }
        /// <summary>
        /// Kept apart from Number, since Copy keeps Number while changing the group.
        /// </summary>
        string ObjectNumber { get; }

        /// <summary>
        ///     <para>Creates a new PELRIMEXFavorite object but in a different group (but same number).</para>
        /// </summary>
        IIDSFavorite Copy(PELRIMEXFavoriteGroup objNewGroup);
    }
}
