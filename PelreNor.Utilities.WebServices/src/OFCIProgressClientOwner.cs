/*
 * Target for progress and finish callbacks; its signatures match those of Control.Invoke.
 */
using System;
using System.Web.Services;

namespace PelreNor.Utilities.WebServices
{
	public interface OFCIProgressClientOwner
	{
		object Invoke(Delegate method);
		object Invoke(Delegate method, object[] objArgs);
	}
}
