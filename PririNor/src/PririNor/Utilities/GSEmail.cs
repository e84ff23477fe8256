/*
 * Builds one System.Web.Mail message from the values set on its properties and sends it through an
 * authenticated SMTP server. The constructor calls Clear, which empties the message fields and
 * loads the default server, login, password, default sender and HTML format. Callers then set
 * properties and call SendMail, which runs CreateObjmail and then SendObjMail. The server, login,
 * password and default-sender fields are protected, and the two steps can be called separately so
 * a subclass can adjust the MailMessage before sending.
 */
using System;
using System.Web;
using System.Web.Mail;

namespace PririNor.Utilities
{
    public class GSEmail
    {

        #region Atributos

        private String _sEmailTo;
        private String _sNameTo;
        private String _sEmailFrom;
        private String _sNameFrom;
        private String _sCarbonCopy;
        private String _sBlindCarbonCopy;
        private String _sSubject;
        private String _sBody;

        protected String _sServerSMTP;
        protected String _sSMTPLogin;
        protected String _sSMTPPass;
        protected String _sDefaultFromAddress;

        private MailFormat _objFormat;

        #endregion

        #region Construtores e destrutores

        public GSEmail()
        {
            Clear();
        }

        #endregion

        #region Métodos

        /// <summary>
        /// Subclasses can call this to reset an instance for reuse. It also replaces any server,
        /// login, password and format set earlier with the defaults.
        /// </summary>
        protected void Clear()
        {
            _sEmailTo = "";
            _sNameTo = "";
            _sEmailFrom = "";
            _sNameFrom = "";
            _sCarbonCopy = "";
            _sBlindCarbonCopy = "";
            _sSubject = "";
            _sBody = "";

            _sServerSMTP = "smtp.pelrenor.example";
            _sSMTPLogin = "support";
            _sSMTPPass = "<SMTP_PASSWORD>";

            // endereço email default de 'from'
            _sDefaultFromAddress = "Support <support@pelrenor.example>";

            _objFormat = MailFormat.Html;
        }

        //
        // Retorna o objeto de comunicação com SMTP
        //
        protected MailMessage CreateObjmail()
        {
            MailMessage objMail = new MailMessage();

            objMail.BodyFormat = _objFormat;
            objMail.Priority = MailPriority.Normal;
            objMail.BodyEncoding = System.Text.Encoding.UTF8;

            objMail.To = _sEmailTo;

            // endereço email default de 'from'
            if (String.IsNullOrEmpty(_sEmailFrom) || _sEmailFrom.Trim() == "" || _sEmailFrom.IndexOf('@') == -1)
            {
                // The default sender is used when FromEmail is null, blank or has no '@'. For
                // example, FromEmail "support" falls back to it even if FromName is set.
                objMail.From = _sDefaultFromAddress;
            }
            else
            {
                // With a usable address, a non-blank FromName produces the display form Name
                // <address>; otherwise the bare address is used.
                if ((_sNameFrom != null) && (_sNameFrom.Trim() != ""))
                    objMail.From = string.Concat(_sNameFrom, " <", _sEmailFrom, ">");
                else
                    objMail.From = _sEmailFrom;
            }

            objMail.Cc = _sCarbonCopy;
            objMail.Bcc = _sBlindCarbonCopy;
            objMail.Subject = _sSubject;
            objMail.Body = _sBody;

            return objMail;
        }

        /// <summary>
        /// Sets the server on the static SmtpMail.SmtpServer, which applies to the whole process.
        /// It then adds the login, password, server, a connection timeout of 120 and basic
        /// authentication as CDO configuration fields on this message.
        /// </summary>
        protected Boolean SendObjMail(MailMessage objEmail)
        {
            SmtpMail.SmtpServer = _sServerSMTP;

            objEmail.Fields.Add("http://schemas.microsoft.com/cdo/configuration/sendusername", _sSMTPLogin);
            objEmail.Fields.Add("http://schemas.microsoft.com/cdo/configuration/sendpassword", _sSMTPPass);
            objEmail.Fields.Add("http://schemas.microsoft.com/cdo/configuration/smtpserver", _sServerSMTP);
            objEmail.Fields.Add("http://schemas.microsoft.com/cdo/configuration/smtpconnectiontimeout", "120");
            objEmail.Fields.Add("http://schemas.microsoft.com/cdo/configuration/smtpauthenticate", "1");

            // Returns true whenever Send returns. A send failure comes back as an exception, never
            // as false.
            SmtpMail.Send(objEmail);
            return true;
        }

        public Boolean SendMail()
        {
            return SendObjMail(CreateObjmail());
        }

        #endregion

        #region Implementação de Propriedades

        //
        //Propriedades padrões com operação get/set
        //

        //Email e nome do destinatário
        public String ToEmail
        {
            get { return _sEmailTo; }
            set { _sEmailTo = value; }
        }
        public String ToName
        {
            get { return _sNameTo; }
            set { _sNameTo = value; }
        }

        //Email e nome do remetente
        public String FromEmail
        {
            get { return _sEmailFrom; }
            set { _sEmailFrom = value; }
        }
        public String FromName
        {
            get { return _sNameFrom; }
            set { _sNameFrom = value; }
        }

        //Endereços email com cópia carbono
        public String CarbonCopy
        {
            get { return _sCarbonCopy; }
            set { _sCarbonCopy = value; }
        }
        public String BlindCarbonCopy
        {
            get { return _sBlindCarbonCopy; }
            set { _sBlindCarbonCopy = value; }
        }

        //Assunto do email
        public String Subject
        {
            get { return _sSubject; }
            set { _sSubject = value; }
        }

        //Conteúdo HTML ou texto do email
        public String Body
        {
            get { return _sBody; }
            set { _sBody = value; }
        }

        /// <summary>
        /// Setting these after construction overrides the defaults from Clear, and calling Clear
        /// again restores those defaults.
        /// </summary>
        public String SMTPServerAddress
        {
            get { return _sServerSMTP; }
            set { _sServerSMTP = value; }
        }
        public String STMPServerLogin
        {
            get { return _sSMTPLogin; }
            set { _sSMTPLogin = value; }
        }
        public String SMTPServerPass
        {
            get { return _sSMTPPass; }
            set { _sSMTPPass = value; }
        }

        /// <summary>
        /// Clear sets Html, so messages are HTML unless this is set to false before sending. The
        /// format is applied in CreateObjmail.
        /// </summary>
        public Boolean HtmlContent
        {
            get { return _objFormat == MailFormat.Html; }
            set
            {
                if (value == true)
                    _objFormat = MailFormat.Html;
                else
                    _objFormat = MailFormat.Text;
            }
        }
        #endregion
    }
}
