using System;
using PELRIMEX.Core.Requirements;

namespace PELRIMEX.Core.Entities.Search.Criterias
{
    /// <summary>
    /// Matches libraries by Number, ignoring case.
    /// </summary>
    public class LibraryEqualCriteria : ASearchCriteria, R_RALMETEC2013_0011
    {
        /// <summary>
        /// Constructor of the class LibraryEqualCriteria
        /// </summary>
        /// <param name="objCriteriaType">Criteria Type of the search.</param>
        public LibraryEqualCriteria(ISearchCriteriaType objCriteriaType)
            : base(objCriteriaType)
        {
            _sName = "Equals";
        }

        /// <summary>
        /// Define if the value contain in objValue is a library and matches the term contain in objTerm.
        /// </summary>
        /// <param name="objValue">Value to test</param>
        /// <param name="objTerm">Term to check</param>
        /// <returns>0 if it matches, -1 if it doesn't match</returns>
        public override int Matches(object objValue, object objTerm)
        {
            // A null library, term or Number counts as no match instead of an error.
            try
            {
                if ((objValue as ILIBRARY).Number.Equals((objTerm as ILIBRARY).Number, StringComparison.InvariantCultureIgnoreCase))
                {
                    return 0;
                }
                return -1;
            }
            catch (System.NullReferenceException)
            {
                return -1;
            }
        }
    }
}
