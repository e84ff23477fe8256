/*
 * Read-only summary of an author's textures: a UTC metadata timestamp and a texture count.
 */
using System;

namespace PELRIMEX.Core.Entities
{
    public interface IAUTHOR_TEXTURES_INFO
    {
        IAUTHOR Author { get; }
        DateTime MetadataDateUTC { get; }
        int TexturesCount { get; }
    }
}
