/*
 * A typical with a name, number, description and thumbnail, linked to a project that holds its
 * items and graphics.
 */
using System;

using PELRIMEX.Requirements;

namespace PELRIMEX.Core.Entities
{
	public interface ITypical : IIDSEntity, R0002, R0027, R0009, R0013
	{
		String Name { get; }

		String Number { get; }

		String Description { get; }

		IThumbnail Thumbnail { get; }

        IProject Project { get; }
	}
}
