// Stand-in for the CAD program's managed API: the exception the CAD program throws, with its
// error status in its message.
namespace Autodesk.AutoCAD.Runtime
{
    internal enum ErrorStatus
    {
        NotImplementedYet = 1,
        NotApplicable = 2,
        InvalidInput = 3,
        InvalidIndex = 4,
        KeyNotFound = 5,
        DuplicateKey = 6,
        InvalidKey = 7,
        NullObjectId = 8,
        NullExtents = 9,
        UnknownHandle = 10,
        FileNotFound = 11,
        WasErased = 12,
        NotInDatabase = 13,
        DuplicateRecordName = 14,
        NoActiveTransactions = 15
    }

    public class Exception : System.Exception
    {
        internal Exception(ErrorStatus errorStatus)
            : this(errorStatus, errorStatus.ToString())
        {
        }

        internal Exception(ErrorStatus errorStatus, string message)
            : base("e" + errorStatus + (message == errorStatus.ToString() ? "" : ": " + message))
        {
        }
    }
}
