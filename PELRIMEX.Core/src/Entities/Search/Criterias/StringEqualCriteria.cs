/*
 * Tests a value against the term used as a case-insensitive regular expression. The value is split
 * on commas and semicolons, and the result is the zero-based index of the first piece the pattern
 * matches anywhere in, or -1 when none does.
 */
using System;
using System.Text.RegularExpressions;
using PELRIMEX.Core.Requirements;

namespace PELRIMEX.Core.Entities.Search.Criterias
{
    public class StringEqualCriteria : AStringEqualCriteria, R_RALMETEC2013_0009, R_RALMETEC2013_0012, R_RALMETEC2013_0013,R_RALMETEC2013_0014, R_RALMETEC2013_0015, R_RALMETEC2013_0016
    {

        public StringEqualCriteria(ISearchCriteriaType objCriteriaType): base(objCriteriaType)
        {
            _sName = "Equals";
        }

        public override int Matches(object objValue, object objTerm)
        {
            // Example: value "a,b;c" with term "B" splits into three pieces and returns 1, since
            // matching ignores case.
            var arr = (objValue as string).Split(new char[] { ',' , ';' });

            Regex regex = new Regex(objTerm as string, RegexOptions.IgnoreCase);

            for (int index = 0; index < arr.Length; index++)
            {
                var s = arr[index];
                var first = regex.Match(s);

                if ((first != null) && (first.Success))
                {
                    return index;
                }
            }

            return -1;
        }
    }
}
