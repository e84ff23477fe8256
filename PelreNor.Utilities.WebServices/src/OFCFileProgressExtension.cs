/*
 * Buffers a SOAP response in a temporary file instead of memory, while the inherited copy loop
 * reports progress. After deserialization it closes and deletes the temp file. It then stops
 * wrapping any later streams for that call.
 */
using System;
using System.IO;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Timers;


namespace PelreNor.Utilities.WebServices
{
	public class SoapFileProgressExtension : SoapProgressExtension
	{
		private string _sFileName;
		private bool _bIsAfterDeserialization;

		public override void ProcessMessage(SoapMessage message)
		{
			base.ProcessMessage(message);

			if(message.Stage == SoapMessageStage.AfterDeserialize)
			{
				try
				{
					// Closing first releases the file handle so the delete can succeed; failures
					// in either step are ignored.
					_objNewStream.Close();
					File.Delete(_sFileName);
				}
				catch 
				{
				}

				_bIsAfterDeserialization = true;
			}
		}


		public override Stream ChainStream(Stream stream)
		{
			if(_bIsAfterDeserialization)
			{
				return stream;
			}
			else
			{
				return base.ChainStream(stream);
			}
		}

		public override Stream CreateStreamInstance()
		{
			//
			// Use the filesystem for buffer storage. This is preferred for streaming large
			// responses since we avoid bringing the entire response into memory.  
			//

			_sFileName = Path.GetTempFileName();
			// GetTempFileName has already created an empty file, so OpenOrCreate opens that file
			// rather than making a new one.
			return new FileStream(_sFileName, FileMode.OpenOrCreate); 
		}

		public override void Initialize(object initializer) 
		{
			base.Initialize(initializer);

			// Cleared for each call so the next response is buffered again.
			_bIsAfterDeserialization = false;
		}
	}

	[AttributeUsage(AttributeTargets.Method)]
	public class SoapFileProgressExtensionAttribute : SoapExtensionAttribute {

		private int _iPriority;

		public override Type ExtensionType 
		{
			get 
			{
				return typeof(SoapFileProgressExtension);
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
