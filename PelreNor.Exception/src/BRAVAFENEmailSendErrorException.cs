namespace PelreNor.Exception
{
    /// <summary>
    /// Sending the e-mail failed; the cause is the inner exception.
    /// </summary>
    public class BRAVAFENEmailSendErrorException : OFCBasicException
    {
        public BRAVAFENEmailSendErrorException(System.Exception excInner)
            : base(excInner.Message, excInner)
        {
        }
    }
}
