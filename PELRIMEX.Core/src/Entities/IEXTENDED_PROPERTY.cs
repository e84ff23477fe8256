/*
 * Read-only definition of a user-defined property: owning category, identifier, type, allowed list
 * values, length bounds, format and default value.
 */
using System.Collections.ObjectModel;

namespace PELRIMEX.Core.Entities
{
    public interface IEXTENDED_PROPERTY
    {
        Category Owner { get; }

        string Identifier { get; }

        ExtendedPropertyType Type { get; }

        ReadOnlyCollection<string> ListValues { get; }

        double MinLength { get; }
        double MaxLength { get; }
        string Format { get; }
        string DefaultValue { get; }
    }
}
