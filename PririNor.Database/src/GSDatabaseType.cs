namespace PririNor.Database
{
	/// <summary>
	/// Define valores para definição de tipos de banco de dados.
	/// </summary>
	public enum GSDatabaseType
	{ 
		/// <summary>
		/// Microsoft Acess
		/// </summary>
		MSAccess = 1,

		/// <summary>
		/// Microsoft SQL Server
		/// </summary>
		SQLServer = 2,

		/// <summary>
		/// MySQL Server
		/// </summary>
		MySQL = 3,

		/// <summary>
		/// Web Service
		/// </summary>
		WebService = 4
	}
}
