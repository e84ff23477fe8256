/*
 * Internal exception with no message or data; because the class is internal, code outside this
 * assembly can catch it only as a general Exception.
 */
using System;
using PELRIMEX.Core.Requirements;

namespace PELRIMEX.Core.Errors
{
    class InvalidLocationException : Exception, R_RALMETEC2013_0017, R_RALMETEC2013_0018, R_RALMETEC2013_0019, R_RALMETEC2013_0023, R_RALMETEC2013_0024, R_RALMETEC2013_0027, R_RALMETEC2013_0028, R_RALMETEC2013_0029, R_RALMETEC2013_0030, R_RALMETEC2013_0031, R_RALMETEC2013_0032, R_RALMETEC2013_0033, R_RALMETEC2013_0035, R_RALMETEC2013_0036
    {
        public InvalidLocationException()
        {
        }
    }
}
