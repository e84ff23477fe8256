/*
 * Field attribute requiring an OFCIOwner field to hold an owner whose ID is at least 1. A null
 * reference gives the same not-saved code.
 */
using System;
using PelreNor.Exception;

namespace PelreNor.Basics.Validator
{
    public class OFCOwnerRequiredFieldValidator : OFCARequiredFieldValidator
    {

        //========================================
        //  CONSTRUCTOR
        //========================================
        private string _sFieldNotSavedValueErrorCode;

        public OFCOwnerRequiredFieldValidator(string sFieldNotSavedValueErrorCode)
        {
            _sFieldNotSavedValueErrorCode = sFieldNotSavedValueErrorCode;
        }
        

        //================================
        //  METHODS
        //================================

        public override void Validate(object objFieldValue)
        {
            try
            {
                // An ID of 0 or below counts as not saved. Null casts to null, so the ID read
                // throws NullReferenceException, which is caught below.
                if (((OFCIOwner)objFieldValue).ID < 1)
                {
                    throw new OFCFieldRequiredException(_sFieldNotSavedValueErrorCode); 
                }
            }
            catch (NullReferenceException)
            {
                throw new OFCFieldRequiredException(_sFieldNotSavedValueErrorCode);
            }
        }
    }
}
