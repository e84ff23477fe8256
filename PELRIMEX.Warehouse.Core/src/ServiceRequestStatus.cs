namespace PELRIMEX.Warehouse.Core
{
	/// <summary>
	/// Shared by services and requests; new objects start at Ready.
	/// </summary>
	public enum ServiceRequestStatus
	{
		/// <summary>
		/// The service is ready to be executed.
		/// </summary>
		Ready = 0,

		/// <summary>
		/// The service needs to execute an action.
		/// </summary>
		ActionRequired = 1,

		/// <summary>
		/// The service executing some tasks.
		/// </summary>
		/// <remarks>
		/// This status is valid just while the service is processing a request.
		/// </remarks>
		InProgress = 2
	}
}
