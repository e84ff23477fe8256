/*
 * Read-only color held as three separate integer channels: red, green and blue.
 */
namespace PELRIMEX.Core.Entities
{
    public interface IColorData
    {
        int Red { get; }
        int Green { get; }
        int Blue { get; }
    }
}
