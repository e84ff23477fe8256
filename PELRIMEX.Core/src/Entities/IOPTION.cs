/*
 * A selectable option in a library, with a number, a display number and a description. It also has
 * a main texture, texture layers, and a sub-group of further options.
 */
using System;
using System.Collections.ObjectModel;

using PELRIMEX.Core.Enums;
using PELRIMEX.Core.Entities;

namespace PELRIMEX.Core.Entities
{
    public interface IOPTION : IIDSEntity
    {
        ILIBRARY Library { get; }

        String Number { get; }

        String DisplayNumber { get; }

        String Description { get; }

        /// <summary>
        /// Color is given once as a single integer and again split into red, green and blue parts.
        /// </summary>
        Int32 Color { get; }
        Int32 ColorR { get; }
        Int32 ColorG { get; }
        Int32 ColorB { get; }

        ITEXTURE MainTexture { get; }

        IOPTION_GROUP SubGroup { get; }

        ReadOnlyCollection<ITEXTURE_LAYER> TextureLayers { get; }
    }
}
