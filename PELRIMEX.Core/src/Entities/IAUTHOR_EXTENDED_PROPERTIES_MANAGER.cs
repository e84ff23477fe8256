using System.Collections.ObjectModel;

namespace PELRIMEX.Core.Entities
{
    /// <summary>
    ///     Represents an object to manage the extended properties (properties defined by the user) assigned
    ///     to the current author.
    /// </summary>
    public interface IAUTHOR_EXTENDED_PROPERTIES_MANAGER
    {
        /// <summary>
        /// Read-only lookup of extended property definitions grouped by Category for one author.
        /// </summary>
        IAUTHOR Author { get; }

        // Returns a collection of extended properties that belong to an specific Category.
        ReadOnlyCollection<IEXTENDED_PROPERTY> this[Category objCategoryIndexer] { get; }

        // Returns a collection of extended properties that belong to an specific Category specified as a string.
        ReadOnlyCollection<IEXTENDED_PROPERTY> this[string sCategoryName] { get; }

        /// <summary>
        /// Lets callers skip the category indexers when the author has no extended properties at
        /// all.
        /// </summary>
        bool HasExtendedProperties { get; }
        ReadOnlyCollection<Category> CategoriesWithExtendedProperties { get; }

        /// <summary>
        /// Lookups need both the category and the identifier, because identifiers are scoped per
        /// category.
        /// </summary>
        bool Contains(Category objCategory, IEXTENDED_PROPERTY objExtendedProperty);
        bool Contains(Category objCategory, string sExtendedPropertyIdentifier);
        IEXTENDED_PROPERTY GetExtendedProperty(Category objCategory, string sExtendedPropertyIdentifier);
    }
}
