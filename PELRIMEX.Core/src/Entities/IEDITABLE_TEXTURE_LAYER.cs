/*
 * Writable texture layer: a layer number string, a rotation value and the editable texture it
 * applies.
 */
namespace PELRIMEX.Core.Entities
{
    public interface IEDITABLE_TEXTURE_LAYER : ITEXTURE_LAYER, IIDSEntity
    {
        new string LayerNumber { get; set; }

        new double Rotation { get; set; }

        new IEDITABLE_TEXTURE Texture { get; set; }
    }
}
