namespace PelreNor.Exception
{
    /// <summary>
    /// The value is not valid.
    /// </summary>
    public class OFCInvalidValueException : OFCBasicException
    {
        public OFCInvalidValueException()
        {
        }
    }
}
