/*
 * Keeps the whole SOAP response in a MemoryStream while the base class copies it from the network,
 * and supplies the method attribute that attaches it to a proxy call.
 */
using System;
using System.IO;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Timers;

namespace PelreNor.Utilities.WebServices
{
	public class SoapMemoryProgressExtension : SoapProgressExtension
	{
		/*
	 * Invoked by base ChainStream to create a stream based on a
	 * memory approach.
	 */
		public override Stream CreateStreamInstance()
		{
			return new MemoryStream(); 
		}
	}

	[AttributeUsage(AttributeTargets.Method)]
	public class SoapMemoryProgressExtensionAttribute : SoapExtensionAttribute {
   
		/// <summary>
		/// Set through the attribute's named argument and read by the framework to order
		/// extensions.
		/// </summary>
		private int _iPriority;
   
   
		public override Type ExtensionType 
		{
			get 
			{
				return typeof(SoapMemoryProgressExtension);
			}
		}
   
		public override int Priority 
		{
			get 
			{
				return _iPriority;
			}
			set 
			{
				_iPriority = value;
			}
		}
	}
}
