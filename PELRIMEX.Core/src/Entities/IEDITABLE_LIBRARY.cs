/*
 * Writable view of a library that adds setters to its descriptive, unit, pricing, texture, date
 * and privacy properties. Location and Number are not redeclared, so they stay read-only.
 */
using System;

namespace PELRIMEX.Core.Entities
{
    public interface IEDITABLE_LIBRARY : ILIBRARY
    {
        /// <summary>
        /// Still getter-only, but typed as the editable author, so author fields can be changed
        /// through the library.
        /// </summary>
        new IEDITABLE_AUTHOR Author { get; }
        new string Name { get; set; }
        new string Description { get; set; }
        new string Version { get; set; }
        new string CatalogCode { get; set; }
        new AngleUnitType AngleUnit { get; set; }
        new ScaleUnitType ScaleUnit { get; set; }
        new bool IsPricingON { get; set; }
        new bool IsTexturesON { get; set; }        
        new DateTime PricesMetadataDateUTC { get; set; }
        new DateTime VersionDateUTC { get; set; }
        new bool IsPrivate { get; set; }
        new bool IsPricesPrivate { get; set; }

        /// <summary>
        /// The manager itself cannot be replaced; only its contents can be edited.
        /// </summary>
        new IEDITABLE_LIBRARY_EXTENDED_PROPERTIES_MANAGER ExtendedProperties { get; }
        new IGENERIC_EXTENDED_PROPERTIES_MANAGER GenericExtendedProperties { get; set; }
    }
}
