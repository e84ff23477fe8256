/*
 * Public exception carrying no message or data, identified only by its type.
 */
using System;
using PELRIMEX.Core.Requirements;

namespace PELRIMEX.Core.Errors
{
    public class ItemAlreadyAddedToFolderException : Exception, R_RALMETEC2013_0027, R_RALMETEC2013_0029
    {
        public ItemAlreadyAddedToFolderException()
        {
        }
    }
}
