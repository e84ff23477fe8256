/*
 * Read-only library contract covering location, author, identity and version text, units, pricing
 * and texture switches, metadata dates and privacy flags. It also exposes two extended-property
 * managers.
 */
using System;
using PELRIMEX.Core.Requirements;
using PELRIMEX.Requirements;

namespace PELRIMEX.Core.Entities
{
    public interface ILIBRARY : IIDSEntity, R0012, R0013, R_RALMETEC2013_0010, R_RALMETEC2013_0011
    {
        ILOCATION Location { get; }
        IAUTHOR Author { get; }
        string Number { get; }
        string Name { get; }
        string Description { get; }
        string Version { get; }
        string CatalogCode { get; }
        AngleUnitType AngleUnit { get; }
        ScaleUnitType ScaleUnit { get; }
        bool IsPricingON { get; }
        bool IsTexturesON { get; }
        DateTime PricesMetadataDateUTC { get; }
        DateTime VersionDateUTC { get; }
        bool IsPrivate { get; }
        bool IsPricesPrivate { get; }

        /// <summary>
        /// Holds property definitions grouped by Category, while GenericExtendedProperties holds
        /// values keyed by identifier.
        /// </summary>
        ILIBRARY_EXTENDED_PROPERTIES_MANAGER ExtendedProperties { get; }
        IGENERIC_EXTENDED_PROPERTIES_MANAGER GenericExtendedProperties { get; }
    }
}
