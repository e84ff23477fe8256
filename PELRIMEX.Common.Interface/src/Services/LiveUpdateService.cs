/*
 * Defines a parameterless delegate, app update outcome codes, and a plug-in contract whose three
 * hooks add update checks, two receiving libraries or an update status.
 */
using System.Collections.Generic;
using PELRIMEX.Common.Interface.PELRIMEXLibraryService;

namespace PELRIMEX.Common.Interface.Services
{
	public delegate void VoidDelegate();

	public enum LiveUpdateStatus
	{
		AppUpdated,
		AppUpdating,
		DownloadFailed,
		UnexpectedCheckForUpdatesResult,
		UnexpectedError,
		Cancelled
	}

	public interface IServiceUpdaterPlugin
	{
		void AdditionalCheckForUpdates();
		void AdditionalCheckForLibraryUpdates(List<ContentCommunityLibrary> lstUpdatedLibraries);
		void AdditionalCheckForAppUpdates(LiveUpdateStatus objResult);
	}
}
