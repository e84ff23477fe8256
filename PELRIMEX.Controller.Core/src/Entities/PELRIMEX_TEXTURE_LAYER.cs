/*
 * Represents one texture layer with an author, a layer number, a texture and a rotation. The
 * editable properties let owners change the number, texture and rotation, while the explicit
 * ITEXTURE_LAYER members give read-only views of the same fields. Equality and hashing depend only
 * on the layer number, compared case-insensitively with the invariant culture, so two layers
 * numbered "L1" and "l1" count as equal in lists and hash sets even when their textures differ.
 */
using System;
using PELRIMEX.Core.Entities;

namespace PELRIMEX.Controller.Core.Entities
{
    public class PELRIMEX_TEXTURE_LAYER : IEDITABLE_TEXTURE_LAYER
    {
        private IAUTHOR _objAuthor;
        private String _sLayerNumber;
        private IEDITABLE_TEXTURE _objTexture;
        /// <summary>
        /// No constructor sets this field, so rotation starts at 0.0 until Rotation is assigned.
        /// </summary>
        private Double _dRotation;

        public PELRIMEX_TEXTURE_LAYER(IAUTHOR objAuthor)
        {
            _objAuthor = objAuthor;
            _sLayerNumber = null;
            _objTexture = null;
        }

        public PELRIMEX_TEXTURE_LAYER(IAUTHOR objAuthor, String sNumber)
        {
            _objAuthor = objAuthor;
            _sLayerNumber = sNumber;
            _objTexture = null;
        }

        public PELRIMEX_TEXTURE_LAYER(IAUTHOR objAuthor, 
                            String sLayerNumber, 
                            IEDITABLE_TEXTURE objTexture, 
                            TextureMapType objMapType)
        {
            _objAuthor = objAuthor;
            _sLayerNumber = sLayerNumber;
            _objTexture = objTexture;
        }

        public String LayerNumber
        {
            get
            {
                return _sLayerNumber;
            }
            set
            {
                _sLayerNumber = value;
            }
        }

        public IEDITABLE_TEXTURE Texture
        {
            get
            {
                return _objTexture;
            }
            set
            {
                _objTexture = value;
            }
        }

        public Double Rotation
        {
            get
            {
                return _dRotation;
            }
            set
            {
                _dRotation = value;
            }
        }

        public override Boolean Equals(Object objCompared)
        {
            try
            {
                if (objCompared == null || !(objCompared is ITEXTURE_LAYER))
                {
                    return false;
                }
                else
                {
                    ITEXTURE_LAYER objCast = (ITEXTURE_LAYER)objCompared;
                    // If this layer's number is null, this call throws, and the catch below turns
                    // the exception into false, even when the layer is compared with itself.
                    return _sLayerNumber.Equals(objCast.LayerNumber, StringComparison.InvariantCultureIgnoreCase);
                }
            }
            catch (NullReferenceException)
            {
                return false;
            }
            catch (InvalidCastException)
            {
                return false;
            }
        }

        public override Int32 GetHashCode()
        {
            // Uses the same invariant case-insensitive rule as Equals, so layers that compare
            // equal, such as "A1" and "a1", get equal hash codes; a null number hashes to 0.
            return _sLayerNumber == null ? 0 : StringComparer.InvariantCultureIgnoreCase.GetHashCode(_sLayerNumber);
        }

        /// <summary>
        /// The author is fixed at construction and has no setter.
        /// </summary>
        public IAUTHOR Author
        {
            get
            {
                return _objAuthor;
            }
        }

        #region ITEXTURE_LAYER Members

        String ITEXTURE_LAYER.LayerNumber
        {
            get { return _sLayerNumber; }
        }

        ITEXTURE ITEXTURE_LAYER.Texture
        {
            get { return _objTexture; }
        }

        Double ITEXTURE_LAYER.Rotation
        {
            get { return _dRotation; }
        }

        #endregion
    }
}
