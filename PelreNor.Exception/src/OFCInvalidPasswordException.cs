namespace PelreNor.Exception
{
    /// <summary>
    /// The password is not filled or does not match.
    /// </summary>
    public class OFCInvalidPasswordException : OFCBasicException
    {
        public OFCInvalidPasswordException()
        {
        }
    }
}
