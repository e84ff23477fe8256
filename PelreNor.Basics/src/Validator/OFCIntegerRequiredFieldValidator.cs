/*
 * Field attribute that bounds an int field between inclusive limits, with separate codes for a
 * value that is too high and one that is too low.
 */
using PelreNor.Exception;

namespace PelreNor.Basics.Validator
{
    public class OFCIntegerRequiredFieldValidator : OFCARequiredFieldValidator
    {
        //========================================
        //  CONSTRUCTOR
        //========================================
        private int _iMin;
        private int _iMax;
        private string _sFieldValueExceededErrorCode;
        private string _sFieldValueInferiorErrorCode;

        public OFCIntegerRequiredFieldValidator(int iMin, string sFieldValueInferiorErrorCode)
        {
            _iMin = iMin;
            // Lower bound only; no int exceeds int.MaxValue, so the exceeded code is never
            // reached.
            _iMax = int.MaxValue;
            _sFieldValueInferiorErrorCode = sFieldValueInferiorErrorCode;
        }

        public OFCIntegerRequiredFieldValidator(int iMin, int iMax, string sFieldValueInferiorErrorCode, string sFieldValueExceededErrorCode)
        {
            _iMin = iMin;
            _iMax = iMax;
            _sFieldValueInferiorErrorCode = sFieldValueInferiorErrorCode;
            _sFieldValueExceededErrorCode = sFieldValueExceededErrorCode;
        }
        
        public override void Validate(object objFieliValue)
        {
            // Unboxing requires exactly a boxed int. With min 1 and max 10, 11 gives the exceeded
            // code, 0 gives the inferior code, and 10 passes.
            int iFieldValue = (int)objFieliValue;

            if (iFieldValue > _iMax)
                throw new OFCFieldRequiredException(_sFieldValueExceededErrorCode);
            if (iFieldValue < _iMin)
                throw new OFCFieldRequiredException(_sFieldValueInferiorErrorCode);
        }
    }
}
