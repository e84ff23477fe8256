/*
 * Search result for a library typical: it holds the typical and a relevancy score that can be
 * changed after construction.
 */
using PELRIMEX.Core.Requirements;

namespace PELRIMEX.Core.Entities.Search
{
    public class TypicalSearchResult : ITypicalSearchResult, R_RALMETEC2013_0006, R_RALMETEC2013_0009, R_RALMETEC2013_0010, R_RALMETEC2013_0011, R_RALMETEC2013_0012, R_RALMETEC2013_0013, R_RALMETEC2013_0014, R_RALMETEC2013_0015, R_RALMETEC2013_0016, R_RALMETEC2013_0007
    {
        private ILIBRARY_TYPICAL _objTypical;
        private int _iRelevancy;

        public TypicalSearchResult(ILIBRARY_TYPICAL objTypical, int iRelevancy)
        {
            _objTypical = objTypical;
            _iRelevancy = iRelevancy;
        }

        #region ISearchResult Members

        /// <summary>
        /// Item and Typical return the same object, seen through the general ISearchResult view and
        /// the typical-specific view.
        /// </summary>
        public ILIBRARY_ITEM Item
        {
            get { return _objTypical; }
        }

        public int Relevancy
        {
            get { return _iRelevancy; }
            // The public setter lets scoring code replace the relevancy at any time.
            set
            {
                _iRelevancy = value;
            }
        }

        #endregion

        #region ITypicalSearchResult Members

        public ILIBRARY_TYPICAL Typical
        {
            get { return _objTypical; }
        }
       
        #endregion
    }
}
