/*
 * Read-only price zone identified by a number and a name.
 */
namespace PELRIMEX.Core.Entities
{
    public interface IPRICE_ZONE
    {
        string Number { get; }
        string Name { get; }
    }
}
