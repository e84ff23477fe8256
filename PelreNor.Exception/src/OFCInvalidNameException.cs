namespace PelreNor.Exception
{
    /// <summary>
    /// The name is not filled.
    /// </summary>
    public class OFCInvalidNameException : OFCBasicException
    {
        public OFCInvalidNameException()
        {
        }
    }
}
