using System;
using System.Collections.ObjectModel;

namespace PELRIMEX.Core.Entities
{
    /// <summary>
    /// A named rule that gathers the option groups offered for a product.
    /// </summary>
    public interface IOPTION_RULE : IIDSEntity
    {
        ILIBRARY Library { get; }

        String Number { get; }

        String Description { get; }

        /// <summary>
        /// All the groups that are on this rule.
        /// </summary>
        ReadOnlyCollection<IOPTION_GROUP> Groups { get; }
    }
}
