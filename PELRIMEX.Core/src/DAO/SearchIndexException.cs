using System;

namespace PELRIMEX.Core.DAO
{
    //! Exception to raise when something went wrong building a search index.
    public class SearchIndexException : Exception
    {
        //! Constructor.
        public SearchIndexException(string sMessage) : base(sMessage) { }
    }
}
