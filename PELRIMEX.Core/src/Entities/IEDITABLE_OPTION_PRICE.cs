/*
 * Writable option price stored as a number, with a flag marking it as a percentage.
 */
namespace PELRIMEX.Core.Entities
{
    public interface IEDITABLE_OPTION_PRICE : IOPTION_PRICE, IIDSEntity
    {
        new double Price { get; set; }
        new bool IsPercentage { get; set; }
    }
}
