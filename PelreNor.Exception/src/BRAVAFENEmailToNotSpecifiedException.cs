namespace PelreNor.Exception
{
    /// <summary>
    /// The e-mail has no valid recipient.
    /// </summary>
    public class BRAVAFENEmailToNotSpecifiedException : OFCBasicException
    {
        public BRAVAFENEmailToNotSpecifiedException()
        {
        }
    }
}
