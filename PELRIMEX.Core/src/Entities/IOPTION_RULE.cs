using System.Collections.Generic;

namespace PELRIMEX.Core.Entities
{
    /// <summary>
    /// Read-only option rule holding ordered groups.
    /// </summary>
    public interface IOPTION_RULE
    {
        /// <summary>
        /// List number.
        /// </summary>
        int ListNumber { get; }

        /// <summary>
        /// <para> Returns the name of the option rule.</para>
        /// </summary>
        string Name { get; }

        /// <summary>
        /// <para>Returns the default selection for this option rule.</para>
        /// </summary>
        int DefaultSelection { get; }

        /// <summary>
        /// Groups in this rule; DefaultSelection is an int.
        /// </summary>
        IReadOnlyList<IOPTION_GROUP> Groups { get; }
    }
}
