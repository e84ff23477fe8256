using System;
using PELRIMEX.Core.Requirements;

namespace PELRIMEX.Core.Entities.Search.Criterias
{
    /// <summary>
    /// Matches authors by Number, ignoring case; both objects must be IAUTHOR or a null reference
    /// error is thrown.
    /// </summary>
    public class AuthorEqualCriteria : ASearchCriteria, R_RALMETEC2013_0010
    {
        /// <summary>
        /// Constructor of the class AuthorEqualCriteria
        /// </summary>
        /// <param name="objCriteriaType">Criteria Type of the search.</param>
        public AuthorEqualCriteria(ISearchCriteriaType objCriteriaType)
            : base(objCriteriaType)
        {
            _sName = "Equals";
        }

        /// <summary>
        /// Define if the value contain in objValue is an author and matches the term contain in objTerm
        /// </summary>
        /// <param name="objValue">Value to test</param>
        /// <param name="objTerm">Term to check</param>
        /// <returns>0 if it matches, -1 if it doesn't match</returns>
        public override int Matches(object objValue, object objTerm)
        {
            // Returns 0 on a match so no relevance is added.
            if ((objValue as IAUTHOR).Number.Equals((objTerm as IAUTHOR).Number, StringComparison.InvariantCultureIgnoreCase))
            {
                return 0;
            }
            return -1;
        }
    }
}
