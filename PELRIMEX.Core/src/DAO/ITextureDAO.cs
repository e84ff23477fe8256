using System.Collections.Generic;
using PELRIMEX.Core.Entities;
using PELRIMEX.Core.Requirements;

namespace PELRIMEX.Core.DAO
{
	/// <summary>
	/// Contract for textures. Textures belong to an author rather than to a library.
	/// </summary>
	public interface ITextureDAO: IIDSLocationAwareDAO
	{
		/// <summary>
		/// Returns the texture object for given texture number.
		/// </summary>
		/// <param name="objAuthor"></param>
		/// <param name="sTextureNumber"></param>
		IEDITABLE_TEXTURE GetTexture(IAUTHOR objAuthor, string sTextureNumber);

		/// <summary>
		/// Method lists all textures from DB.
		/// </summary>
		/// <param name="lstAllTextures"></param>
		/// <param name="objAuthor"></param>
		void LoadAllTextureList(ICollection<IEDITABLE_TEXTURE> lstAllTextures, IAUTHOR objAuthor);

		/// <summary>
		/// Updates the ImageFiles table for all textures of a particular Author.
		/// </summary>
		/// <param name="objAuthor"></param>
		void UpdateImageFilesInfo(IAUTHOR objAuthor);

		/// <summary>
		/// Data Structure for keeping information about Textures for particular Author.
		/// </summary>
		/// <param name="objAuthor"></param>
		/// <returns></returns>
		IAUTHOR_TEXTURES_INFO GetTexturesInfo(IAUTHOR objAuthor);

		/// <summary>
		/// Data Structure for updating information about Textures.
		/// </summary>
		/// <param name="objAuthor"></param>
		/// <returns></returns>
		IAUTHOR_TEXTURES_INFO UpdateTexturesInfo(IAUTHOR objAuthor);

		/// <summary>
		/// Data Structure for returning the total Number of textures for a particular Author.
		/// </summary>
		/// <param name="objAuthor"></param>
		/// <returns></returns>
		int GetTotalTextureCount(IAUTHOR objAuthor);
	}
}
