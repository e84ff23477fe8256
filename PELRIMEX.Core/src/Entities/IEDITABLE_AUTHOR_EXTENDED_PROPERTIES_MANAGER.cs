using System.Linq;

namespace PELRIMEX.Core.Entities
{
    /// <summary>
    ///     Represents an object to manage the extended properties (properties defined by the user) assigned
    ///     to an specific author.
    /// </summary>
    public interface IEDITABLE_AUTHOR_EXTENDED_PROPERTIES_MANAGER : IAUTHOR_EXTENDED_PROPERTIES_MANAGER
    {
        /// <summary>
        ///		<para>Adds an extended property to the list of extended properties.</para>
        /// </summary>
        bool AddExtendedProperty(IEDITABLE_EXTENDED_PROPERTY objExtendedProperty);

        /// <summary>
        ///		<para>Returns an extended property based on the specified parameters.</para>
        /// </summary>
        IEDITABLE_EXTENDED_PROPERTY GetExtendedProperty(Category objCategory, string sExtendedPropertyIdentifier);

        /// <summary>
        ///		<para>Removes an extended property from the list.</para>
        /// </summary>
        void RemoveExtendedProperty(IEDITABLE_EXTENDED_PROPERTY objExtendedProperty);

        /// <summary>
        ///     <para>Clears all extendend properties assigned to this author.</para>
        /// </summary>
        void Clear();

        /// <summary>
        ///     <para>Creates a new extended property and assigns it to the current author.</para>
        /// </summary>
        bool CreateExtendedProperty(Category objCategory, string sExtendedPropertyIdentifier);
    }
}
