using System.Collections.ObjectModel;

namespace PELRIMEX.Core.Entities
{
    /// <summary>
    ///     Represents an object to manage the extended properties (properties defined by the user) assigned
    ///     to an specific library site.
    /// </summary>
    public interface IEDITABLE_LIBRARY_EXTENDED_PROPERTIES_MANAGER : ILIBRARY_EXTENDED_PROPERTIES_MANAGER
    {
        /// <summary>
        /// Hides the base indexers so they return editable library properties.
        /// </summary>
        new ReadOnlyCollection<IEDITABLE_LIBRARY_EXTENDED_PROPERTY> this[Category objCategoryIndexer] { get; }
        new ReadOnlyCollection<IEDITABLE_LIBRARY_EXTENDED_PROPERTY> this[string sCategoryName] { get; }

        /// <summary>
        /// Returns a bool reporting whether the property was added.
        /// </summary>
        bool AddExtendedProperty(IEDITABLE_LIBRARY_EXTENDED_PROPERTY objExtendedProperty);

        IEDITABLE_LIBRARY_EXTENDED_PROPERTY GetExtendedProperty(Category objCategory, string sExtendedPropertyIdentifier);

        void RemoveExtendedProperty(IEDITABLE_LIBRARY_EXTENDED_PROPERTY objExtendedProperty);

        void Clear();

        /// <summary>
        /// Returns a bool reporting whether the property was created.
        /// </summary>
        bool CreateExtendedProperty(Category objCategory, string sExtendedPropertyIdentifier);

        /// <summary>
        ///     <para>Forces the recreation of the extended properties collection, based on the actual author's extended properties.</para>
        /// </summary>
        void ReloadExtendedPropertiesFromAuthor();
    }
}
