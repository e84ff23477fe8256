using System;

namespace PELRIMEX.Core.Entities
{
    /// <summary>
    /// Pairs an option of one rule with an option of another rule that may be used with it.
    /// </summary>
    public interface IOPTION_LIMITATION : IIDSEntity
    {
        ILIBRARY Library { get; }

        /// <summary>
        /// A rule that contains the option that will limit other options.
        /// </summary>
        IOPTION_RULE OptionLimiterRule { get; }

        /// <summary>
        /// The Position Order of the option group on its rule of the
        ///   option that will limit other options, that are in
        ///   another rule.
        /// </summary>
        Int32 OptionLimiterRulePositionOrder { get; }

        /// <summary>
        /// The option that will limit other options.
        /// </summary>
        IOPTION OptionLimiter { get; }

        /// <summary>
        /// The Position Order of the option group on its rule of the
        ///   option that is allowed to be used with the <see cref="OptionLimiter"/>.
        /// </summary>
        Int32 AllowedOptionRulePositionOrder { get; }

        /// <summary>
        /// The option that is allowed to be used with the <see cref="OptionLimiter"/>..
        /// </summary>
        IOPTION AllowedOption { get; }
    }
}
