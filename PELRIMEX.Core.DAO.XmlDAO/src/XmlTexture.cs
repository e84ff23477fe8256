using System;
using PELRIMEX.Core.Entities;

namespace PELRIMEX.Core.DAO.XmlDAO
{
    internal class XmlTexture : IEDITABLE_TEXTURE
    {
        public const double G_D_DEFAULT_IMAGE_FADE = 0.0;
        public const double G_D_DEFAULT_GLOSSINESS = 0.2;

        private IAUTHOR _objAuthor;
        private string _sNumber;
        private MaterialType _objMaterialType;
        private TextureMapType _objMapType;
        private string _sClasses;
        private IEditableColorData _objColorInfo;
        private IEditableImageData _objImageInfo;
        private double _dImageFade;
        private double _dGlossiness;
        private IEditableTransparencyData _objTransparency;
        private IEditableBumpData _objBump;
        private IEditableCutoutsData _objCutouts;

        /// <summary>
        /// This constructor sets only the author. Every other field keeps the language default: a
        /// null number, 0.0 for image fade and glossiness, and the first member of each enum, not
        /// the values the other constructor sets.
        /// </summary>
        public XmlTexture(IAUTHOR objAuthor) 
        {
            _objAuthor = objAuthor;
        }

        public XmlTexture(IAUTHOR objAuthor, string sNumber)
        {
            _objAuthor = objAuthor;
            _sNumber = sNumber;
            _objMaterialType = MaterialType.Other;
            _objMapType = TextureMapType.Default;
            // Classes and all the attribute data objects start null. Callers have to check them
            // before use.
            _sClasses = null;
            _dImageFade = G_D_DEFAULT_IMAGE_FADE;
            _dGlossiness = G_D_DEFAULT_GLOSSINESS;
            _objColorInfo = null;
            _objImageInfo = null;
            _objTransparency = null;
            _objBump = null;
            _objCutouts = null;
        }

        /// <summary>
        /// The author of the texture
        /// </summary>
        public IAUTHOR Author
        {
            get { return _objAuthor; }
        }

        /// <summary>
        /// The texture number
        /// </summary>
        public string Number
        {
            get { return _sNumber; }
            set { _sNumber = value; }
        }

        /// <summary>
        /// The texture map type
        /// </summary>
        public TextureMapType MapType
        {
            get { return _objMapType; }
            set { _objMapType = value; }
        }

        /// <summary>
        /// The material associated with the texture
        /// </summary>
        public MaterialType Material
        {
            get { return _objMaterialType; }
            set { _objMaterialType = value; }
        }

        /// <summary>
        /// The texture classes associated to the texture
        /// </summary>
        public string Classes
        {
            get { return _sClasses; }
            set { _sClasses = value; }
        }

        /// <summary>
        /// Provides information about the color attributes for the texture
        /// </summary>
        public IEditableColorData Color
        {
            get { return _objColorInfo; }
            set { _objColorInfo = value; }
        }

        /// <summary>
        /// Provides information about the image attributes for the texture
        /// </summary>
        public IEditableImageData Image
        {
            get { return _objImageInfo; }
            set { _objImageInfo = value; }
        }

        /// <summary>
        /// Determines the amount of image displayed. 0.0 or "alpha mask" means texture is fully faded. 1.0 or "opaque" means that the texture is fully displayed.
        /// The default is G_D_DEFAULT_IMAGE_FADE.
        /// </summary>
        public double ImageFade
        {
            get { return _dImageFade; }
            // Values are clamped into 0.0 to 1.0, so 1.7 is stored as 1.0 and -0.3 as 0.0. NaN
            // passes through Math.Max and Math.Min unchanged.
            set { _dImageFade = Math.Min(Math.Max(value, 0.0), 1.0); }
        }

        /// <summary>
        /// Determines the material glossiness. 0.0 means that the material is not glossy, 1.0 means it is totally glossy. 
        /// The default value is G_D_DEFAULT_GLOSSINESS.
        /// </summary>
        public double Glossiness
        {
            get { return _dGlossiness; }
            // Clamped the same way as ImageFade: 1.2 becomes 1.0.
            set { _dGlossiness = Math.Min(Math.Max(value, 0.0), 1.0); }
        }

        /// <summary>
        /// Provides information about the transparency attributes for the texture
        /// </summary>
        public IEditableTransparencyData TransparencyInfo
        {
            get { return _objTransparency; }
            set { _objTransparency = value; }
        }

        /// <summary>
        /// Provides information about the engraving attributes for the texture
        /// </summary>
        public IEditableCutoutsData Cutouts
        {
            get { return _objCutouts; }
            set { _objCutouts = value; }
        }

        /// <summary>
        /// Provides information about the bump attributes for the texture
        /// </summary>
        public IEditableBumpData Bump
        {
            get { return _objBump; }
            set { _objBump = value; }
        }

        /// <summary>
        /// The read-only interface returns the same objects as the editable properties, so changes
        /// made through either view are shared.
        /// </summary>
        IColorData ITEXTURE.Color
        {
            get { return _objColorInfo; }
        }

        IImageData ITEXTURE.Image
        {
            get { return _objImageInfo; }
        }

        ITransparencyData ITEXTURE.TransparencyInfo
        {
            get { return _objTransparency; }
        }

        ICutoutsData ITEXTURE.Cutouts
        {
            get { return _objCutouts; }
        }

        IBumpData ITEXTURE.Bump
        {
            get { return _objBump; }
        }

        public override bool Equals(object objCompared)
        {
            try
            {
                if (objCompared == null || !(objCompared is ITEXTURE))
                    return false;
                ITEXTURE objCompare = (ITEXTURE)(objCompared);
                // A null Number on either side gives false through the NullReferenceException
                // handler.
                return objCompare.Number.Equals(Number, StringComparison.InvariantCultureIgnoreCase);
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

        public override int GetHashCode()
        {
            // The hash comes from Number, ignoring case, as Equals compares it.
            return Number == null ? 0 : StringComparer.InvariantCultureIgnoreCase.GetHashCode(Number);
        }
    }

    internal class XmlHollowTexture : IEDITABLE_TEXTURE, IHOLLOWEntity
    {
        private IAUTHOR _objAuthor;
        private string _sNumber;
        private IEDITABLE_TEXTURE _objRealObject;
        private GetTextureHandler _evGetTexture;
        private Func<IEDITABLE_TEXTURE> _fnGetRealObject;

        public XmlHollowTexture(IAUTHOR objAuthor, string sNumber, GetTextureHandler evGetTexture)
        {
            _objAuthor = objAuthor;
            _sNumber = sNumber;
            _objRealObject = null;
            _evGetTexture = evGetTexture;
            _fnGetRealObject = NotInitializedGet;
        }

        /// <summary>
        /// The author of the texture
        /// </summary>
        public IAUTHOR Author
        {
            get { return _objAuthor; }
        }

        /// <summary>
        /// The texture number
        /// </summary>
        public string Number
        {
            // Number has no setter here, so the key passed to the loader cannot change before
            // loading.
            get { return _sNumber; }
        }

        /// <summary>
        /// The texture map type
        /// </summary>
        public TextureMapType MapType
        {
            get { return _fnGetRealObject().MapType; }
            set { _fnGetRealObject().MapType=value; }
        }

        /// <summary>
        /// The material associated with the texture
        /// </summary>
        public MaterialType Material
        {
            get { return _fnGetRealObject().Material; }
            set { _fnGetRealObject().Material = value; }
        }

        /// <summary>
        /// The texture classes associated to the texture
        /// </summary>
        public string Classes
        {
            get { return _fnGetRealObject().Classes; }
            set { _fnGetRealObject().Classes = value; }
        }

        /// <summary>
        /// Determines the amount of image displayed. 0.0 or "alpha mask" means texture is fully faded. 1.0 or "opaque" means that the texture is fully displayed.
        /// The default is G_D_DEFAULT_IMAGE_FADE.
        /// </summary>
        public double ImageFade
        {
            get { return _fnGetRealObject().ImageFade; }
            set { _fnGetRealObject().ImageFade = value; }
        }

        /// <summary>
        /// Determines the material glossiness. 0.0 means that the material is not glossy, 1.0 means it is totally glossy. 
        /// The default value is G_D_DEFAULT_GLOSSINESS.
        /// </summary>
        public double Glossiness
        {
            get { return _fnGetRealObject().Glossiness; }
            set { _fnGetRealObject().Glossiness = value; }
        }


        IColorData ITEXTURE.Color
        {
            get { return _fnGetRealObject().Color; }
        }

        IImageData ITEXTURE.Image
        {
            get { return _fnGetRealObject().Image; }
        }

        ITransparencyData ITEXTURE.TransparencyInfo
        {
            get { return _fnGetRealObject().TransparencyInfo; }
        }

        ICutoutsData ITEXTURE.Cutouts
        {
            get { return _fnGetRealObject().Cutouts; }
        }

        IBumpData ITEXTURE.Bump
        {
            get { return _fnGetRealObject().Bump; }
        }

        /// <summary>
        /// Provides information about the color attributes for the texture
        /// </summary>
        public IEditableColorData Color
        {
            get { return _fnGetRealObject().Color; }
            set { _fnGetRealObject().Color = value; }
        }

        /// <summary>
        /// Provides information about the image attributes for the texture
        /// </summary>
        public IEditableImageData Image
        {
            get { return _fnGetRealObject().Image; }
            set { _fnGetRealObject().Image = value; }
        }

        /// <summary>
        /// Provides information about the transparency attributes for the texture
        /// </summary>
        public IEditableTransparencyData TransparencyInfo
        {
            get { return _fnGetRealObject().TransparencyInfo; }
            set { _fnGetRealObject().TransparencyInfo = value; }
        }

        /// <summary>
        /// Provides information about the engraving attributes for the texture
        /// </summary>
        public IEditableCutoutsData Cutouts
        {
            get { return _fnGetRealObject().Cutouts; }
            set { _fnGetRealObject().Cutouts = value; }
        }

        /// <summary>
        /// Provides information about the bump attributes for the texture
        /// </summary>
        public IEditableBumpData Bump
        {
            get { return _fnGetRealObject().Bump; }
            set { _fnGetRealObject().Bump = value; }
        }

        public override bool Equals(object objCompared)
        {
            try
            {
                // Comparing works from Number alone and never triggers a load.
                if (objCompared == null || !(objCompared is ITEXTURE))
                    return false;
                ITEXTURE objCompare = (ITEXTURE)(objCompared);
                return objCompare.Number.Equals(Number, StringComparison.InvariantCultureIgnoreCase);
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

        public override int GetHashCode()
        {
            return Number == null ? 0 : StringComparer.InvariantCultureIgnoreCase.GetHashCode(Number);
        }

        public bool TryLoad()
        {
            // Returns false when the handler gives null. Because the first result is cached, a
            // failed load is never retried and later calls keep returning false.
            return _fnGetRealObject() != null;
        }

        private IEDITABLE_TEXTURE NotInitializedGet()
        {
            _objRealObject = _evGetTexture(_objAuthor, _sNumber);
            // As with products, the delegate is swapped after one attempt, and a null result is
            // kept. Calls are not synchronised.
            _fnGetRealObject = InitializedGet;
            return _objRealObject;
        }

        private IEDITABLE_TEXTURE InitializedGet()
        {
            return _objRealObject;
        }
    }
}
