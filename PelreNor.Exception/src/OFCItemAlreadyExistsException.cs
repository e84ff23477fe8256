namespace PelreNor.Exception
{
    /// <summary>
    /// The item is stored already and cannot be added again.
    /// </summary>
    public class OFCItemAlreadyExistsException : OFCBasicException
    {
        public OFCItemAlreadyExistsException()
        {
        }
    }
}
