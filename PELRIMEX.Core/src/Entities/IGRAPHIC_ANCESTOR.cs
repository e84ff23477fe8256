/*
 * Read-only file facts for a graphic: owning library, file size, UTC timestamp and filename.
 */
using System;

namespace PELRIMEX.Core.Entities
{
    public interface IGRAPHIC_ANCESTOR
    {
        ILIBRARY Library { get; }
        long FileSize { get; }
        DateTime FileDateUTC { get; }
        string Filename { get; }
    }
}
