/*
 * Builds an exception whose message is the name of a SelleVanExceptionCode value, set by the
 * constructors (UndefinedError by default) and returned by the Message override.
 */
using System;

namespace PelreNor.Entities.RALMETEC
{
    public class SelleVanBasicException : PelreNor.Exception.OFCBasicException
    {
        public SelleVanBasicException()
        {
            SetCode(SelleVanExceptionCode.UndefinedError);
        }

        internal SelleVanBasicException(SelleVanExceptionCode enumErrorType)
        {
            SetCode(enumErrorType);
        }
        protected void SetCode(SelleVanExceptionCode enumErrorType)
	    {
            // GetName returns null for a value not defined in the enum, so Message would then be
            // null.
            _sErrorMessage = System.Enum.GetName(typeof(SelleVanExceptionCode), enumErrorType);
                
        }
        public override string Message
        {

            get
            {
                return _sErrorMessage;
            }
        }
    }
}
