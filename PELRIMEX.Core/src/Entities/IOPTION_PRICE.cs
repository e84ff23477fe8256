/*
 * The price of one option in one group for one price zone. IsPercentage marks whether Price is a
 * percentage.
 */
using System;

namespace PELRIMEX.Core.Entities
{
    public interface IOPTION_PRICE : IIDSEntity
    {
        ILIBRARY Library { get; }

        IPRICE_ZONE PriceZone { get; }

        IOPTION_GROUP Group { get; }

        IOPTION Option { get; }

        Double Price { get; }

        Boolean IsPercentage { get; }
    }
}
