/*
 * Describes a storage location by number, name and path. It also carries an access level, an
 * availability flag and a settable active flag.
 */
using System;

using PELRIMEX.Core.Requirements;

namespace PELRIMEX.Core.Entities
{
	/// <summary>
	/// Only two levels exist, Read and ReadWrite, so there is no write-only access.
	/// </summary>
	public enum LocationAccess
	{
		Read,
		ReadWrite
	}

	public interface ILOCATION : IIDSEntity, R_RALMETEC2013_0017, R_RALMETEC2013_0018, R_RALMETEC2013_0019
	{
		String Number { get; }

		String Name { get; }

        String Path { get; }

        LocationAccess Access { get; }

        Boolean IsAvailable { get; }

        Boolean IsActive { get; set; }
	}
}
