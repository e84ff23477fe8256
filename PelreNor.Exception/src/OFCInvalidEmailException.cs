namespace PelreNor.Exception
{
    /// <summary>
    /// The e-mail address is not valid.
    /// </summary>
    public class OFCInvalidEmailException : OFCBasicException
    {
        public OFCInvalidEmailException()
        {
        }
    }
}
