/*
 * Collects applied layers into two views: one entry per layer number across all positions, and
 * per-position lists keyed by option group number. Internal AddTexture calls fill it;
 * GetTexturesByPosition and GetAllTextures read it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELRIMEX.Core.Entities;

namespace PELRIMEX.Core.Services
{
	public class TextureApplyingResult
	{
		private Dictionary<string, TextureAppliedLayer> _mapTexturesByLayer = new Dictionary<string, TextureAppliedLayer>(StringComparer.InvariantCultureIgnoreCase);
		/// <summary>
		/// Holds the original items, not the clones, so an item added twice to a position appears
		/// twice.
		/// </summary>
		private Dictionary<string, IList<TextureAppliedLayer>> _mapPositionTextures = new Dictionary<string, IList<TextureAppliedLayer>>(StringComparer.InvariantCultureIgnoreCase);
		
		internal TextureApplyingResult()
		{
		}

		/// <summary>
		/// Example: adding layer "A" with texture T1, then with T2, leaves one entry for "A" whose
		/// texture is T2.
		/// </summary>
		internal void AddTexture(TextureAppliedLayer objTextureItem)
		{
			if (!this._mapTexturesByLayer.ContainsKey(objTextureItem.LayerNumber))
			{
				// A copy of the first item stored for a layer number is kept. Later items only
				// change the copy's texture, not the item in its position's list.
				this._mapTexturesByLayer[objTextureItem.LayerNumber] = objTextureItem.Clone();
			}
			else
			{
				TextureAppliedLayer objFoudTexture = this._mapTexturesByLayer[objTextureItem.LayerNumber];
				objFoudTexture.ChangeAppliedTexture(objTextureItem.AppliedTexture);
			}
		}

		internal void AddTexture(string sPositionNumber, TextureAppliedLayer objTextureItem)
		{
			this.AddTexture(objTextureItem);
			if (!this._mapPositionTextures.ContainsKey(sPositionNumber))
			{
				this._mapPositionTextures[sPositionNumber] = new List<TextureAppliedLayer>();
			}
			this._mapPositionTextures[sPositionNumber].Add(objTextureItem);
		}

		public ITEXTURE_APPLIED_LAYER[] GetTexturesByPosition(IFinishedPosition objPosition)
		{
			// Looks up by the position's group number, the key used when filling; an unknown
			// position gives an empty array.
			if (this._mapPositionTextures.ContainsKey(objPosition.Group.Number))
			{
				return this._mapPositionTextures[objPosition.Group.Number].Cast<ITEXTURE_APPLIED_LAYER>().ToArray();
			}
			return new ITEXTURE_APPLIED_LAYER[0];
		}

		public ITEXTURE_APPLIED_LAYER[] GetAllTextures()
		{
			return this._mapTexturesByLayer.Values.Cast<ITEXTURE_APPLIED_LAYER>().ToArray();
		}
	}
}
