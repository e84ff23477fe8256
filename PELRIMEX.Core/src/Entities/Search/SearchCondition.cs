/*
 * One search condition: a term, the field to search and the criteria to apply. The constructor
 * asks the criteria to format the term once and keeps both the original and the formatted value.
 */
using System;
using PELRIMEX.Core.Requirements;

namespace PELRIMEX.Core.Entities.Search
{
    public class SearchCondition : R_RALMETEC2013_0007, R_RALMETEC2013_0008, R_RALMETEC2013_0019
    {
        private Object _objTerm;
        private Object _objFormattedTerm;
        private ISearchField _objField;
        private ISearchCriteria _objCriteria;

        internal SearchCondition(Object objTerm, ISearchField objField, ISearchCriteria objCriteria)
        {
            _objTerm = objTerm;
            _objField = objField;
            _objCriteria = objCriteria;
            _objFormattedTerm = objCriteria.FormatTerm(_objTerm);
        }

        /// <summary>
        /// Rebuilds from the original term, so FormatTerm runs again; the field and criteria
        /// objects are shared with the clone, not copied.
        /// </summary>
        internal SearchCondition Clone()
        {
            return new SearchCondition(_objTerm, _objField, _objCriteria);
        }

        public ISearchField Field
        {
            get { return _objField; }
        }

        public ISearchCriteria Criteria
        {
            get { return _objCriteria; }
        }

        public Object OriginalTerm
        {
            get {return _objTerm; }
        }

        public Object FormattedTerm
        {
            get { return _objFormattedTerm; }
        }
    }
}
