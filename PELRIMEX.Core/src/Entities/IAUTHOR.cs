/*
 * Read-only contract for an author, covering its location, identity, naming and unit defaults, and
 * texture metadata. It also exposes two managers for user-defined extended properties.
 */
using System;

namespace PELRIMEX.Core.Entities
{
    public interface IAUTHOR : IIDSEntity, Requirements.R_RALMETEC2013_0010
    {
        ILOCATION Location { get; }
        string Number { get; }
        string Name { get; }
        string AutoCADDefaultHeightName { get; }
        string RevitDefaultHeightName { get; }
        string ManufacturerCode { get; }
        AngleUnitType AngleUnit { get; }
        ScaleUnitType ScaleUnit { get; }
        bool ContainsTextures { get; }
        DateTime TexturesMetadataDateUTC { get; }

        IAUTHOR_EXTENDED_PROPERTIES_MANAGER ExtendedProperties { get; }
        /// <summary>
        /// This is separate from ExtendedProperties. That manager groups property definitions by
        /// Category, while this one holds values keyed by identifier.
        /// </summary>
        IGENERIC_EXTENDED_PROPERTIES_MANAGER GenericExtendedProperties { get; }
    }
}
