/*
 * Records one request made against a document service: the service, when it was requested, a
 * status, a code, free-text details and a list of log entries.
 */
namespace PELRIMEX.Warehouse.Core
{
	#region Using's

	using System;
	using System.Collections.Generic;

	#endregion

	[Serializable]
	public class ADocumentServiceRequest
	{
		/// <summary>
		/// Not serialized, so a deserialized request has a null Service.
		/// </summary>
		[NonSerialized]
		private ADocumentService _objService;

		private DateTime _dtRequest;
		/// <summary>
		/// Code stays null until set; neither constructor takes one.
		/// </summary>
		private string _sCode;

		protected ServiceRequestStatus _tpStatus;

		public ADocumentServiceRequest()
		{
			_dtRequest = DateTime.Now;
			_tpStatus = ServiceRequestStatus.Ready;
			_sCode = null;
		}

		public ADocumentServiceRequest(ADocumentService objService, DateTime dtRequest, ServiceRequestStatus objStatus)
		{
			_objService = objService;
			_dtRequest = dtRequest;
			_tpStatus = objStatus;
			_sCode = null;
		}

		public ADocumentService Service
		{
			get { return _objService; }
		}

		public string Code
		{
			get { return _sCode; }
			set { _sCode = value; }
		}

		public DateTime RequestedAt
		{
			get { return _dtRequest; }
			set { _dtRequest = value; }
		}

		public virtual ServiceRequestStatus Status
		{
			get { return _tpStatus; }
			set { _tpStatus = value; }
		}

		public string ExtraDetails { get; set; }

		/// <summary>
		/// Neither constructor creates Logs, so it is null until assigned.
		/// </summary>
		public IList<DocumentServiceRequestLog> Logs { get; set; }
	}
}
