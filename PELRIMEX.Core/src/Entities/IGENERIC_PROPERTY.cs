/*
 * Mutable generic property with an id, name, category, default value and default index. It also
 * carries an order string and a list of value entries.
 */
using System.Collections.Generic;

namespace PELRIMEX.Core.Entities
{
    public interface IGENERIC_PROPERTY
    {
        string ID { get; set; }
        string Name { get; set; }
        string Category { get; set; }
        string DefaultValue { get; set; }
        int DefaultValueIndex { get; set; }
        List<IGENERIC_VALUE> Values { get; set; }
        bool IsOnlySuggested { get; set; }
        string Order { get; set; }

        /// <summary>
        /// Queried by value, mask and group, the same three fields each IGENERIC_VALUE carries.
        /// </summary>
        bool ContainsValue(string sValue, string sMask, string sGroup);
    }
}
