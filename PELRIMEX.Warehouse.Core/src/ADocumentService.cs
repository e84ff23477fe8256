/*
 * Abstract base for a service tied to a document, holding the document, a creation time and a
 * ServiceRequestStatus that subclasses may override or change.
 */
namespace PELRIMEX.Warehouse.Core
{
	#region Using's

	using System;

	#endregion

	[Serializable]
	public abstract class ADocumentService
	{
		/// <summary>
		/// Not serialized, so after deserialization Document is null.
		/// </summary>
		[NonSerialized]
		private Document _objDocument;

		private DateTime _dtCreated;
		protected ServiceRequestStatus _tpStatus;

		public ADocumentService()
		{
			_dtCreated = DateTime.Now;
			_tpStatus = ServiceRequestStatus.Ready;
		}

		public ADocumentService(Document objDocument, DateTime dtCreatedAt, ServiceRequestStatus objStatus)
		{
			_objDocument = objDocument;
			_dtCreated = dtCreatedAt;
			_tpStatus = objStatus;
		}

		public Document Document
		{
			get { return _objDocument; }
		}

		public DateTime CreatedAt
		{
			get { return _dtCreated; }
		}

		public virtual string ServiceType
		{
			get { return GetServiceType(this); }
		}

		public virtual ServiceRequestStatus Status
		{
			get { return _tpStatus; }
			set { _tpStatus = value; }
		}

		/// <summary>
		/// Returns the runtime class name, so a subclass named X yields "X", the same string as
		/// GetServiceType&lt;X&gt;(); a null objItem throws.
		/// </summary>
		public static string GetServiceType(ADocumentService objItem)
		{
			return objItem.GetType().Name;
		}

		public static string GetServiceType<T>() where T : ADocumentService
		{
			return typeof (T).Name;
		}
	}
}
