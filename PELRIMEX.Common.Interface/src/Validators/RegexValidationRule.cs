/*
 * Validates WPF binding input by matching the value's text against a case-insensitive regular
 * expression. Setting Pattern compiles the expression once; Validate reuses it. A null value or a
 * failed match gives an invalid result; for example, with pattern "^[a-z]+$" the value "ABC"
 * passes.
 */
using System;
using System.Windows.Controls;
using System.Text.RegularExpressions;
using System.Globalization;

namespace PELRIMEX.Common.Interface.Validators
{
    public class RegexValidationRule : ValidationRule
    {
        private String _pattern;
        private Regex _regex;

        public String Pattern
        {
            get { return _pattern; }
            set
            {
                _pattern = value;
                // The match is unanchored unless the pattern anchors it, so "\d" accepts "a1".
                _regex = new Regex(_pattern,RegexOptions.IgnoreCase);
            }
        }

        public override ValidationResult Validate(object value,CultureInfo cultureInfo)
        {
            if (value == null || !_regex.Match(value.ToString()).Success)
            {
                return new ValidationResult(false, "The value is not valid");
            }

            return new ValidationResult(true, null);
        }
    }
}
