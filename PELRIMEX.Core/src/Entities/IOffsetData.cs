/*
 * An offset along the U, V and W axes, as three doubles.
 */
using System;

namespace PELRIMEX.Core.Entities
{
	public interface IOffsetData
	{
		Double U { get; }

		Double V { get; }

		Double W { get; }
	}
}
