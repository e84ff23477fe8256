/*
 * Writable limitation linking a limiting option, with its rule and position order, to an allowed
 * option and that option's position order.
 */
namespace PELRIMEX.Core.Entities
{
    public interface IEDITABLE_OPTION_LIMITATION : IOPTION_LIMITATION, IIDSEntity
    {
        new IOPTION_RULE OptionLimiterRule { get; set; }

        new int OptionLimiterRulePositionOrder { get; set; }

        new IOPTION OptionLimiter { get; set; }

        new int AllowedOptionRulePositionOrder { get; set; }

        new IOPTION AllowedOption { get; set; }
    }
}
