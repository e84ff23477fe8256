/*
 * Abstract base holding a settable project reference, extended by a library variant with two
 * string identifiers.
 */
using PELRIMEX.IO.File.Data;

namespace PELRIMEX.Common.Interface.Models
{
    public abstract class ATypicalMainInfo
    {
        public PELRIMEXProject Project { get; set; }
    }

	/// <summary>
	/// Identifiers are kept as strings, not numeric types.
	/// </summary>
	public class LibraryTypicalMainInfo : ATypicalMainInfo
	{
	    public string AuthorNumber { get; set; }
	    public string LibraryNumber { get; set; }
	}
}
