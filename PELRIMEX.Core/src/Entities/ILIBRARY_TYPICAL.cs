/*
 * A typical that lives in a library. It joins the library item and typical contracts with a set of
 * R-prefixed interfaces, and exposes its library, its extended properties and its graphics.
 */
using PELRIMEX.Core.Enums;

using PELRIMEX.Core.Requirements;

using PELRIMEX.Requirements;

namespace PELRIMEX.Core.Entities
{
	public interface ILIBRARY_TYPICAL : ILIBRARY_ITEM, R_RALMETEC2013_0002, R_RALMETEC2013_0003, R_RALMETEC2013_0004, R_RALMETEC2013_0005, R_RALMETEC2013_0010, R_RALMETEC2013_0011, R_RALMETEC2013_0015, R_RALMETEC2013_0016, R_RALMETEC2013_0027, R_RALMETEC2013_0028, ITypical, R0002, R0027, R0009, R0013, R_RALMETEC2013_0029, R_RALMETEC2013_0030
    {
        ILIBRARY Library { get; }

        ILIBRARY_TYPICAL_EXTENDED_PROPERTIES_MANAGER ExtendedProperties { get; }
        /// <summary>
        /// Graphics are looked up here by kind and by title.
        /// </summary>
        ILIBRARY_TYPICAL_GRAPHICS Graphics { get; }
    }
}
