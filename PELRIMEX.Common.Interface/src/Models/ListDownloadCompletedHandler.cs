/*
 * Callback receiving a typed parameter and a list of full filenames.
 */
using System.Collections.Generic;

namespace PELRIMEX.Common.Interface.Models
{
	public delegate void ListDownloadCompletedHandler<T>(T objDownloadParam, List<string> lstFullFilenames);
}
