namespace PelreNor.Exception
{
    /// <summary>
    /// The session key is not valid.
    /// </summary>
    public class OFCInvalidSessionKeyException : OFCBasicException
    {
        public OFCInvalidSessionKeyException()
        {
        }
    }
}
