/*
 * A named tag in a library that lists its products by part number rather than as product objects.
 */
using System;
using System.Collections.ObjectModel;

namespace PELRIMEX.Core.Entities
{
    public interface IPRODUCT_TAG : IIDSEntity
    {
        ILIBRARY Library { get; }

        String Name { get; }

        ReadOnlyCollection<String> ProductPartNumbers { get; }
    }
}
