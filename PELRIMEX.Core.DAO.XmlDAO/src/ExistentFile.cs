/*
 * Holds two strings, NewFile and CurrentFile, together as a plain value pair.
 */
namespace PELRIMEX.Core.DAO.XmlDAO
{
	/// <summary>
	/// Being a struct, a default instance has both fields null.
	/// </summary>
	public struct ExistentFile
	{
		public string NewFile;
		public string CurrentFile;
	}
}
