/*
 * A texture definition: author, number, material kind, classes and mapping mode. It also holds a
 * color, an image with its fade, a glossiness value, and transparency, cutout and bump data.
 */
using System;

namespace PELRIMEX.Core.Entities
{
	public interface ITEXTURE : IIDSEntity
	{
		IAUTHOR Author { get; }

		String Number { get; }

		MaterialType Material { get; }

        String Classes { get; }

        TextureMapType MapType { get; }

        IColorData Color { get; }

		IImageData Image { get; }

		Double ImageFade { get; }

		Double Glossiness { get; }

		ITransparencyData TransparencyInfo { get; }

		ICutoutsData Cutouts { get; }

		IBumpData Bump { get; }
	}
}
