/*
 * Defines angle units and the value kinds an extended property can hold, each with an explicit
 * numeric value.
 */
using System;
using System.Collections.Generic;
using PELRIMEX.Core.Utils;

namespace PELRIMEX.Core.Entities
{
    public enum AngleUnitType
    {
        Degrees = 0,
        Radians = 1,
        DegreeMinuteSecond = 2
    };

	public enum ExtendedPropertyType
	{
		Text = 0,
		Integer = 1,
		Float = 2,
		List = 3,
		Date = 4,
		Boolean = 5,
		GenericProperty = 6,
		Point3D = 7,
		LayerList = 8,
		FilenameOnly = 9,
		Unknown = 10
	}
}
