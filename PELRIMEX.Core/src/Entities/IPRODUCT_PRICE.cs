/*
 * The price of one product in one price zone of a library.
 */
using System;

namespace PELRIMEX.Core.Entities
{
    public interface IPRODUCT_PRICE : IIDSEntity
    {
        ILIBRARY Library { get; }

        IPRICE_ZONE PriceZone { get; }

        IPRODUCT Product { get; }

        Double Price { get; }
    }
}
