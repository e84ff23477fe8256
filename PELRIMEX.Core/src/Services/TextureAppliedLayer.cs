/*
 * Holds one layer's applied texture: number, rotation and author copied from a texture layer, plus
 * a texture that can be replaced later. TextureApplier and TextureApplyingResult create, clone and
 * update these.
 */
using PELRIMEX.Core.Entities;

namespace PELRIMEX.Core.Services
{
	internal class TextureAppliedLayer : ITEXTURE_APPLIED_LAYER, IIDSEntity
	{
		private IAUTHOR _objAuthor = null;
		/// <summary>
		/// Neither constructor sets it, so it keeps the enum's default until ChangeMapType is
		/// called.
		/// </summary>
		private TextureMapType _objMapType;
		private string _sLayerNumber = string.Empty;
		private ITEXTURE _objTexture = null;
		private double _dLayerRotation;

		
		internal TextureAppliedLayer(ITEXTURE_LAYER objLayer)
		{
			this._objAuthor = objLayer.Author;
			this._sLayerNumber = objLayer.LayerNumber;
			this._dLayerRotation = objLayer.Rotation;
			this._objTexture = objLayer.Texture;
		}

		/// <summary>
		/// Keeps the layer's number, rotation and author but applies the given texture instead of
		/// the layer's own.
		/// </summary>
		internal TextureAppliedLayer(ITEXTURE_LAYER objLayer, ITEXTURE objTopStackTextureNumber)
		{
			this._objAuthor = objLayer.Author;
			this._sLayerNumber = objLayer.LayerNumber;
			this._dLayerRotation = objLayer.Rotation;
			this._objTexture = objTopStackTextureNumber;
		}
		
		internal void ChangeAppliedTexture(ITEXTURE objTopStackTextureNumber)
		{
			this._objTexture = objTopStackTextureNumber;
		}

		internal void ChangeMapType(TextureMapType objMapType)
		{
			this._objMapType = objMapType;
		}

		/// <summary>
		/// Shallow copy: replacing the copy's texture leaves this object unchanged, while author
		/// and texture objects are shared.
		/// </summary>
		internal TextureAppliedLayer Clone()
		{
			return (TextureAppliedLayer)this.MemberwiseClone();
		}

		public string LayerNumber
		{
			get { return _sLayerNumber; }
		}

		public double LayerRotation
		{
			get { return _dLayerRotation; }
		}

		public TextureMapType MapType
		{
			get { return _objMapType; }
		}

		public IAUTHOR Author
		{
			get { return _objAuthor; }
		}

		public ITEXTURE AppliedTexture
		{
			get { return _objTexture; }
		}
	}
}
