/*
 * Transparency settings: amount, image fade, translucency, refraction, and an associated image.
 */
using System;

namespace PELRIMEX.Core.Entities
{
	public interface ITransparencyData
	{
		Double Amount { get; }

		Double ImageFade { get; }

		Double Translucency { get; }

		Double Refraction { get; }

		IImageData Image { get; }
	}
}
