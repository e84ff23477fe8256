/*
 * Models a render material identified by its number. It holds a material type, map type, classes,
 * image fade, glossiness and optional colour, image, transparency, bump and cutout data. The
 * optional parts are held through their editable interfaces and also exposed, as the same objects,
 * through the read-only ITEXTURE members. TransparencyData, BumpData and CutoutsData each hold an
 * optional ImageData, which carries file details, optional scale, rotation, offset and repeat
 * data, and a texture reference. Every double-valued setter clamps into 0.0 to 1.0.
 */
using System;
using System.Linq;
using PELRIMEX.Core.Entities;

namespace PELRIMEX.Controller.Core.Entities
{
    public class PELRIMEX_TEXTURE : IEDITABLE_TEXTURE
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
        /// Sets only the author. Number and Classes stay null, and ImageFade and Glossiness stay
        /// 0.0 rather than the defaults the other constructor applies. Material and map type hold
        /// their enum zero values, and every optional part is null.
        /// </summary>
        public PELRIMEX_TEXTURE(IAUTHOR objAuthor)
        {
            _objAuthor = objAuthor;
        }

        /// <summary>
        /// Starts as plastic with the default map, image fade 0.0 and glossiness 0.2.
        /// </summary>
        public PELRIMEX_TEXTURE(IAUTHOR objAuthor, string sNumber)
        {
            _objAuthor = objAuthor;
            _sNumber = sNumber;

            _objMaterialType = MaterialType.Plastic;
            _objMapType = TextureMapType.Default;
            _sClasses = null;
            _dImageFade = G_D_DEFAULT_IMAGE_FADE;
            _dGlossiness = G_D_DEFAULT_GLOSSINESS;
            _objColorInfo = null;
            _objImageInfo = null;
            _objTransparency = null;
            _objBump = null;
            _objCutouts = null;
        }

        // Initial Info (within page)

        public IAUTHOR Author
        {
            get { return _objAuthor; }
        }

        public string Number
        {
            get { return _sNumber; }
            set { _sNumber = value; }
        }

        // Main Info

        public TextureMapType MapType
        {
            get { return _objMapType; }
            set { _objMapType = value; }
        }

        public MaterialType Material
        {
            get { return _objMaterialType; }
            set { _objMaterialType = value; }
        }

        public string Classes
        {
            get { return _sClasses; }
            set { _sClasses = value; }
        }

        public double ImageFade
        {
            get { return _dImageFade; }
            // Clamps into 0.0 to 1.0, so 1.3 is stored as 1.0 and -0.2 as 0.0. NaN passes through
            // Math.Max and Math.Min unchanged and is stored as NaN.
            set { _dImageFade = Math.Min(Math.Max(value, 0.0), 1.0); }
        }

        public double Glossiness
        {
            get { return _dGlossiness; }
            // Same clamping as ImageFade, so 2.0 becomes 1.0.
            set { _dGlossiness = Math.Min(Math.Max(value, 0.0), 1.0); }
        }

        // Color Info

        public IEditableColorData Color
        {
            get { return _objColorInfo; }
            set { _objColorInfo = value; }
        }

        // Image Info

        public IEditableImageData Image
        {
            // Stores the object as given; it does not set the image's Texture reference to this
            // texture.
            get { return _objImageInfo; }
            set { _objImageInfo = value; }
        }

        // Transparency Info

        public IEditableTransparencyData TransparencyInfo
        {
            get { return _objTransparency; }
            set { _objTransparency = value; }
        }

        // Cutouts Info

        public IEditableCutoutsData Cutouts
        {
            get { return _objCutouts; }
            set { _objCutouts = value; }
        }

        // Bump Info

        public IEditableBumpData Bump
        {
            get { return _objBump; }
            set { _objBump = value; }
        }

        #region ITEXTURE Members

        /// <summary>
        /// These explicit members return the same objects as the editable properties, typed as
        /// read-only interfaces, so a change made through either view is shared.
        /// </summary>
        IBumpData ITEXTURE.Bump
        {
            get { return _objBump; }
        }

        IColorData ITEXTURE.Color
        {
            get { return _objColorInfo; }
        }

        ICutoutsData ITEXTURE.Cutouts
        {
            get { return _objCutouts; }
        }

        IImageData ITEXTURE.Image
        {
            get { return _objImageInfo; }
        }

        ITransparencyData ITEXTURE.TransparencyInfo
        {
            get { return _objTransparency; }
        }

        #endregion

        # region Data Validation / Comparison

        /// <summary>
        /// Textures are equal when their numbers match ignoring case, whatever their author or
        /// material. A null Number on either texture makes the result false, even when both numbers
        /// are null, because the other texture's null Number raises a NullReferenceException that
        /// is caught here.
        /// </summary>
        public override bool Equals(object objCompared)
        {
            try
            {
                if ((null == objCompared)
                    || !(objCompared is ITEXTURE))
                {
                    return false;
                }

                ITEXTURE objTexture = (ITEXTURE)objCompared;

                // Equality is determined by comparing the numbers.
                return objTexture.Number.Equals(this.Number, StringComparison.InvariantCultureIgnoreCase);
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
            // Uses the same case-insensitive comparer as Equals, so numbers differing only in case
            // hash alike; a null number hashes to 0.
            return (null == _sNumber) ? 0 : StringComparer.InvariantCultureIgnoreCase.GetHashCode(_sNumber);
        }

        # endregion
    }

    /// <summary>
    /// Transparency settings of a texture. Each numeric value starts at 0.0 and is clamped into 0.0
    /// to 1.0 on assignment, so assigning 1.5 to Refraction stores 1.0.
    /// </summary>
    public class TransparencyData : IEditableTransparencyData
    {
        private double _dAmount;
        private double _dImageFade;
        private double _dTranslucency;
        private double _dRefraction;
        private IEditableImageData _objImage;

        public TransparencyData()
        {
            _dAmount = 0.0;
            _dImageFade = 0.0;
            _dTranslucency = 0.0;
            _dRefraction = 0.0;
            _objImage = null;
        }

        public double Amount
        {
            get { return _dAmount; }
            set { _dAmount = Math.Min(Math.Max(value, 0.0), 1.0); }
        }

        public double ImageFade
        {
            get { return _dImageFade; }
            set { _dImageFade = Math.Min(Math.Max(value, 0.0), 1.0); }
        }

        public double Translucency
        {
            get { return _dTranslucency; }
            set { _dTranslucency = Math.Min(Math.Max(value, 0.0), 1.0); }
        }

        public double Refraction
        {
            get { return _dRefraction; }
            set { _dRefraction = Math.Min(Math.Max(value, 0.0), 1.0); }
        }

        public IEditableImageData Image
        {
            get { return _objImage; }
            set { _objImage = value; }
        }

        #region ITransparencyData Members

        IImageData ITransparencyData.Image
        {
            get { return _objImage; }
        }

        #endregion
    }

    /// <summary>
    /// Bump settings of a texture: a transparency clamped into 0.0 to 1.0, and an optional image.
    /// </summary>
    public class BumpData : IEditableBumpData
    {
        private double _dTransparency;
        private IEditableImageData _objImage;

        public BumpData()
        {
            _dTransparency = 0.0;
            _objImage = null;
        }

        public double Transparency
        {
            get { return _dTransparency; }
            set { _dTransparency = Math.Min(Math.Max(value, 0.0), 1.0); }
        }

        public IEditableImageData Image
        {
            get { return _objImage; }
            set { _objImage = value; }
        }

        #region IBumpData Members

        IImageData IBumpData.Image
        {
            get { return _objImage; }
        }

        #endregion
    }

    /// <summary>
    /// Cutout settings of a texture, holding only an optional image that is exposed both as
    /// editable and as read-only through the same field.
    /// </summary>
    public class CutoutsData : IEditableCutoutsData
    {
        private IEditableImageData _objImage;

        public CutoutsData()
        {
            _objImage = null;
        }

        public IEditableImageData Image
        {
            get { return _objImage; }
            set { _objImage = value; }
        }

        #region ICutoutsData Members

        IImageData ICutoutsData.Image
        {
            get { return _objImage; }
        }

        #endregion
    }

    /// <summary>
    /// Image file reference that textures and their transparency, bump and cutout parts can hold,
    /// with file details and optional placement data. Everything starts null, zero or
    /// DateTime.MinValue, and Texture stays null until assigned because no constructor sets it.
    /// </summary>
    public class ImageData : IEditableImageData
    {
        private IEDITABLE_TEXTURE _objTexture;
        private string _sFileName;
        private DateTime _dtFileDateUTC;
        private long _lFileSize;
        private IEditableScaleData _objScale;
        private IEditableRotationData _objRotation;
        private IEditableOffsetData _objOffset;
        private IEditableRepeatData _objRepeat;

        public ImageData()
        {
            _sFileName = null;
            // Assigned directly rather than through FileDateUTC, so this initial value is not
            // converted.
            _dtFileDateUTC = DateTime.MinValue;
            _lFileSize = 0;
            _objScale = null;
            _objRotation = null;
            _objOffset = null;
            _objRepeat = null;
        }

        public IEDITABLE_TEXTURE Texture
        {
            get { return _objTexture; }
            set { _objTexture = value; }
        }

        public string FileName
        {
            get { return _sFileName; }
            set { _sFileName = value; }
        }

        public long FileSize
        {
            get { return _lFileSize; }
            set { _lFileSize = value; }
        }

        public DateTime FileDateUTC
        {
            get { return _dtFileDateUTC; }
            // ToUniversalTime converts a value of Local or Unspecified kind from local time and
            // keeps a Utc value as is. A UTC time passed in with Unspecified kind is therefore
            // shifted by the local offset.
            set { _dtFileDateUTC = value.ToUniversalTime(); }
        }

        public IEditableScaleData Scale
        {
            get { return _objScale; }
            set { _objScale = value; }
        }

        public IEditableRotationData Rotation
        {
            get { return _objRotation; }
            set { _objRotation = value; }
        }

        public IEditableOffsetData Offset
        {
            get { return _objOffset; }
            set { _objOffset = value; }
        }

        public IEditableRepeatData Repeat
        {
            get { return _objRepeat; }
            set { _objRepeat = value; }
        }

        #region IImageData Members

        ITEXTURE IImageData.Texture
        {
            // The explicit members return the same objects as the editable properties, typed as
            // read-only interfaces.
            get { return _objTexture; }
        }

        IOffsetData IImageData.Offset
        {
            get { return _objOffset; }
        }

        IRepeatData IImageData.Repeat
        {
            get { return _objRepeat; }
        }

        IRotationData IImageData.Rotation
        {
            get { return _objRotation; }
        }

        IScaleData IImageData.Scale
        {
            get { return _objScale; }
        }

        #endregion
    }
}
