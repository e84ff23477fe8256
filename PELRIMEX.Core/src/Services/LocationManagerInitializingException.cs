/*
 * Exception whose message and inner error are both passed to the base Exception.
 */
using System;

namespace PELRIMEX.Core.Services
{
	public class LocationManagerInitializingException : Exception
	{
		public LocationManagerInitializingException(string sMessage, Exception excInnerError) : base(sMessage, excInnerError)
		{
		}
	}
}
