namespace PelreNor.Exception
{
    /// <summary>
    /// Another user has this e-mail address.
    /// </summary>
    public class OFCDuplicatedEmailException : OFCBasicException
    {
        public OFCDuplicatedEmailException()
        {
        }
    }
}
