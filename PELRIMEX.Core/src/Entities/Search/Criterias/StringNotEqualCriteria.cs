/*
 * Inverts the equals test: the value is split on commas and semicolons, and the term is applied as
 * a case-insensitive regular expression to each piece.
 */
using System;
using System.Text.RegularExpressions;
using PELRIMEX.Core.Requirements;

namespace PELRIMEX.Core.Entities.Search.Criterias
{
    public class StringNotEqualCriteria : AStringEqualCriteria, R_RALMETEC2013_0009, R_RALMETEC2013_0012, R_RALMETEC2013_0013, R_RALMETEC2013_0014, R_RALMETEC2013_0015, R_RALMETEC2013_0016
    {

        public StringNotEqualCriteria(ISearchCriteriaType objCriteriaType): base(objCriteriaType)
        {
            _sName = "Not Equals";
        }

        public override int Matches(object objValue, object objTerm)
        {
            // Any matching piece returns -1 at once, and 0 comes back only after every piece
            // fails. So value "x;y" with term "y" gives -1, and term "z" gives 0.
            var arr = (objValue as string).Split(new char[] { ',', ';' });
            Regex regex = new Regex(objTerm as string, RegexOptions.IgnoreCase);

            for (int index = 0; index < arr.Length; index++)
            {
                var s = arr[index];
                var first = regex.Match(s);
                if((first != null) && (first.Success))
                {
                    return -1;
                }
            }

            return 0;
        }
    }
}
