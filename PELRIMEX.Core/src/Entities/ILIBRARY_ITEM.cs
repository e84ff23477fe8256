/*
 * Common contract for library items: identifier, entity type string, owning library and
 * description, plus inherited requirement interfaces. Editable products and typicals both
 * implement it.
 */
using PELRIMEX.Core.Requirements;

namespace PELRIMEX.Core.Entities
{
    public interface ILIBRARY_ITEM : R_RALMETEC2013_0002, R_RALMETEC2013_0003, R_RALMETEC2013_0004, R_RALMETEC2013_0005,
        R_RALMETEC2013_0010, R_RALMETEC2013_0011, R_RALMETEC2013_0015, R_RALMETEC2013_0016, R_RALMETEC2013_0027, R_RALMETEC2013_0028,
        R_RALMETEC2013_0029, R_RALMETEC2013_0030
    {
        string Identifier { get; }
        string EntityType { get; }
        ILIBRARY Library { get; }
        string Description { get; }
    }
}
