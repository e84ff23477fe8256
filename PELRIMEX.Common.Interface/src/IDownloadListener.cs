using System;

namespace PELRIMEX.Common.Interface
{
    /// <summary>
    /// This Interface defines what a listener for ImagesDownloader must implement
    /// </summary>
    public interface IDownloadListener<T>
    {
        /// <summary>
        /// Called when a Image have finished to be downloaded
        /// </summary>
        /// <param name="objInfo"></param>
        void DownloadFinished(DownloadInfo<T> objInfo);

        /// <summary>
        /// Called when a Image fails to be downloaded.
        /// </summary>
        /// <param name="objInfo"></param>
        /// <param name="excError"></param>
        void DownloadFailed(DownloadInfo<T> objInfo, Exception excError);

        /// <summary>
        /// Executed when there are progress in a download
        /// </summary>
        /// <param name="objInfo"></param>
        /// <param name="iPctRead"></param>
        void DownloadProgressChanged(DownloadInfo<T> objInfo, int iPctRead);

        /// <summary>
        /// Sometimes concepts are modified on the client and old concepts will generate an exception because they are not possible anymore...
        /// This is the reason for a method to log possible expected errors.
        /// </summary>
        /// <param name="excError"></param>
        void LogPossibleExpectedError(Exception excError);
    }
}
