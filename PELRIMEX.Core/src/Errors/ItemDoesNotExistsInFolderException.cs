/*
 * Internal exception with no data; outside this assembly it surfaces as a plain Exception.
 */
using System;
using PELRIMEX.Core.Requirements;

namespace PELRIMEX.Core.Errors
{
    class ItemDoesNotExistsInFolderException : Exception, R_RALMETEC2013_0028
    {
        public ItemDoesNotExistsInFolderException()
        {
        }
    }
}
