/*
 * Internal exception with no message or data; callers outside this assembly see only a plain
 * Exception.
 */
using System;
using PELRIMEX.Core.Requirements;

namespace PELRIMEX.Core.Errors
{
    class InvalidSmartSearchNameException : Exception, R_RALMETEC2013_0017, R_RALMETEC2013_0018, R_RALMETEC2013_0019
    {
        public InvalidSmartSearchNameException()
        {
        }
    }
}
