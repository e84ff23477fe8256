/*
 * Read-only summary of a library's prices: UTC metadata date and price count.
 */
using System;

namespace PELRIMEX.Core.Entities
{
    public interface ILIBRARY_PRICES_INFO
    {
        ILIBRARY Library { get; }
        DateTime MetadataDateUTC { get; }
        int PricesCount { get; }
    }
}
