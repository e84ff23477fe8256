using PelreNor.Utilities.Packager;
using PelreNor.LiveUpdater.ClientAPI;

namespace PelreNor.LiveUpdater.ClientAPI
{
    /// <summary>
    /// Values are implicit and numbered from zero in declaration order, so inserting or reordering
    /// members changes the number of every later member.
    /// </summary>
    public enum OFCUpdateRequestStatus
    {
        Created,
        Connecting,
        Downloading,
        Downloaded,
        Cancelling,
        Cancelled,
        Finished,
        /// <summary>
        /// Installation Finished and the State is still a valid one.
        /// </summary>
        SystemUpdated,
        /// <summary>
        /// Finished and the State was already valid.
        /// </summary>
        AlreadyUpdated,
        /// <summary>
        /// Status when there is an Error Downloading the update package
        /// </summary>
        DownloadFailed,
        /// <summary>
        /// Status When There is an Error to Install/Extract the downloaded package.
        /// </summary>
        InstallationFailed      
    }

    public enum OFCUpdateDownloadProgressState
    {
        InProgress,
        Finished
    }

    /// <summary>
    /// Updatable is zero, so an unassigned field of this type reads as Updatable.
    /// </summary>
    public enum OFCUserProductUpdateEligibility
    {
        Updatable,
        HasWarning,
        Blocked
    }
    
}
