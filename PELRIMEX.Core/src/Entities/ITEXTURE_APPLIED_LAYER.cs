/*
 * A texture placed on a numbered layer, with that layer's rotation and mapping mode.
 */
using System;

namespace PELRIMEX.Core.Entities
{
	public interface ITEXTURE_APPLIED_LAYER : IIDSEntity
	{
		IAUTHOR Author { get; }

		String LayerNumber { get; }

		Double LayerRotation { get; }

        TextureMapType MapType { get; }

		ITEXTURE AppliedTexture { get; }
	}
}
