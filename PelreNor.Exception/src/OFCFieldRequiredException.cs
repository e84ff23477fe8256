namespace PelreNor.Exception
{
    /// <summary>
    /// A required field breaks its validator's rule; the message is the validator's error code.
    /// </summary>
    public class OFCFieldRequiredException : OFCBasicException
    {
        public OFCFieldRequiredException(string sErrorCode)
            : base(sErrorCode)
        {
        }
    }
}
