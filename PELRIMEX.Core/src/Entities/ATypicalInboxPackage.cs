/*
 * Abstract base holding four strings that describe a package: number, path, computer and author.
 * The constructor sets each once, and get-only properties expose them, so the values never change
 * after construction.
 */
namespace PELRIMEX.Core.Entities
{
    public abstract class ATypicalInboxPackage
    {
        private string _sPath;
        private string _sNumber;
        private string _sComputer;
        private string _sAuthor;

        /// <summary>
        /// Arguments come number first, then path, which differs from the field order above; since
        /// all four are strings, swapping two at a call site still compiles.
        /// </summary>
        public ATypicalInboxPackage(string sNumber, string sPath, string sComputer, string sAuthor)
        {
            _sPath = sPath;
            _sNumber = sNumber;
            _sComputer = sComputer;
            _sAuthor = sAuthor;
        }

        public string Number
        {
            get
            {
                return _sNumber;
            }
        }

        public string Path
        {
            get
            {
                return _sPath;
            }
        }

        public string Computer
        {
            get
            {
                return _sComputer;
            }
        }

        public string Author
        {
            get
            {
                return _sAuthor;
            }
        }
    }
}
