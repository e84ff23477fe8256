/*
 * Base attribute for field validators. Each subclass shown checks one field value in Validate and
 * throws OFCFieldRequiredException carrying an error code.
 */
using System;

namespace PelreNor.Basics.Validator
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
    public abstract class OFCARequiredFieldValidator : Attribute
    {
        public abstract void Validate(object objFieldValue);
    }
}
