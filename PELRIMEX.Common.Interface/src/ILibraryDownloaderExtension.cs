/*
 * Declares an add-on to a library download that fetches extended metadata for a location, author
 * and library. It reports finish, failure and percent progress through separate events for a
 * download phase and a decompress phase, each carrying an ExtendedMetadataDownloadInfo, and
 * exposes an integer through GetAditionalSteps.
 */
using PELRIMEX.Core.Entities;
using System;

namespace PELRIMEX.Common.Interface
{
    public interface ILibraryDownloaderExtension
    {
        int GetAditionalSteps();

        void DownloadExtendedMetadata(ILOCATION objLocation, String sAuthorNumber, String sAuthorName, String sLibraryNumber, String sLibraryName);
       
        event ProgressFinishedHandler<ExtendedMetadataDownloadInfo> OnDownloadFinished;
        
        event ProgressFailedHandler<ExtendedMetadataDownloadInfo> OnDownloadFailed;
        
        event ProgressChangedHandler<ExtendedMetadataDownloadInfo> OnDownloadProgressChanged;

        event ProgressFinishedHandler<ExtendedMetadataDownloadInfo> OnDecompressFinished;

        event ProgressFailedHandler<ExtendedMetadataDownloadInfo> OnDecompressFailed;

        event ProgressChangedHandler<ExtendedMetadataDownloadInfo> OnDecompressProgressChanged;
    }
}
