/*
 * One log entry of an ADocumentServiceRequest: the request it belongs to, a code and the time it
 * was logged.
 */
namespace PELRIMEX.Warehouse.Core
{
	#region Using's

	using System;

	#endregion

	[Serializable]
	public class DocumentServiceRequestLog
	{
		/// <summary>
		/// Not serialized and read-only, set only by the three-argument constructor, so Request is
		/// null otherwise.
		/// </summary>
		[NonSerialized]
		private ADocumentServiceRequest _objRequest;
		private DateTime _dtLog;
		private string _sCode;

		public DocumentServiceRequestLog()
		{
			_dtLog = DateTime.Now;
			_sCode = null;
		}

		public DocumentServiceRequestLog(ADocumentServiceRequest objRequest, string sCode, DateTime dtLog)
		{
			_objRequest = objRequest;
			_sCode = sCode;
			_dtLog = dtLog;
		}

		public ADocumentServiceRequest Request
		{
			get { return _objRequest; }
		}

		public string Code
		{
			get { return _sCode; }
			set { _sCode = value; }
		}

		public DateTime LogDate
		{
			get { return _dtLog; }
			set { _dtLog = value; }
		}
	}
}
