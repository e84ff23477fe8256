using System;

namespace PelreNor.LiveUpdater.ClientAPI
{
    /// <summary>
    /// An error ocurred when trying to download the last update package.
    /// <para>
    /// It might have been possible to download a part of the package, and if this
    /// is the case, the temporary resulting file will be deleted.
    /// </para>
    /// </summary>
    public class OFCLiveUpdaterErrorDownloading : Exception
    {
        /// <summary>
        /// The message is always the same, so the actual cause is carried only by the inner
        /// exception passed here.
        /// </summary>
        public OFCLiveUpdaterErrorDownloading(Exception excInner)
            : base("Error Downloading.", excInner)
        {
        }
    }
}
