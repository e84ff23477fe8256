namespace PelreNor.Exception
{
    /// <summary>
    /// No user has this login.
    /// </summary>
    public class OFCInvalidLoginException : OFCBasicException
    {
        public OFCInvalidLoginException()
        {
        }
    }
}
