/*
 * Color whose red, green and blue channels are individually settable.
 */
namespace PELRIMEX.Core.Entities
{
    public interface IEditableColorData : IColorData
    {
        new int Red { get; set; }
        new int Green { get; set; }
        new int Blue { get; set; }
    }
}
