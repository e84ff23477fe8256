using System;
using PELRIMEX.Core.Entities;

namespace PELRIMEX.Core.Entities.Search.Criterias
{
    /// <summary>
    /// Turns a string term into a whole-word regular expression for exact matching.
    /// </summary>
    public abstract class AStringEqualCriteria : ASearchCriteria
    {
        public AStringEqualCriteria(ISearchCriteriaType objCriteriaType)
            : base(objCriteriaType)
        {
        }

        /// <summary>
        /// Format the search term to do an exact match.
        /// </summary>
        public override object FormatTerm(object objTerm)
        {
            string sSearchTerm = objTerm as string ?? Convert.ToString(objTerm);
            string sBegin = string.Empty;
            string sEnd = string.Empty;

            // Matches any single character that is not a letter, digit or underscore.
            string sRegEx = @"[^\w]";

            // An empty term has no characters to match, so an empty pattern is returned.
            if (sSearchTerm.Length == 0)
            {
                return sBegin + sEnd;
            }

            //Check for special characters in the beginning
            int iBeginText = 0;
            // The term is known to be non-empty here, so the first character can be read.
            System.Text.RegularExpressions.Match objFoundMatchForSpecialChar = System.Text.RegularExpressions.Regex.Match(sSearchTerm[iBeginText].ToString(), sRegEx);
            while (objFoundMatchForSpecialChar.Success)
            {
                // Leading non-word characters are escaped and kept outside the word boundaries,
                // because \b cannot sit before them. Example: "#AB" gives \#\bAB\b.
                sBegin += @"\" + sSearchTerm[iBeginText];
                iBeginText++;
                //if we are at the end of text exit.
                if (iBeginText >= sSearchTerm.Length)
                {
                    break;
                }
                objFoundMatchForSpecialChar = System.Text.RegularExpressions.Regex.Match(sSearchTerm[iBeginText].ToString(), sRegEx);
            }
            //Check for special characters at the end.
            int iEndChar = sSearchTerm.Length;
            // The whole term was non-word characters, so only the escaped characters are returned,
            // with no word boundaries.
            if (iEndChar == iBeginText)
            {
                return sBegin + sEnd;
            }
            iEndChar--;
            if (iEndChar > iBeginText)
            {
                objFoundMatchForSpecialChar = System.Text.RegularExpressions.Regex.Match(sSearchTerm[iEndChar].ToString(), sRegEx);
                while (objFoundMatchForSpecialChar.Success)
                {
                    // Trailing non-word characters are collected in order and put after the
                    // closing \b; the scan stops before passing the first kept character.
                    sEnd = @"\" + sSearchTerm[iEndChar] + sEnd;
                    iEndChar--;
                    if (iEndChar == iBeginText)
                    {
                        break;
                    }
                    objFoundMatchForSpecialChar =
                        System.Text.RegularExpressions.Regex.Match(sSearchTerm[iEndChar].ToString(), sRegEx);
                }
            }
            // Length of the middle part; example: "(A1)" gives begin 1, end 2, so length 2 and
            // result \(\bA1\b\).
            int iTermLenght = iEndChar - iBeginText + 1;
            string sResult = sBegin +
                             @"\b" + ReplaceSpecialChars(sSearchTerm.Substring(iBeginText, iTermLenght)) + @"\b" +
                             sEnd;
            return sResult;
        }

        private string ReplaceSpecialChars(string sTerm)
        {
            // Backslash must stay first, or the backslashes added for the later characters would
            // be escaped again.
            string[] ASCII = new[] { @"\", @"*", @"&", @"[", @"]", @"{", @"}", @"(", @")", @"<", @">", @"%", @"$", @"?", @"!", @"-", @"+", @".", @"^", @"|", @"@" };
            string sResult = sTerm;
            foreach (string sASCII in ASCII)
                sResult = sResult.Replace(sASCII, @"\" + sASCII);

            return sResult;
        }
    }
}
