/*
 * Field attribute that bounds the element count of an array field. It reports a null array, too
 * many elements or too few elements, each with its own error code carried by
 * OFCFieldRequiredException.
 */
using System;
using PelreNor.Exception;

namespace PelreNor.Basics.Validator
{
    public class OFCArrayRequiredFieldValidator : OFCARequiredFieldValidator
    {
        //========================================
        //  CONSTRUCTOR
        //========================================
        private uint _iMin;
        private uint _iMax;
        private string _sFieldNullValueErrorCode;
        private string _sFieldValueExceededErrorCode;
        private string _sFieldValueInferiorErrorCode;

        /// <summary>
        /// Rejects only null, because the bounds 0 and uint.MaxValue accept every length.
        /// </summary>
        public OFCArrayRequiredFieldValidator(string sFieldNullValueErrorCode)
        {
            _iMin = 0;
            _iMax = uint.MaxValue;
            _sFieldNullValueErrorCode = sFieldNullValueErrorCode;
        }

        /// <summary>
        /// Upper bound only; with a minimum of 0, any length from empty up to iMax passes.
        /// </summary>
        public OFCArrayRequiredFieldValidator(uint iMax, string sFieldNullValueErrorCode, string sFieldValueExceededErrorCode)
        {
            _iMin = 0;
            _iMax = iMax;
            _sFieldNullValueErrorCode = sFieldNullValueErrorCode;
            _sFieldValueExceededErrorCode = sFieldValueExceededErrorCode;
        }

        public OFCArrayRequiredFieldValidator(uint iMin, uint iMax, string sFieldNullValueErrorCode, string sFieldValueInferiorErrorCode, string sFieldValueExceededErrorCode)
        {
            _iMin = iMin;
            _iMax = iMax;
            _sFieldNullValueErrorCode = sFieldNullValueErrorCode;
            _sFieldValueInferiorErrorCode = sFieldValueInferiorErrorCode;
            _sFieldValueExceededErrorCode = sFieldValueExceededErrorCode;
        }

        //================================
        //  METHODS
        //================================

        public override void Validate(object objFieldValue)
        {
            try
            {
                // Casting null to Array yields null. The Length read below then throws
                // NullReferenceException, which the catch maps to the null-value code.
                Array objArray = (Array)objFieldValue;

                // Length (int) and the uint bound are both widened to long for the comparison. The
                // maximum is checked first: with min 2 and max 5, length 6 gives the exceeded
                // code, length 1 gives the inferior code, and length 3 passes.
                if (objArray.Length > _iMax)
                    throw new OFCFieldRequiredException(_sFieldValueExceededErrorCode);
                if (objArray.Length < _iMin)
                    throw new OFCFieldRequiredException(_sFieldValueInferiorErrorCode);
            }
            catch (NullReferenceException)
            {
                throw new OFCFieldRequiredException(_sFieldNullValueErrorCode);
            }
        }
    }
}
