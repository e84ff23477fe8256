/*
 * Copies a SOAP client response from the network into a buffer stream chosen by a subclass,
 * raising progress and completion callbacks on the way. The request's ChainStream call passes its
 * stream through; AfterSerialize sets the flag, so the response's ChainStream swaps in the buffer.
 * At BeforeDeserialize the response is read into that buffer, which is rewound for the
 * deserializer. Callbacks run only for proxies derived from OFCAProgressClient that have an owner.
 */
using System;
using System.IO;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Timers;

namespace PelreNor.Utilities.WebServices
{
	public abstract class SoapProgressExtension : SoapExtension
	{
		private Stream _objOldStream;
		protected Stream _objNewStream;
		private byte[] _arrBufferInBytes;
		private int _iReadSize;
		/// <summary>
		/// Bytes per progress step; with a known transfer size it is one hundredth of that size.
		/// </summary>
		private int _iProgressPieceSize;
		private int _iCurrentProgressPieceSize;
		private int _iCurrentProgressPct;
		private OFCIProgressClientOwner _objProgressClientOwner;
		private OFCServiceProgressUpdateEventHandler _evProgressDelegate;
		private OFCServiceDownloadFinishedEventHandler _evDownloadFinishedDelegate;
		private bool _bIsAfterSerialization;

		public abstract System.IO.Stream CreateStreamInstance();

		public override void ProcessMessage(SoapMessage message)
		{
			//
			// Process the state of the message
			//

			switch (message.Stage) 
			{

				case SoapMessageStage.AfterSerialize:
   
					_bIsAfterSerialization = true;
					break;

				case SoapMessageStage.AfterDeserialize:

					_bIsAfterSerialization = true;
					break;

				case SoapMessageStage.BeforeDeserialize:
				{
					SoapClientMessage smsg = (SoapClientMessage)message;

					//
					// Copy stream from the network to local buffer
					//

					if ( smsg.Client is OFCAProgressClient)
					{
						OFCAProgressClient tlclient = (OFCAProgressClient)smsg.Client;

						_objProgressClientOwner = tlclient.Owner;
						// Each read asks for at most 1024 bytes even though the buffer holds 8192.
						_iReadSize = 1024;
						_iProgressPieceSize = 1024;

						if ( tlclient.TransferSize > 0)
						{
							// Example: a TransferSize of 204800 gives 2048-byte steps, so every
							// two full 1024-byte reads raise the percentage by one.
							_iProgressPieceSize = tlclient.TransferSize / 100;
						}

						_evProgressDelegate = tlclient.ProgressUpdateMethod;
						_evDownloadFinishedDelegate = tlclient.DownloadFinishedMethod;
					}

					while (true)
					{
						try 
						{
							int iReadByteCount = _objOldStream.Read(_arrBufferInBytes, 0, _iReadSize);
   
							// A zero-byte read means the response is fully copied; rewinding lets
							// the deserializer read the buffer from its start.
							if (iReadByteCount == 0) 
							{
								//
								// Reset new stream to the beginning
								//

								_objNewStream.Seek(0, System.IO.SeekOrigin.Begin);

								//
								// Notify that the transfer is finished
								//
								try
								{
									if(_objProgressClientOwner != null)
									{
										_objProgressClientOwner.Invoke(_evDownloadFinishedDelegate, null);
									}
								}
								catch (NullReferenceException)
								{
								}

								break;
							}

							_iCurrentProgressPieceSize += iReadByteCount;

							_objNewStream.Write(_arrBufferInBytes, 0, iReadByteCount);

							//
							// If we have passed the thresh-hold... send back an update
							//

							if(_iCurrentProgressPieceSize >= _iProgressPieceSize)
							{
								// One step is counted per read and the remainder carries over,
								// e.g. 2048 accumulated with 2048-byte steps leaves 0 and gives
								// iBytesRead 1*2048+0.
								_iCurrentProgressPieceSize -= _iProgressPieceSize;
								_iCurrentProgressPct++;

								int iBytesRead = (_iCurrentProgressPct * _iProgressPieceSize) + _iCurrentProgressPieceSize;

								//
								// Update progress of transfer
								//
				
								try
								{
									if(_objProgressClientOwner != null)
									{
										 _objProgressClientOwner.Invoke(_evProgressDelegate,
											 new object[] 
										  {
											  iBytesRead,
											  _iCurrentProgressPct
										  });
									}
								}
								catch (NullReferenceException)
								{
								}
							}
						}
						catch
						{
							// Any read or write failure ends the copy, and whatever was buffered
							// is rewound and handed to the deserializer.
							_objNewStream.Seek(0, System.IO.SeekOrigin.Begin);
							break;
						}

					}
					break;
				}
			}
		}

		public override Stream ChainStream(Stream stream)
		{
			if (this._bIsAfterSerialization) 
			{
				// Counters are reset here because each response gets a fresh buffer stream.
				_iCurrentProgressPct = 0;
				_iCurrentProgressPieceSize = 0;

				_objOldStream = stream;
				_objNewStream = CreateStreamInstance();
				_arrBufferInBytes = new byte[8192];

				return _objNewStream; 
			}
			else
			{
				return stream;
			}
		}
   
		public override Object GetInitializer(Type serviceType)
		{
			return null;
		}
   
		public override Object GetInitializer(LogicalMethodInfo methodInfo, SoapExtensionAttribute attribute) 
		{
			return null;
		}
   
		public override void Initialize(Object initializer) 
		{
			_bIsAfterSerialization = false;
		}
	}
}
