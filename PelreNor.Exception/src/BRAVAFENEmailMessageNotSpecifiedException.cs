namespace PelreNor.Exception
{
    /// <summary>
    /// The e-mail has no body.
    /// </summary>
    public class BRAVAFENEmailMessageNotSpecifiedException : OFCBasicException
    {
        public BRAVAFENEmailMessageNotSpecifiedException()
        {
        }
    }
}
