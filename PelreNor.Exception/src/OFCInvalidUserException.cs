namespace PelreNor.Exception
{
    /// <summary>
    /// The user the item belongs to is not valid (not stored).
    /// </summary>
    public class OFCInvalidUserException : OFCBasicException
    {
        public OFCInvalidUserException()
        {
        }
    }
}
