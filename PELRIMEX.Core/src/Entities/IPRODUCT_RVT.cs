/*
 * A product's RVT graphic, carrying one identifier string.
 */
using System;

namespace PELRIMEX.Core.Entities
{
	public interface IPRODUCT_RVT : IPRODUCT_GRAPHIC, IGRAPHIC_ANCESTOR, IIDSEntity
	{
		String Identifier { get; }
	}
}
