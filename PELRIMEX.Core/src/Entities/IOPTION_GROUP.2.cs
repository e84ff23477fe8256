/*
 * A named group of options within a library, listing its options and the texture layers attached
 * to the group.
 */
using System;
using System.Collections.ObjectModel;

namespace PELRIMEX.Core.Entities
{
    public interface IOPTION_GROUP : IIDSEntity
    {
        ILIBRARY Library { get; }

        String Number { get; }

        String Name { get; }

        ReadOnlyCollection<IOPTION> Options { get; }

        ReadOnlyCollection<ITEXTURE_LAYER> TextureLayers { get; }
    }
}
