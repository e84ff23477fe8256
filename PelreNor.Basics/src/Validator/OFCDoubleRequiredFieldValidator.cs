/*
 * Field attribute that bounds a double field between inclusive limits. It throws
 * OFCFieldRequiredException with the exceeded code or the inferior code.
 */
using PelreNor.Exception;

namespace PelreNor.Basics.Validator
{
    public class OFCDoubleRequiredFieldValidator : OFCARequiredFieldValidator
    {
        private double _dMin;
        private double _dMax;
        private string _sFieldValueExceededErrorCode;
        private string _sFieldValueInferiorErrorCode;

        public OFCDoubleRequiredFieldValidator(double dMin, string sFieldValueInferiorErrorCode)
        {
            _dMin = dMin;
            // In this one-limit form only the minimum matters, since no finite double exceeds
            // double.MaxValue.
            _dMax = double.MaxValue;
            _sFieldValueInferiorErrorCode = sFieldValueInferiorErrorCode;
        }

        public OFCDoubleRequiredFieldValidator(double dMin, double dMax, string sFieldValueInferiorErrorCode, string sFieldValueExceededErrorCode)
        {
            _dMin = dMin;
            _dMax = dMax;
            _sFieldValueInferiorErrorCode = sFieldValueInferiorErrorCode;
            _sFieldValueExceededErrorCode = sFieldValueExceededErrorCode;
        }
        
        public override void Validate(object objFieldValue)
        {
            // Unboxing requires a boxed double; a boxed int or float is not converted by this
            // cast.
            double dFieldValue = (double)objFieldValue;

            if (dFieldValue > _dMax)
                throw new OFCFieldRequiredException(_sFieldValueExceededErrorCode);
            // NaN compares false both ways, so it passes both checks.
            if (dFieldValue < _dMin)
                throw new OFCFieldRequiredException(_sFieldValueInferiorErrorCode);
        }
    }
}
