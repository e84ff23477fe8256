using System.Web;

namespace PelreNor.WebLogging.Entities
{
    /// <summary>
    /// What the log keeps of one HTTP request: the caller's address, the URL and the browser.
    /// </summary>
    public class WebRequest
    {
        private string _sHostAddress;
        private string _sUrl;
        private string _sUserAgent;

        public WebRequest(HttpRequest objRequest)
        {
            _sHostAddress = objRequest.UserHostAddress;
            _sUrl = objRequest.Url.ToString();
            _sUserAgent = objRequest.UserAgent;
        }

        #region Properties

        public string HostAddress
        {
            get { return _sHostAddress; }
        }

        public string Url
        {
            get { return _sUrl; }
        }

        public string UserAgent
        {
            get { return _sUserAgent; }
        }

        #endregion
    }
}
