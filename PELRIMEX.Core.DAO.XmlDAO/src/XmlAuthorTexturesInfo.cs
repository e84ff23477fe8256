using System;
using PELRIMEX.Core.Entities;

namespace PELRIMEX.Core.DAO.XmlDAO
{
	/// <summary>
	/// This is a simple object representing the info of a specific author's
	/// Textures collection.
	/// </summary>
	internal class XmlAuthorTexturesInfo : IAUTHOR_TEXTURES_INFO
	{
		#region ITranseints Properties

		/// <summary>
		/// The Author owning this metadata
		/// </summary>
		public IAUTHOR Author
		{
			get;
			// The setters are internal, so only this assembly can fill in the info, which is read
			// only for other callers.
			internal set;
		}

		/// <summary>
		/// Textures metadata date
		/// </summary>
		public DateTime MetadataDateUTC
		{
			get;
			internal set;
		}

		/// <summary>
		/// Textures count
		/// </summary>
		public int TexturesCount
		{
			get;
			internal set;
		}

		#endregion
	}
}
