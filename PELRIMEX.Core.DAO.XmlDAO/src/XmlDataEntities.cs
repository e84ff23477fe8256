/*
 * Mutable entity classes for the XML data layer, each implementing an editable entity interface,
 * and several also implementing the read-only counterpart through explicit members that return the
 * same backing fields. Setters clamp fractional settings such as transparency and bump strength to
 * 0..1, and colour channels to 0..255. ImageData groups a texture, file details and nested scale,
 * rotation, offset and repeat objects, which start null and must be assigned by the caller.
 * RotationData, by contrast, creates its own angle objects. XmlTextureLayer treats two layers as
 * equal when their layer numbers match ignoring case, and its hash follows the same rule.
 */
using System;

using PELRIMEX.Core.Entities;

namespace PELRIMEX.Core.DAO.XmlDAO
{
  #region Transparency Data

  /// <summary>
  /// Implementation of the Transparency Data class.
  /// </summary>
  /// <seealso cref="PELRIMEX.Core.Entities.IEditableTransparencyData">The interface that this class implements.</seealso>
  internal class TransparencyData : IEditableTransparencyData
  {
    #region Member Data

    /// <summary>
    /// Each of the four fractions is kept in 0..1 by its setter and starts at 0 from the
    /// constructor.
    /// </summary>
    private Double _dAmount;
    private Double _dImageFade;
    private Double _dTranslucency;
    private Double _dRefraction;
    private IEditableImageData _objImage;

    #endregion

    #region Construction

    /// <summary>
    /// Construct a new transparency data object.
    /// </summary>
    public TransparencyData()
    {
      _dAmount = 0.0;
      _dImageFade = 0.0;
      _dTranslucency = 0.0;
      _dRefraction = 0.0;
      _objImage = null;
    }

    #endregion

    #region IEditableTransparencyData Members

    public Double Amount
    {
      get { return _dAmount; }
      set
      {
        // Clamps the value into 0..1: 1.5 becomes Math.Max(1.5, 0) = 1.5, then Math.Min(1.5, 1.0)
        // = 1.0, and -0.2 becomes 0. NaN passes through unchanged, because Math.Max and Math.Min
        // return NaN when either argument is NaN.
        _dAmount = ( Math.Min( Math.Max( value, 0 ), 1.0 ) );
      }
    }
    public Double ImageFade
    {
      get { return _dImageFade; }
      set
      {
        _dImageFade = ( Math.Min( Math.Max( value, 0 ), 1.0 ) );
      }
    }
    public Double Translucency
    {
      get { return _dTranslucency; }
      set
      {
        _dTranslucency = ( Math.Min( Math.Max( value, 0 ), 1.0 ) );
      }
    }
    public Double Refraction
    {
      get { return _dRefraction; }
      set
      {
        _dRefraction = ( Math.Min( Math.Max( value, 0 ), 1.0 ) );
      }
    }
    public IEditableImageData Image
    {
      get { return _objImage; }
      set { _objImage = value; }
    }
    /// <summary>
    /// The read-only view returns the same image object as the editable property, so edits made
    /// through one are visible through the other.
    /// </summary>
    IImageData ITransparencyData.Image
    {
      get { return _objImage; }
    }

    #endregion
  }

  #endregion

  #region Bump Data

  /// <summary>
  /// Implementation of the Bump Data class.
  /// </summary>
  /// <seealso cref="PELRIMEX.Core.Entities.IEditableBumpData">The interface that this class implements.</seealso>
  internal class BumpData : IEditableBumpData
  {
    #region Member Data

    private Double _dTransparency;
    private IEditableImageData _objImage;

    #endregion

    #region Construction

    /// <summary>
    /// Construct a new bump data object.
    /// </summary>
    public BumpData()
    {
      _dTransparency = 0.0;
      _objImage = null;
    }

    #endregion

    #region IEditableBumpData Members

    public Double Transparency
    {
      get { return _dTransparency; }
      set
      {
        // Same 0..1 clamp as the transparency fractions: 2.0 is stored as 1.0 and -1.0 as 0.
        _dTransparency = ( Math.Min( Math.Max( value, 0 ), 1.0 ) );
      }
    }
    public IEditableImageData Image
    {
      get { return _objImage; }
      set { _objImage = value; }
    }
    IImageData IBumpData.Image
    {
      get { return _objImage; }
    }

    #endregion
  }

  #endregion

  #region Cutouts Data

  /// <summary>
  /// Implementation of the Cutouts Data class.
  /// </summary>
  /// <seealso cref="PELRIMEX.Core.Entities.IEditableCutoutsData">The interface that this class implements.</seealso>
  internal class CutoutsData : IEditableCutoutsData
  {
    #region Member Data

    private IEditableImageData _objImage;

    #endregion

    #region Construction

    /// <summary>
    /// Construct a new cutouts data object.
    /// </summary>
    public CutoutsData()
    {
      // A cutouts object holds only an image reference, and it stays null until a caller assigns
      // one.
      _objImage = null;
    }

    #endregion

    #region IEditableCutoutsData Members

    public IEditableImageData Image
    {
      get { return _objImage; }
      set { _objImage = value; }
    }
    IImageData ICutoutsData.Image
    {
      get { return _objImage; }
    }

    #endregion
  }

  #endregion

  #region Image Data

  /// <summary>
  /// Implementation of the Image Data class.
  /// </summary>
  /// <seealso cref="PELRIMEX.Core.Entities.IEditableImageData">The interface that this class implements.</seealso>
  internal class ImageData : IEditableImageData
  {
    #region Member Data

    /// <summary>
    /// The texture is not set by the constructor, so it starts at the field default of null.
    /// </summary>
    private IEDITABLE_TEXTURE _objTexture;
    private String _sFileName;
    private DateTime _dtFileDateUTC;
    private Int64 _lFileSize;
    private IEditableScaleData _objScale;
    private IEditableRotationData _objRotation;
    private IEditableOffsetData _objOffset;
    private IEditableRepeatData _objRepeat;

    #endregion

    #region Construction

    /// <summary>
    /// Construct a new image data object.
    /// </summary>
    public ImageData()
    {
      _sFileName = null;
      // DateTime.MinValue together with a size of 0 marks file details that have not been filled
      // in yet. The constructor writes this field directly and so bypasses the UTC conversion done
      // in the setter.
      _dtFileDateUTC = DateTime.MinValue;
      _lFileSize = 0;
      _objScale = null;
      _objRotation = null;
      _objOffset = null;
      _objRepeat = null;
    }

    #endregion

    #region IEditableImageData Members

    public IEDITABLE_TEXTURE Texture
    {
      get { return _objTexture; }
      set { _objTexture = value; }
    }
    public String FileName
    {
      get { return _sFileName; }
      set
      {
        _sFileName = value;
      }
    }
    public Int64 FileSize
    {
      get { return _lFileSize; }
      set
      {
        _lFileSize = value;
      }
    }
    public DateTime FileDateUTC
    {
      get { return _dtFileDateUTC; }
      set
      {
        // The stored date is always converted to UTC. A Local value is shifted by the machine's
        // offset, an Unspecified value is treated as local time, and a Utc value is kept as is.
        _dtFileDateUTC = value.ToUniversalTime();
      }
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
    /// <summary>
    /// These explicit read-only members return the same objects as the editable properties, widened
    /// to the read-only interfaces.
    /// </summary>
    ITEXTURE IImageData.Texture
    {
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

  #endregion

  #region Color Data

  /// <summary>
  /// Implementation of the Color Data class.
  /// </summary>
  /// <seealso cref="PELRIMEX.Core.Entities.IEditableColorData">The interface that this class implements.</seealso>
  internal class ColorData : IEditableColorData
  {
    #region Member Data

    private Int32 _iRed;
    private Int32 _iGreen;
    private Int32 _iBlue;

    #endregion

    #region Construction

    /// <summary>
    /// Creates a new color data instance.
    /// </summary>
    public ColorData()
    {
      _iRed = 0;
      _iGreen = 0;
      _iBlue = 0;
    }

    /// <summary>
    /// Creates a new color data instance.
    /// </summary>
    public ColorData( Int32 iRed, Int32 iGreen, Int32 iBlue )
    {
      // Arguments are stored directly. The 0..255 limit is applied only by the property setters
      // below.
      _iRed = iRed;
      _iGreen = iGreen;
      _iBlue = iBlue;
    }

    #endregion

    #region IEditableColorData Members

    /// <summary>
    /// The value of the red component of the color. In the range [ 0..255 ]
    /// </summary>
    public int Red
    {
      get { return _iRed; }
      set
      {
        // Clamps to 0..255: 300 is stored as 255 and -5 as 0.
        _iRed = (Math.Min(Math.Max(value, 0), 255));
      }
    }
    /// <summary>
    /// The value of the green component of the color. In the range [ 0..255 ]
    /// </summary>
    public int Green
    {
      get { return _iGreen; }
      set
      {
        _iGreen = (Math.Min(Math.Max(value, 0), 255));
      }
    }
    /// <summary>
    /// The value of the blue component of the color. In the range [ 0..255 ]
    /// </summary>
    public int Blue
    {
      get { return _iBlue; }
      set
      {
        _iBlue = (Math.Min(Math.Max(value, 0), 255));
      }
    }

    #endregion
  }

  #endregion

  #region AngleValue Data

  /// <seealso cref="PELRIMEX.Core.Entities.IEditableAngleValue">The interface that this class implements.</seealso>
  internal class AngleValue : IEditableAngleValue
  {
    #region Member Data

    private Double _dValue;
    private AngleUnitType _enUnitType;

    #endregion

    #region Construction
    /// <summary>
    /// Leaves the value at 0 and the unit at the default value of AngleUnitType.
    /// </summary>
    public AngleValue()
    {
    }
    public AngleValue( Double dValue )
    {
      // With only a value given, the unit is taken to be radians.
      _enUnitType = AngleUnitType.Radians;
      _dValue = dValue;
    }
    public AngleValue( Double dValue, AngleUnitType enUnitType )
    {
      _enUnitType = enUnitType;
      _dValue = dValue;
    }
    #endregion
    #region IEditableAngleValue Members
    public Double Value
    {
      get { return _dValue; }
      set { _dValue = value; }
    }
    public AngleUnitType Unit
    {
      get { return _enUnitType; }
      set { _enUnitType = value; }
    }

    #endregion
  }

  #endregion

  #region ScaleData Data

  /// <summary>
  /// Implementation of the Scale Data class.
  /// </summary>
  /// <seealso cref="PELRIMEX.Core.Entities.IEditableScaleData">The interface that this class implements.</seealso>
  internal class ScaleData : IEditableScaleData
  {
    #region Default Values

    /// <summary>
    /// Each axis starts at 1.0. The setters accept any value without limits, including zero and
    /// negative values.
    /// </summary>
    public const Double CONST_I_DEFAULT_UNIT_VALUE = 1.0;

    #endregion
    #region Member Data

    private Double _dU;
    private Double _dV;
    private Double _dW;

    #endregion

    #region Construction

    /// <summary>
    /// Construct a new scale data object.
    /// </summary>
    public ScaleData()
    {
      _dU = CONST_I_DEFAULT_UNIT_VALUE;
      _dV = CONST_I_DEFAULT_UNIT_VALUE;
      _dW = CONST_I_DEFAULT_UNIT_VALUE;
    }

    #endregion

    #region IEditableScaleData Members

    public Double U
    {
      get { return _dU; }
      set { _dU = value; }
    }
    public Double V
    {
      get { return _dV; }
      set { _dV = value; }
    }
    public Double W
    {
      get { return _dW; }
      set { _dW = value; }
    }
    /// <summary>
    /// The read-only interface getters return the same fields as the editable properties.
    /// </summary>
    Double IScaleData.U
    {
      get
      {
        return _dU;
      }
    }
    Double IScaleData.V
    {
      get
      {
        return _dV;
      }
    }
    Double IScaleData.W
    {
      get
      {
        return _dW;
      }
    }

    #endregion
  }

  #endregion

  #region RotationData Data

  /// <summary>
  /// Implementation of the Rotation Data class.
  /// </summary>
  /// <seealso cref="PELRIMEX.Core.Entities.IEditableRotationData">The interface that this class implements.</seealso>
  internal class RotationData : IEditableRotationData
  {
    #region Default Values

    public const Double CONST_I_DEFAULT_VALUE = 0.0;

    #endregion
    #region Member Data

    private IEditableAngleValue _objUAngle;
    private IEditableAngleValue _objVAngle;
    private IEditableAngleValue _objWAngle;

    #endregion

    #region Construction

    /// <summary>
    /// Construct a new rotation data object.
    /// </summary>
    public RotationData()
    {
      // Each axis gets its own AngleValue of 0 in radians, so changing one axis never touches
      // another.
      _objUAngle = new AngleValue( CONST_I_DEFAULT_VALUE );
      _objVAngle = new AngleValue( CONST_I_DEFAULT_VALUE );
      _objWAngle = new AngleValue( CONST_I_DEFAULT_VALUE );
    }
    public RotationData( AngleValue objUAngle, AngleValue objVAngle, AngleValue objWAngle )
    {
      // Copies the value and unit into new objects, so later changes to the passed angles do not
      // reach this rotation. A null argument throws NullReferenceException here.
      _objUAngle = new AngleValue( objUAngle.Value, objUAngle.Unit );
      _objVAngle = new AngleValue( objVAngle.Value, objVAngle.Unit );
      _objWAngle = new AngleValue( objWAngle.Value, objWAngle.Unit );
    }

    #endregion
    #region IEditableRotationData Members

    public IEditableAngleValue UAngle
    {
      get { return _objUAngle; }
      // Unlike the constructor, the setters store the given reference without copying it, and they
      // accept null.
      set { _objUAngle = value; }
    }
    public IEditableAngleValue VAngle
    {
      get { return _objVAngle; }
      set { _objVAngle = value; }
    }
    public IEditableAngleValue WAngle
    {
      get { return _objWAngle; }
      set { _objWAngle = value; }
    }


    IAngleValue IRotationData.UAngle
    {
      get
      {
        return _objUAngle;
      }
    }
    IAngleValue IRotationData.VAngle
    {
      get
      {
        return _objVAngle;
      }
    }
    IAngleValue IRotationData.WAngle
    {
      get
      {
        return _objWAngle;
      }
    }

    #endregion
  }

  #endregion

  #region OffsetData Data

  /// <summary>
  /// Implementation of the Offset Data class.
  /// </summary>
  /// <seealso cref="PELRIMEX.Core.Entities.IEditableOffsetData">The interface that this class implements.</seealso>
  internal class OffsetData : IEditableOffsetData
  {
    #region Default Values

    public const Double CONST_I_DEFAULT_VALUE = 0.0;

    #endregion
    #region Member Data

    private Double _dU;
    private Double _dV;
    private Double _dW;

    #endregion

    #region Construction

    /// <summary>
    /// Construct a new offset data object.
    /// </summary>
    public OffsetData()
    {
      // Offsets start at 0 on every axis, and the setters accept any value.
      _dU = CONST_I_DEFAULT_VALUE;
      _dV = CONST_I_DEFAULT_VALUE;
      _dW = CONST_I_DEFAULT_VALUE;
    }

    #endregion

    #region IEditableOffsetData Members

    public Double U
    {
      get { return _dU; }
      set { _dU = value; }
    }
    public Double V
    {
      get { return _dV; }
      set { _dV = value; }
    }
    public Double W
    {
      get { return _dW; }
      set { _dW = value; }
    }
    Double IOffsetData.U
    {
      get
      {
        return _dU;
      }
    }
    Double IOffsetData.V
    {
      get
      {
        return _dV;
      }
    }
    Double IOffsetData.W
    {
      get
      {
        return _dW;
      }
    }

    #endregion
  }

  #endregion

  #region RepeatData Data

  /// <summary>
  /// Implementation of the Repeat Data class.
  /// </summary>
  /// <seealso cref="PELRIMEX.Core.Entities.IEditableRepeatData">The interface that this class implements.</seealso>
  internal class RepeatData : IEditableRepeatData
  {
    #region Member Data

    private RepeatType _enVertical;
    private RepeatType _enHorizontal;

    #endregion

    #region Construction

    /// <summary>
    /// Construct a new repeat data object.
    /// </summary>
    public RepeatData()
    {
      // Both directions start as RepeatType.None unless the second constructor is used.
      _enVertical = RepeatType.None;
      _enHorizontal = RepeatType.None;
    }
    public RepeatData(RepeatType enVertical, RepeatType enHorizontal)
    {
      _enVertical = enVertical;
      _enHorizontal = enHorizontal;
    }

    #endregion

    #region IEditableRepeatData Members

    public RepeatType Vertical
    {
      get { return _enVertical; }
      set { _enVertical = value; }
    }
    public RepeatType Horizontal
    {
      get { return _enHorizontal; }
      set { _enHorizontal = value; }
    }

    #endregion
  }

  #endregion

  #region XmlTextureLayer Data

  /// <seealso cref="PELRIMEX.Core.Entities.IEDITABLE_TEXTURE_LAYER">The interface that this class implements.</seealso>
  internal class XmlTextureLayer : IEDITABLE_TEXTURE_LAYER
  {
    #region Member Data

    /// <summary>
    /// The author is set only by a constructor and is exposed through the read-only Author
    /// property.
    /// </summary>
    private IAUTHOR _objAuthor;
    private String _sLayerNumber;
    /// <summary>
    /// No constructor sets the rotation, so it starts at 0.
    /// </summary>
    private Double _dRotation;
    private IEDITABLE_TEXTURE _objTexture;

    #endregion

    #region Construction
    public XmlTextureLayer(IAUTHOR objAuthor)
    {
      _objAuthor = objAuthor;
      _sLayerNumber = null;
      _objTexture = null;
    }

    public XmlTextureLayer(IAUTHOR objAuthor, String sNumber)
    {
      _objAuthor = objAuthor;
      _sLayerNumber = sNumber;
      _objTexture = null;

    }

    public XmlTextureLayer(IAUTHOR objAuthor, String sLayerNumber, IEDITABLE_TEXTURE objTexture, TextureMapType objMapType)
    {
      _objAuthor = objAuthor;
      _sLayerNumber = sLayerNumber;
      _objTexture = objTexture;
    }
    #endregion

    #region IEDITABLE_TEXTURE_LAYER Members

    public String LayerNumber
    {
      get { return _sLayerNumber; }
      set { _sLayerNumber = value; }
    }

    public Double Rotation
    {
      get { return _dRotation; }
      set { _dRotation = value; }
    }

    public IEDITABLE_TEXTURE Texture
    {
      get { return _objTexture; }
      set { _objTexture = value; }
    }
    // Required by ITEXTURE_LAYER

    public IAUTHOR Author
    {
      get { return _objAuthor; }
    }

    /// <summary>
    /// The explicit read-only members return the same fields as the editable properties.
    /// </summary>
    String ITEXTURE_LAYER.LayerNumber
    {
      get { return _sLayerNumber; }
    }

    Double ITEXTURE_LAYER.Rotation
    {
      get { return _dRotation; }
    }

    ITEXTURE ITEXTURE_LAYER.Texture
    {
      get { return _objTexture; }
    }
    #endregion
    #region Overriden Object Methods

    /// <inheritdoc/>
    /// <seealso cref="PELRIMEX.Core.Entities.IIDSEntity">Defines a uniform well-defined equality check between PELRIMEX entities.</seealso>
    public override bool Equals(object objCompared)
    {
      try
      {
        // Null or any object that is not an ITEXTURE_LAYER gives false. Any ITEXTURE_LAYER
        // implementation, not only this class, can compare equal.
        if ((objCompared == null) || (objCompared is ITEXTURE_LAYER == false))
        {
          return (false);
        }
        ITEXTURE_LAYER objTextureLayer = (ITEXTURE_LAYER)objCompared;
        // Compares layer numbers with the invariant culture, ignoring case, so "L1a" equals "l1A".
        // If this layer's number is null, the NullReferenceException is caught below and the
        // result is false, even when the other number is also null. A null number on the other
        // side also gives false.
        return (this._sLayerNumber.Equals(objTextureLayer.LayerNumber, StringComparison.InvariantCultureIgnoreCase));
      }
      catch (NullReferenceException)
      {
        return (false);
      }
      catch (InvalidCastException)
      {
        return (false);
      }
    }

    /// <inheritdoc />
    public override int GetHashCode()
    {
      // The hash comes from the layer number under the same comparison that equality uses.
      if (_sLayerNumber == null)
      {
        // A null layer number hashes to 0.
        return (0);
      }
      // Numbers that differ only in case, such as "L1a" and "l1A", get the same hash. This keeps
      // Equals and GetHashCode consistent for dictionary and set lookups.
      return (StringComparer.InvariantCultureIgnoreCase.GetHashCode(_sLayerNumber));
    }
    #endregion
  }

  #endregion

}
