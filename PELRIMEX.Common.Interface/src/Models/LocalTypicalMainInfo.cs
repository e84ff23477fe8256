/*
 * Declares LocalTypicalMainInfo, which adds nothing beyond ATypicalMainInfo and its parameterless
 * constructor.
 */
namespace PELRIMEX.Common.Interface.Models
{
    public class LocalTypicalMainInfo : ATypicalMainInfo
    {
        public LocalTypicalMainInfo()
        {
        }
    }
}
