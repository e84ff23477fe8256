/*
 * Field attribute requiring an entity field to hold an already saved entity. A null reference and
 * an entity whose IsNew returns true both raise the same not-saved code.
 */
using System;
using PelreNor.Exception;
using PelreNor.Basics.Entities;

namespace PelreNor.Basics.Validator
{
    public class OFCEntityRequiredFieldValidator : OFCARequiredFieldValidator
    {
        //========================================
        //  CONSTRUCTOR
        //========================================

        private string _sFieldNotSavedValueErrorCode;

        public OFCEntityRequiredFieldValidator(string sFieldNotSavedValueErrorCode)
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
                // Casting null to OFCBasicEntity succeeds and gives null. The IsNew call then
                // throws NullReferenceException, which the catch below maps to the same code.
                if (((OFCBasicEntity)objFieldValue).IsNew() == true)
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
