/*
 * Writable texture with material, classes, map type, color and image, plus transparency, cutouts
 * and bump sub-objects. Each sub-object is typed as its editable counterpart, so nested settings
 * can change.
 */
namespace PELRIMEX.Core.Entities
{
    public interface IEDITABLE_TEXTURE : ITEXTURE, IIDSEntity
    {
        new MaterialType Material { get; set; }
        new string Classes { get; set; }
        new TextureMapType MapType { get; set; }
        new IEditableColorData Color { get; set; }
        new IEditableImageData Image { get; set; }

        /// <summary>
        /// This ImageFade is separate from the ImageFade held inside TransparencyInfo.
        /// </summary>
        new double ImageFade { get; set; }
        new double Glossiness { get; set; }

        new IEditableTransparencyData TransparencyInfo { get; set; }
        new IEditableCutoutsData Cutouts { get; set; }
        new IEditableBumpData Bump { get; set; }
    }
}
