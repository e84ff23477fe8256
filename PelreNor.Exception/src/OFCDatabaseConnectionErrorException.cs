namespace PelreNor.Exception
{
    /// <summary>
    /// The database is not set up or cannot be reached.
    /// </summary>
    public class OFCDatabaseConnectionErrorException : OFCBasicException
    {
        public OFCDatabaseConnectionErrorException()
        {
        }
    }
}
