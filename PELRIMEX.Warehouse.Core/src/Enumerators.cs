using System;

namespace PELRIMEX.Warehouse.Core
{
	#region Enum's

	public enum ActivityOperation
	{
		New = 1,
		Changed = 2,
		Removed = 3,
		ChangedOption = 4,
	}

	public enum ActivityType
	{
		Box = 1,
		BoxItem = 2,
		BoxSubitem = 3,
		Comment = 4,
	}

	/// <summary>
	/// Marked Flags, yet IMAGE is 0x3 = PELRIMEX | PDF, so test values by equality.
	/// </summary>
	[Flags]
	public enum DocumentType
	{
		OTHER = 0x0,
		PELRIMEX = 0x1,
		PDF = 0x2,
		IMAGE = 0x3,
		CONNECT = 0x4
	}

	#endregion
}
