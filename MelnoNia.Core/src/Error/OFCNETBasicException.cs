/*
 * Exceptions whose message is the name of an OFCNETExceptionCode member, with one subclass per
 * common code.
 */
using System;
using PelreNor.Exception;

namespace MelnoNia.Core.Error {
    public class OFCNETBasicException : OFCBasicException {

        internal OFCNETBasicException( OFCNETExceptionCode enumErrorType ) {
            SetCode( enumErrorType );
        }

        protected void SetCode( OFCNETExceptionCode enumErrorType ) {
            // Enum.GetName gives the member name, so CountryNotFilled yields the message
            // "CountryNotFilled"; an undefined code gives null.
            _sErrorMessage = Enum.GetName( typeof( OFCNETExceptionCode ) , enumErrorType );
        }

        /// <summary>
        /// Returns the stored code name instead of the base message.
        /// </summary>
        public override string Message {
            get { return _sErrorMessage; }
        }
    }

    public class OFCNETCountryException : OFCNETBasicException {
        public OFCNETCountryException()
            : base( OFCNETExceptionCode.CountryNotFilled ) {
        }
    }

    public class OFCNETCultureException : OFCNETBasicException {
        public OFCNETCultureException()
            : base( OFCNETExceptionCode.CultureNotFilled ) {
        }
    }

    public class OFCNETUserRequestIPException : OFCNETBasicException {
        public OFCNETUserRequestIPException()
            : base( OFCNETExceptionCode.UserRequestIPNotFilled ) {
        }
    }
}
