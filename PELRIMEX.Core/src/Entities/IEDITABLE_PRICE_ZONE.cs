/*
 * Writable price zone whose number and name can both be set.
 */
namespace PELRIMEX.Core.Entities
{
    public interface IEDITABLE_PRICE_ZONE : IPRICE_ZONE, IIDSEntity
    {
        new string Number { get; set; }
        new string Name { get; set; }
    }
}
