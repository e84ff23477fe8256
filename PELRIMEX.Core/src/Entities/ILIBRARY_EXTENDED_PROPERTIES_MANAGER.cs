using System.Collections.ObjectModel;

namespace PELRIMEX.Core.Entities
{
    /// <summary>
    ///     Represents an object to manage the extended properties (properties defined by the user) assigned
    ///     to the current library.
    /// </summary>
    public interface ILIBRARY_EXTENDED_PROPERTIES_MANAGER
    {
        /// <summary>
        /// Read-only extended property definitions grouped by Category for one library.
        /// </summary>
        ILIBRARY Library { get; }

        ReadOnlyCollection<IEXTENDED_PROPERTY> this[Category objCategoryIndexer] { get; }

        ReadOnlyCollection<IEXTENDED_PROPERTY> this[string sCategoryName] { get; }

        /// <summary>
        /// Check this before calling the category indexers.
        /// </summary>
        bool HasExtendedProperties { get; }
        ReadOnlyCollection<Category> CategoriesWithExtendedProperties { get; }

        /// <summary>
        /// Definitions are looked up by category and identifier together.
        /// </summary>
        bool Contains(Category objCategory, IEXTENDED_PROPERTY objExtendedProperty);
        bool Contains(Category objCategory, string sExtendedPropertyIdentifier);
        IEXTENDED_PROPERTY GetExtendedProperty(Category objCategory, string sExtendedPropertyIdentifier);
    }
}
