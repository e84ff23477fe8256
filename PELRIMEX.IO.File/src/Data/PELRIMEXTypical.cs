/*
 * Holds the descriptive strings of a typical: identifier, name, group name, number, author and
 * library. All of them are settable, and Clone builds a new instance through the six-argument
 * constructor so every field carries over.
 */
namespace PELRIMEX.IO.File.Data
{
    public class PELRIMEXTypical
    {
        /// <summary>
        /// Returns null for null input; the copy holds the same six strings, and later edits to one
        /// object's properties do not affect the other.
        /// </summary>
        public static PELRIMEXTypical Clone(PELRIMEXTypical objTypical)
        {
            if(objTypical == null)
                return null;

            PELRIMEXTypical objTypicalClone = new PELRIMEXTypical(objTypical._sID,objTypical.Name,objTypical._sNameGroup,objTypical._sNumber,objTypical._sAuthor,objTypical._sLibrary);
            
            return objTypicalClone;
        }
        
        private string _sName = null;
        private string _sNameGroup = null;
        private string _sID = null;
        private string _sNumber = null;
        private string _sAuthor = null;
        private string _sLibrary = null;

        public PELRIMEXTypical(string sID, string sName, string sNameGroup, string sNumber, string sAuthor, string sLibrary)
        {
            _sID = sID;
            _sName = sName;
            _sNameGroup = sNameGroup;
            _sNumber = sNumber;
            _sAuthor = sAuthor;
            _sLibrary = sLibrary;
        }
        /// <summary>
        /// Leaves Number, Author and Library null until their setters are called, so a Clone of
        /// such an object passes those nulls through the six-argument constructor.
        /// </summary>
        public PELRIMEXTypical(string sID, string sName, string sNameGroup)
        {
            _sID = sID;
            _sName = sName;
            _sNameGroup = sNameGroup;
        }
        /// <summary>
        /// Settable after construction, so the identifier given to the constructor is not fixed.
        /// </summary>
        public string TypicalID
        {
            get { return _sID; }
            set
            {
                _sID = value;
            }
        }
        public string Name
        {
            get { return _sName; }
            set
            {
                _sName = value;
            }
        }
        public string NameGroup
        {
            get { return _sNameGroup; }
            set
            {
                _sNameGroup = value;
            }
        }
        public string Number
        {
            get { return _sNumber; }
            set
            {
                _sNumber = value;
            }
        }
        public string Author
        {
            get { return _sAuthor; }
            set
            {
                _sAuthor = value;
            }
        }
        public string Library
        {
            get { return _sLibrary; }
            set
            {
                _sLibrary = value;
            }
        }
    }
}
