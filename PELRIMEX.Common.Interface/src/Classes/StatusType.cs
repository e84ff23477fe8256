namespace PELRIMEX.Common.Interface.Classes
{
    /// <summary>
    /// The kind of process a StatusDetails reports.
    /// </summary>
    public enum StatusType
    {
        None,
        Loading,
        Searching,
        Downloading,
        Error
    }
}
