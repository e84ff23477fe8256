using System;
using System.Linq;
using System.Text;
using System.Net.Mail;
using System.Net.Configuration;

namespace PelreNor.Entities.Mail
{
    /// <summary>
    /// classe responsável por construir um email com o template feito para o sistema.
    /// </summary>
    public class BRAVAFEN_MAIL_TEMPLATE : BRAVAFEN_MAIL
    {
        #region PROPERTYS
        private bool _bInformationBar;
        private string _sFooterText;
        private string _sInformationAreaText;
        private string _sImageHeaderURL;
        private bool _bShowTitle;
        private string _sTitleText;
        #endregion

        #region GET/SET

        /// <summary>
        /// construtor
        /// </summary>
        public BRAVAFEN_MAIL_TEMPLATE()
        {

        }

        #endregion

        #region METHODS

        /// <summary>
        /// método responsável por criar o corpo da mensagem.
        /// </summary>
        /// <param name="sMessage"></param>
        /// <returns></returns>
        private String CreateEmailBody(String sMessage)
        {
            StringBuilder sEmailMessage = new StringBuilder();

            // Parts are appended in fixed order: style, header, optional information bar, content,
            // footer.
            sEmailMessage.Append(@"<!DOCTYPE html PUBLIC ""-//W3C//DTD XHTML 1.0 Transitional//EN"" ""http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd"">");
            sEmailMessage.Append(@"<html xmlns=""http://www.w3.org/1999/xhtml"">");
            sEmailMessage.Append("<head>");
            // The meta tag declares iso-8859-1 whatever encoding the message is actually sent
            // with.
            sEmailMessage.Append("<meta http-equiv=\"Content-Type\" content=\"text/html; charset=iso-8859-1\" />");
            sEmailMessage.Append("<title>Sample Company</title>");
            sEmailMessage.Append("</head>");
            sEmailMessage.Append(TemplateStyle);
            sEmailMessage.Append("<body>");
            sEmailMessage.Append(CreateHeader());
            // The information bar is emitted only when enabled; its text is otherwise ignored.
            if (ShowInformationBar)
                sEmailMessage.Append(CreateInformationArea());
            sEmailMessage.Append(CreateMessage(sMessage));
            sEmailMessage.Append(CreateFooter());
            sEmailMessage.Append("</body>");
            sEmailMessage.Append("</html>");

            return sEmailMessage.ToString();
        }

        /// <summary>
        /// método que cria o corpo do header do email.
        /// </summary>
        /// <returns></returns>
        private String CreateHeader()
        {
            StringBuilder sbTemplateHeader= new StringBuilder();
            sbTemplateHeader.Append("<div id=\"Header\">");
            sbTemplateHeader.Append("<a href=\"http://www.sample-company.example\">");
            // The URL is inserted unencoded, so a quote in it breaks the attribute.
            sbTemplateHeader.Append("<img src=\"" + HeaderImageURL + "\" alt=\"Sample Company\" />");
            sbTemplateHeader.Append("</a>");
            sbTemplateHeader.Append("</div>");
            return sbTemplateHeader.ToString();
        }

        /// <summary>
        /// método que cria o corpo da área de informação do email.
        /// </summary>
        /// <returns></returns>
        private String CreateInformationArea()
        {
            StringBuilder sbTemplateInformation = new StringBuilder();
            sbTemplateInformation.Append("<div id=\"InformationBar\">");
            // Text is inserted as raw HTML; a null value becomes empty through the getter.
            sbTemplateInformation.Append(InformationAreaText);
            sbTemplateInformation.Append("</div>");
            return sbTemplateInformation.ToString();
        }

        /// <summary>
        /// método que cria o corpo da mensagem do email.
        /// </summary>
        /// <returns></returns>
        private String CreateMessage(String sMessage)
        {
            StringBuilder sbTemplateEmail = new StringBuilder();
            sbTemplateEmail.Append("<div id=\"Content\" style=\"background-color:#F5F5FF;\" bgcolor=\"#F5F5FF\" >");
            
            if (ShowTitle)
                sbTemplateEmail.Append("<h1>" + TitleText + "</h1>");
            
            // The message is inserted as raw HTML without encoding.
            sbTemplateEmail.Append(sMessage);
            sbTemplateEmail.Append("</div>");
            return sbTemplateEmail.ToString();
        }

        /// <summary>
        /// método que cria o corpo do footer do email.
        /// </summary>
        /// <returns></returns>
        private String CreateFooter()
        {
            StringBuilder sbTemplateEmail = new StringBuilder();
            sbTemplateEmail.Append("<div id=\"Footer\" style=\"background-color:#F5F5FF;\" bgcolor=\"#F5F5FF\" >");
            sbTemplateEmail.Append(FooterText);
            sbTemplateEmail.Append("</div>");        
            return sbTemplateEmail.ToString();
        }

        /// <summary>
        /// método que realiza o envio do email pelo template.
        /// </summary>
        public void SendTemplateEmail()
        {
            // The body is sent as the message of the template's page; message creation and
            // sending are inherited.
            string sMessage = _sBody;
            _sBody = CreateEmailBody(sMessage);
            try
            {
                SendEmailMessage(CreateEmailMessage());
            }
            finally
            {
                _sBody = sMessage;
            }
        }


        #endregion

        #region GET-SET

        /// <summary>
        /// get/set para indicar se irá exibir o título ou não.
        /// </summary>
        public bool ShowTitle
        {
            get { return _bShowTitle; }
            set { _bShowTitle = value; }
        }

        /// <summary>
        /// get/set para definer o texto do título da mensagem.
        /// </summary>
        public string TitleText
        {
            // Two breaks are appended on every read, so even a null title yields "<br/><br/>".
            get { return _sTitleText + "<br/><br/>"; }
            set { _sTitleText = value; }
        }

        /// <summary>
        /// get/set definer uma url para da imagem do header
        /// </summary>
        public string HeaderImageURL
        {
            get 
            {
                // Null or empty falls back to the default header image, and the fallback is stored
                // so later reads return it.
                if (_sImageHeaderURL == null || _sImageHeaderURL == "")
                    _sImageHeaderURL = "http://images.sample-company.example/email_header_default.jpg";

                return _sImageHeaderURL; 
            }
            set { _sImageHeaderURL = value; }
        }

        /// <summary>
        /// get/set para indicar se o conteúdo da área de informação estará visível ou não.
        /// </summary>
        public bool ShowInformationBar
        {
            get { return _bInformationBar; }
            set { _bInformationBar = value; }
        }

        /// <summary>
        /// get/set descrição da informação que será visivel na área de informação.
        /// </summary>
        public string InformationAreaText
        {
            get 
            {
                // Null is normalised to empty and stored.
                if (_sInformationAreaText == null)
                    _sInformationAreaText = "";

                return _sInformationAreaText; 
            }
            set { _sInformationAreaText = value; }

        }

        /// <summary>
        /// get/set descrição do footer do email.
        /// </summary>
        public string FooterText
        {
            get 
            {
                // Null or empty restores the default footer; an empty footer cannot be set.
                if (_sFooterText == null || _sFooterText == "")
                    _sFooterText = "Sample Company - <a href=\"http://www.sample-company.example\">www.sample-company.example</a>";

                return _sFooterText; 
            }
            set { _sFooterText = value; }
        }

        /// <summary>
        /// estilo do template do email.
        /// </summary>
        private String TemplateStyle
        {
            get
            {
                // Rebuilt on every read; the "_height" rules use an underscore prefix that most
                // clients skip.
                StringBuilder sbTemplateStyle = new StringBuilder();
                sbTemplateStyle.Append("<style type=\"text/css\">");
                sbTemplateStyle.Append("body{margin:0px;padding:10px;font-family:Verdana, Arial, Helvetica, sans-serif;background:#D7D7D7;font-size:10px;}");
                sbTemplateStyle.Append("#Master{margin:10px auto 0px auto;padding:0px;width:504px;}");
                sbTemplateStyle.Append("#Header{display:block;margin:0px;padding:0px;border:solid 2px #B1B3AE;height:70px;background:#283562;}");
                sbTemplateStyle.Append("#InformationBar{display:block;margin:5px 0px 0px 0px;padding:2px;border:solid 2px #B1B3AE;min-height:20px;_height:20px;background:#F5F5FF;\tclear:both;font-size:10px;color:#000;}");
                sbTemplateStyle.Append("#Content{display:block;margin:5px 0px 0px 0px;padding:10px;border:solid 2px #B1B3AE;background:#F5F5FF;clear:both;min-height:300px;_height:300px;}");
                sbTemplateStyle.Append("#Footer{display:block;margin:5px 0px 0px 0px;padding:4px 0px 0px 4px;height:16px;border:solid 2px #B1B3AE;background:#F5F5FF;clear:both;\tfont-size:10px;color:#000;}");
                sbTemplateStyle.Append("h1{margin:0px;padding:0px;color:#283562;font-size:19px;font-weight:bold;}");
                sbTemplateStyle.Append("p{margin:0px;padding:0px;color:#666;}");
                sbTemplateStyle.Append("p em{font-weight:bold;}");
                sbTemplateStyle.Append("a{color:#000;text-decoration:none;}");
                sbTemplateStyle.Append("a img{border:0px;}");
                sbTemplateStyle.Append("a:hover{color:#283562;text-decoration:underline;}");
                sbTemplateStyle.Append("</style>");
                return sbTemplateStyle.ToString();
            }
        }
        #endregion
    }
}
