/*
 * Read-only texture image: owning texture, file size, UTC date and name, plus scale, rotation,
 * offset and repeat mapping.
 */
using System;

namespace PELRIMEX.Core.Entities
{
    public interface IImageData
    {
        ITEXTURE Texture { get; }
        long FileSize { get; }
        DateTime FileDateUTC { get; }        
        string FileName { get; }
        IScaleData Scale { get; }
        IRotationData Rotation { get; }
        IOffsetData Offset { get; }
        IRepeatData Repeat { get; }
    }
}
