/*
 * Writable typical combining library-item, typical and requirement contracts. Name, description
 * and thumbnail are settable, while extended properties and graphics are edited through their own
 * managers.
 */
using PELRIMEX.Requirements;

namespace PELRIMEX.Core.Entities
{
    public interface IEDITABLE_TYPICAL : ILIBRARY_TYPICAL, ILIBRARY_ITEM, ITypical, IIDSEntity, R0002, R0027, R0009, R0013
    {
        new string Name { get; set; }
     
        new string Description { get; set; }
        new IThumbnail Thumbnail { get; set; }

        new IEDITABLE_LIBRARY_TYPICAL_EXTENDED_PROPERTIES_MANAGER ExtendedProperties { get; }

        new IEDITABLE_LIBRARY_TYPICAL_GRAPHICS Graphics { get; }
    }
}
