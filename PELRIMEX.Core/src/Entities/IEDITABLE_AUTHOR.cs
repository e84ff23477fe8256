/*
 * Writable view of an author that redeclares properties with setters. Location, Number and
 * ContainsTextures are not redeclared, so they stay read-only here.
 */
using System;

namespace PELRIMEX.Core.Entities
{
    public interface IEDITABLE_AUTHOR : IAUTHOR
    {
        new string Name { get; set; }
        new string ManufacturerCode { get; set; }
        new string AutoCADDefaultHeightName { get; set; }
        new string RevitDefaultHeightName { get; set; }
        new AngleUnitType AngleUnit { get; set; }
        new ScaleUnitType ScaleUnit { get; set; }
        new DateTime TexturesMetadataDateUTC { get; set; }

        /// <summary>
        /// Getter only, so callers edit this manager's contents rather than replace it.
        /// GenericExtendedProperties, by contrast, can be swapped.
        /// </summary>
        new IEDITABLE_AUTHOR_EXTENDED_PROPERTIES_MANAGER ExtendedProperties { get; }
        new IGENERIC_EXTENDED_PROPERTIES_MANAGER GenericExtendedProperties { get; set; }
    }
}
