namespace PelreNor.Exception
{
    /// <summary>
    /// Base of the PelreNor exceptions. A subclass puts its code or text in _sErrorMessage;
    /// without one the message is the standard one.
    /// </summary>
    public class OFCBasicException : System.Exception
    {
        protected string _sErrorMessage;

        public OFCBasicException()
        {
        }

        public OFCBasicException(string sErrorMessage)
        {
            _sErrorMessage = sErrorMessage;
        }

        public OFCBasicException(string sErrorMessage, System.Exception excInner)
            : base(sErrorMessage, excInner)
        {
            _sErrorMessage = sErrorMessage;
        }

        public override string Message
        {
            get
            {
                if (_sErrorMessage != null)
                    return _sErrorMessage;
                return base.Message;
            }
        }
    }
}
