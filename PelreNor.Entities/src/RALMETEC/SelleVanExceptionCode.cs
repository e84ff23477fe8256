/*
 * Declares integer exception codes for this namespace, currently just one general code.
 */
namespace PelreNor.Entities.RALMETEC
{
    public enum SelleVanExceptionCode : int
    {
        /// <summary>
        /// Starts at 1, so the enum's default value 0 matches no named code.
        /// </summary>
        UndefinedError = 1,
    }
}
