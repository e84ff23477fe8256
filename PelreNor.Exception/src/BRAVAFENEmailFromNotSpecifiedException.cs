namespace PelreNor.Exception
{
    /// <summary>
    /// The e-mail has no sender and there is no default sender.
    /// </summary>
    public class BRAVAFENEmailFromNotSpecifiedException : OFCBasicException
    {
        public BRAVAFENEmailFromNotSpecifiedException()
        {
        }
    }
}
