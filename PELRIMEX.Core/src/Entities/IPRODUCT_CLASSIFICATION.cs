/*
 * A node in a tree of product classifications. Each node has a parent, children, an Order value,
 * and the products and library typicals filed under it.
 */
using System;
using System.Collections.ObjectModel;

using PELRIMEX.Requirements;

namespace PELRIMEX.Core.Entities
{
    public interface IPRODUCT_CLASSIFICATION : IIDSEntity, R0014
    {
        ILIBRARY Library { get; }

        IPRODUCT_CLASSIFICATION Parent { get; }

        String Number { get; }

        String Name { get; }

        Int32 Order { get; }

        ReadOnlyCollection<IPRODUCT_CLASSIFICATION> Children { get; }

        ReadOnlyCollection<IPRODUCT> Products { get; }

        ReadOnlyCollection<ILIBRARY_TYPICAL> Typicals { get; }
    }
}
