/*
 * Internal exception without message or data; outside this assembly it surfaces only as Exception.
 */
using System;
using PELRIMEX.Core.Requirements;

namespace PELRIMEX.Core.Errors
{
    class InvalidSharedFolderNameException : Exception, R_RALMETEC2013_0023, R_RALMETEC2013_0024, R_RALMETEC2013_0036
    {
        public InvalidSharedFolderNameException()
        {
        }
    }
}
