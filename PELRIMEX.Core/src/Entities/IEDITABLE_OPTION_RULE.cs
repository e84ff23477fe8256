using System.Collections.Generic;

namespace PELRIMEX.Core.Entities
{
    /// <summary>
    ///     <para>Represents a rule and gives access to its editable properties.</para>
    ///     <para>
    ///         Option rules contain collections of Limitations and Option Groups, so they are used to dictate how the limitations and option groups
    ///         drive selection of options when a component with finish options is added to a Studio Layout.
    ///     </para>
    /// </summary>
    public interface IEDITABLE_OPTION_RULE : IOPTION_RULE, IIDSEntity
    {
        /// <summary>
        /// Writable rule description.
        /// </summary>
        new string Description { get; set; }
        /// <summary>
        /// Get-only list of the rule's option groups.
        /// </summary>
        new IList<IEDITABLE_OPTION_GROUP> Groups { get; }
    }
}
