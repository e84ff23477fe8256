/*
 * Field attribute that bounds a DateTime field between inclusive limits given as text. The limits
 * are strings because attribute arguments must be constants, and DateTime is not a valid attribute
 * parameter type.
 */
using System;
using System.Globalization;
using PelreNor.Exception;

namespace PelreNor.Basics.Validator
{
    public class OFCDateTimeRequiredFieldValidator : OFCARequiredFieldValidator
    {
        /// <summary>
        /// Both limits must match this pattern exactly, on a 24-hour clock, and are parsed with the
        /// invariant culture. Other text makes ParseExact throw FormatException while the attribute
        /// is built.
        /// </summary>
        public const string CONST_S_DATE_PARSE_FORMAT = "yyyy-MM-dd HH:mm:ss";

        private DateTime _dtMin;
        private DateTime _dtMax;
        private string _sFieldValueInferiorErrorCode;
        private string _sFieldValueExceededErrorCode;

        public OFCDateTimeRequiredFieldValidator(string sMinDate, string sFieldValueInferiorErrorCode)
        {
            _dtMin = DateTime.ParseExact(sMinDate, CONST_S_DATE_PARSE_FORMAT, CultureInfo.InvariantCulture);
            // Lower limit only; the maximum is the largest DateTime, which no value exceeds.
            _dtMax = DateTime.MaxValue;
            _sFieldValueInferiorErrorCode = sFieldValueInferiorErrorCode;
        }

        public OFCDateTimeRequiredFieldValidator(string sMinDate, string sMaxDate, string sFieldValueInferiorErrorCode, string sFieldValueExceededErrorCode)
        {
            _dtMin = DateTime.ParseExact(sMinDate, CONST_S_DATE_PARSE_FORMAT, CultureInfo.InvariantCulture);
            _dtMax = DateTime.ParseExact(sMaxDate, CONST_S_DATE_PARSE_FORMAT, CultureInfo.InvariantCulture);
            _sFieldValueInferiorErrorCode = sFieldValueInferiorErrorCode;
            _sFieldValueExceededErrorCode = sFieldValueExceededErrorCode;
        }

        public override void Validate(object objFieldValue)
        {
            // Unboxing requires the boxed value to be exactly a DateTime.
            DateTime dtFieldValue = (DateTime)objFieldValue;

            // A value equal to either limit passes both checks.
            if (dtFieldValue > _dtMax)
                throw new OFCFieldRequiredException(_sFieldValueExceededErrorCode);
            if (dtFieldValue < _dtMin)
                throw new OFCFieldRequiredException(_sFieldValueInferiorErrorCode);
        }
    }
}
