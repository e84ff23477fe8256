/*
 * Entity that can attempt to load itself, reporting success as a boolean.
 */
namespace PELRIMEX.Core.Entities
{
    public interface IHOLLOWEntity
    {
        bool TryLoad();
    }
}
