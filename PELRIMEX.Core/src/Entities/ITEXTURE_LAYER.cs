/*
 * Links a layer number to a texture and a rotation.
 */
using System;

namespace PELRIMEX.Core.Entities
{
	public interface ITEXTURE_LAYER : IIDSEntity
	{
		IAUTHOR Author { get; }

		String LayerNumber { get; }

		ITEXTURE Texture { get; }

		Double Rotation { get; }
	}
}
