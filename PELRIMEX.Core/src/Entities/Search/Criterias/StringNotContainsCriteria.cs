/*
 * Counts a value as matching, returning 0, only when the term does not occur anywhere in it under
 * a culture-invariant, case-insensitive comparison. Any occurrence yields -1, which the search
 * fields treat as no match.
 */
using System;
using PELRIMEX.Core.Requirements;

namespace PELRIMEX.Core.Entities.Search.Criterias
{
    public class StringNotContainsCriteria : ASearchCriteria, R_RALMETEC2013_0009, R_RALMETEC2013_0012, R_RALMETEC2013_0013,R_RALMETEC2013_0014, R_RALMETEC2013_0015, R_RALMETEC2013_0016
    {

        public StringNotContainsCriteria(ISearchCriteriaType objCriteriaType): base(objCriteriaType)
        {
            _sName = "Not Contains";
        }

        public override int Matches(object objValue, object objTerm)
        {
            string sValue = objValue as string;

            if (sValue.IndexOf(objTerm as string, StringComparison.InvariantCultureIgnoreCase) >= 0)
                return -1;

            return 0;
        }
    }
}
