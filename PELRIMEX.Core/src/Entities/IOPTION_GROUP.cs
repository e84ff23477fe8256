using System.Collections.Generic;

namespace PELRIMEX.Core.Entities
{
    /// <summary>
    /// Read-only option group within an option rule.
    /// </summary>
    public interface IOPTION_GROUP
    {
        /// <summary>
        /// List number, kept separate from PositionOrder.
        /// </summary>
        int ListNumber { get; }

        /// <summary>
        ///     <para>Gets the name of the option group.</para>
        /// </summary>
        string Name { get; }

        /// <summary>
        ///     <para>Gets the position order of the option.</para>
        /// </summary>
        int PositionOrder { get; }

        /// <summary>
        ///     <para>Gets the Option Rule instance that this option group belongs to.</para>
        /// </summary>
        IOPTION_RULE OptionRule { get; }

        /// <summary>
        /// Rule nested under this group, distinct from OptionRule, which owns the group.
        /// </summary>
        IOPTION_RULE ChildOptionRule { get; }

        /// <summary>
        /// Options held by this group.
        /// </summary>
        IReadOnlyList<IOPTION> Options { get; }

        IReadOnlyList<ITEXTURE_LAYER> TextureLayers { get; }
    }
}
