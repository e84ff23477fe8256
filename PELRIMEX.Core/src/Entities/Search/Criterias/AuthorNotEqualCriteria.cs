using System;
using PELRIMEX.Core.Requirements;

namespace PELRIMEX.Core.Entities.Search.Criterias
{
    /// <summary>
    /// Passes authors whose Number differs from the term, ignoring case.
    /// </summary>
    public class AuthorNotEqualCriteria : ASearchCriteria, R_RALMETEC2013_0010
    {
        /// <summary>
        /// Constructor of the class AuthorNotEqualCriteria
        /// </summary>
        /// <param name="objCriteriaType">Criteria Type of the search.</param>
        public AuthorNotEqualCriteria(ISearchCriteriaType objCriteriaType)
            : base(objCriteriaType)
        {
            _sName = "Not Equals";
        }

        /// <summary>
        /// Define if the value contain in objValue is an author and does not match the term contain in objTerm
        /// </summary>
        /// <param name="objValue">Value to test</param>
        /// <param name="objTerm">Term to check</param>
        /// <returns>0 if it matches, -1 if it doesn't match</returns>
        public override int Matches(object objValue, object objTerm)
        {
            // Both casts must yield IAUTHOR with a non-null Number, or this throws.
            if (!(objValue as IAUTHOR).Number.Equals((objTerm as IAUTHOR).Number, StringComparison.InvariantCultureIgnoreCase))
            {
                return 0;
            }
            return -1;
        }
    }
}
