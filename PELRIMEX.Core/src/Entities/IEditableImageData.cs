/*
 * Writable texture image with a back-reference to its texture, file size, UTC date and name. Its
 * scale, rotation, offset and repeat settings are editable.
 */
using System;

namespace PELRIMEX.Core.Entities
{
    public interface IEditableImageData : IImageData
    {
        new IEDITABLE_TEXTURE Texture { get; set; }
        new long FileSize { get; set; }
        new DateTime FileDateUTC { get; set; }        
        new string FileName { get; set; }
        new IEditableScaleData Scale { get; set; }
        new IEditableRotationData Rotation { get; set; }
        new IEditableOffsetData Offset { get; set; }
        new IEditableRepeatData Repeat { get; set; }
    }
}
