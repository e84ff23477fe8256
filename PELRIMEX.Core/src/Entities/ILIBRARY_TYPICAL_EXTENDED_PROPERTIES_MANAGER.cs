/*
 * A read-only view of a library typical's extended properties, keyed by name, with a membership
 * test and the list of names.
 */
using System;
using System.Collections.Generic;

using PELRIMEX.Core.Enums;

namespace PELRIMEX.Core.Entities
{
	public interface ILIBRARY_TYPICAL_EXTENDED_PROPERTIES_MANAGER
	{
		Boolean Contains(String sExtendedProperty);

		Object this[String sExtendedProperty] { get; }

        List<String> ExtendedPropertyNames { get; }
	}
}
