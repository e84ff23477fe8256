using System;
using PELRIMEX.Core.Requirements;

namespace PELRIMEX.Core.Entities.Search.Criterias
{
    /// <summary>
    /// Passes libraries whose Number differs from the term, ignoring case.
    /// </summary>
    public class LibraryNotEqualCriteria : ASearchCriteria, R_RALMETEC2013_0011
    {
        /// <summary>
        /// Constructor of the class LibraryNotEqualCriteria
        /// </summary>
        /// <param name="objCriteriaType">Criteria Type of the search.</param>
        internal LibraryNotEqualCriteria(ISearchCriteriaType objCriteriaType)
            : base(objCriteriaType)
        {
            _sName = "Not Equals";
        }

        /// <summary>
        /// Define if the value contain in objValue is a library and does not match the term contain in objTerm.
        /// </summary>
        /// <param name="objValue">Value to test</param>
        /// <param name="objTerm">Term to check</param>
        /// <returns>0 if it matches, -1 if it doesn't match</returns>
        public override int Matches(object objValue, object objTerm)
        {
            // Unlike the equal criteria, a null here throws instead of returning -1.
            if (!(objValue as ILIBRARY).Number.Equals((objTerm as ILIBRARY).Number, StringComparison.InvariantCultureIgnoreCase))
            {
                return 0;
            }
            return -1;
        }
    }
}
