/*
 * Walks an option group, its selected option and, recursively, the selected sub-option's
 * sub-group, filling a map from layer number to applied texture. Layers carrying a texture are
 * mapped directly; layers without one wait in a stack passed down the recursion until an option's
 * main texture is applied to them. Deeper levels override earlier ones, since an existing entry
 * only has its texture replaced.
 */
using System.Collections.Generic;
using PELRIMEX.Core.Entities;
using PELRIMEX.Core.DAO;

namespace PELRIMEX.Core.Services
{
	internal static class TextureApplier
	{
		public static void ReadGroup(IOPTION_GROUP objGroup, ISelectedOption objSelectedOption, Dictionary<string, TextureAppliedLayer> mapTextures, List<ITEXTURE_LAYER> lstLayersStack)
		{
			IOPTION_GROUP objSubGroup = null;
			ISelectedOption objSelectedSubOption = null;
			IList<ITEXTURE_LAYER> lstLayers = objGroup.TextureLayers;
			IList<ITEXTURE_LAYER> lstOptionLayers = new List<ITEXTURE_LAYER>();
			ITEXTURE objMainTexture = null;
			// With no selected option there are no option layers or main texture, and recursion
			// stops after this group.
			if (objSelectedOption != null && objSelectedOption.Option != null)
			{
				lstOptionLayers = objSelectedOption.Option.TextureLayers;
				objMainTexture = objSelectedOption.Option.MainTexture;
				objSubGroup = objSelectedOption.GetSubGroup();
				objSelectedSubOption = objSelectedOption.SelectedSubOption;
			}
			if (lstLayers.Count > 0)
			{
				//reset stack
				lstLayersStack.Clear();
				//if group has pairs clean stack, else add to stack
				if (HasPairs(lstLayers) == true)
				{
					// If any layer has a texture, every layer in the list is mapped with its own
					// texture, null ones included, and the stack stays cleared, dropping layers
					// pending from a parent group.
					AddPairs(lstLayers, mapTextures);
				}
				else
				{
					lstLayersStack.AddRange(lstLayers);
				}
			}
			if (lstOptionLayers.Count > 0)
			{
				//reset stack
				lstLayersStack.Clear();
				//if option has pairs clean stack, else add to stack
				if (HasPairs(lstOptionLayers) == true)
				{
					AddPairs(lstOptionLayers, mapTextures);
				}
				else
				{
					lstLayersStack.AddRange(lstOptionLayers);
				}
			}
			// Example: group layers L1 and L2 have no texture, so the stack becomes [L1, L2]; the
			// option has no layers and main texture T, so both map to T and the stack empties. Had
			// the option layers, the stack would have been replaced and T unused.
			if (lstOptionLayers.Count == 0 && lstLayersStack.Count > 0 && objMainTexture != null)
			{
				//Add Pairs of Main Option Texture/Layer
				AddPairs(lstLayersStack, objMainTexture, mapTextures);
				//Reset Layer Stacl
				lstLayersStack.Clear();
			}
			if (objSubGroup != null)
			{
				ReadGroup(objSubGroup, objSelectedSubOption, mapTextures, lstLayersStack);
			}
		}

		private static void AddPairs(IList<ITEXTURE_LAYER> lstLayers, Dictionary<string, TextureAppliedLayer> mapTextures)
		{
			for (int i = 0; i < lstLayers.Count; i++)
			{
				AddPair(lstLayers[i], mapTextures);
			}
		}

		private static void AddPairs(IList<ITEXTURE_LAYER> lstLayers, ITEXTURE objTexture, Dictionary<string, TextureAppliedLayer> mapTextures)
		{
			for (int i = 0; i < lstLayers.Count; i++)
			{
				AddPair(lstLayers[i], objTexture, mapTextures);
			}
		}

		private static void AddPair(ITEXTURE_LAYER objLayer, Dictionary<string, TextureAppliedLayer> mapTextures)
		{
			// An existing entry keeps its rotation and author and only has its texture replaced.
			if (mapTextures.ContainsKey(objLayer.LayerNumber))
			{
				mapTextures[objLayer.LayerNumber].ChangeAppliedTexture(objLayer.Texture);
			}
			else
			{
				mapTextures.Add(objLayer.LayerNumber, new TextureAppliedLayer(objLayer));
			}
		}

		private static void AddPair(ITEXTURE_LAYER objLayer, ITEXTURE objTexture, Dictionary<string, TextureAppliedLayer> mapTextures)
		{
			if (mapTextures.ContainsKey(objLayer.LayerNumber))
			{
				mapTextures[objLayer.LayerNumber].ChangeAppliedTexture(objTexture);
			}
			else
			{
				mapTextures.Add(objLayer.LayerNumber, new TextureAppliedLayer(objLayer, objTexture));
			}
		}

		/// <summary>
		/// Check if Layers List has at least one pair
		/// </summary>
		private static bool HasPairs(IList<ITEXTURE_LAYER> lstLayers)
		{
			foreach (ITEXTURE_LAYER item in lstLayers)
			{
				if (item.Texture != null)
				{
					return true;
				}
			}
			return false;
		}
	}
}
