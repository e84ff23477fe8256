using System.Collections.ObjectModel;

namespace PELRIMEX.Core.Entities
{
    /// <summary>
    /// Read-only values assigned to an entity.
    /// </summary>
    public interface IEXTENDED_PROPERTIES_MANAGER
    {
        /// <summary>Gets a read-only collection of all values assigned to this entity.</summary>
        ReadOnlyCollection<IEXTENDED_PROPERTY_VALUE> Values { get; }

        /// <summary>Determines whether or not this extended properties manager owns any values.</summary>
        bool HasValues { get; }

        /// <summary>Returns the value of an extended property based on its identifier.</summary>
        IEXTENDED_PROPERTY_VALUE this[string sExtendedPropertyIdentifier] { get; }

        /// <summary>Returns the value of an extended property based on its definition (its defines which property exactly is meant)</summary>
        IEXTENDED_PROPERTY_VALUE this[IEXTENDED_PROPERTY objExtendedProperty] { get;  }

        /// <summary>Determines whether or not there's a value for an specific extended property.</summary>
        bool Contains(string sExtendedPropertyIdentifier);
    }
}
