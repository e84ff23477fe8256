namespace PelreNor.Exception
{
    /// <summary>
    /// The item is not stored (new, or not found in the database).
    /// </summary>
    public class OFCItemDoesNotExistsException : OFCBasicException
    {
        public OFCItemDoesNotExistsException()
        {
        }
    }
}
