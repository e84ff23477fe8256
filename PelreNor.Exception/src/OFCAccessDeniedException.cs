namespace PelreNor.Exception
{
    /// <summary>
    /// The session key does not give access to the item.
    /// </summary>
    public class OFCAccessDeniedException : OFCBasicException
    {
        public OFCAccessDeniedException()
        {
        }
    }
}
