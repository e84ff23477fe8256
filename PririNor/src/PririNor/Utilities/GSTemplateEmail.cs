/*
 * Builds HTML e-mail bodies from a fixed page layout and sends them through the GSEmail base
 * class. SendTemplateMail and SendNewsLetter both take a message from the base CreateObjmail,
 * replace its Body with GetHeader, a middle part and GetFooter joined together, and return
 * SendObjMail's result. The template mail puts the base Body in a message box beside the Advertise
 * markup, while the newsletter inserts the base Body unchanged. Title, colours, image address,
 * company name and advert go into the markup as given, so they should be set before sending.
 */
using System;

namespace PririNor.Utilities
{
	/// <summary>
	/// Classe para montar toda a construção do E-mail e enviar.
	/// </summary>
	public class GSTemplateEmail : GSEmail
	{
		private string _sTitle;
		private string _sAdvertise;
		private string _sCompanyName;
		private string _sImageHeaderAddress;
		private string _sFirstColor;
		private string _sSecondColor;

		/// <summary>
		/// base() runs first, then Clear resets both the base state and this class's template
		/// fields.
		/// </summary>
		public GSTemplateEmail() : base()
		{
			Clear(); 
		}

		// Limpar atributos;
		private void Clear()
		{
            base.Clear();

			// Every template field starts empty, so an unset colour or image yields an empty CSS
			// value or src attribute.
			_sCompanyName		= "";
			_sTitle				= "";
			_sAdvertise			= "";
			_sImageHeaderAddress= "";
			_sFirstColor		= "";
			_sSecondColor		= "";
		}

		/// <summary>
		/// FirstColor feeds the header background and span text; SecondColor the title bar, footer
		/// and h2 text. Both are inserted verbatim, so they must be valid CSS colours such as
		/// "#336699".
		/// </summary>
		private string GetStyle()
		{
			string sHTMLMail = ""; 

			sHTMLMail = "<style>";
			sHTMLMail = sHTMLMail + "body{background-color:#FFF;margin:0px;padding:0px;}";
			sHTMLMail = sHTMLMail + "#master{margin:0px;padding:0px;width:100%;}";
			// The header image is used twice: as this background and as the img element in
			// GetHeader.
			sHTMLMail = sHTMLMail + "#header{margin:0px;padding:0px;float:left;width:100%;background-image:url(" + _sImageHeaderAddress + ");background-repeat:no-repeat;background-color:" + _sFirstColor+ ";height:100px;}";
			sHTMLMail = sHTMLMail + "#titlemail{background-color:"+ _sSecondColor+ ";border-bottom:solid 1px #000;padding:2px 2px 2px 2px;float:left;width:100%;}";
			sHTMLMail = sHTMLMail + "#content{background-color:#e9e9e9;float:left;width:100%;}";
			sHTMLMail = sHTMLMail + "#contentdata{margin:0px;padding:2px;background-color:#E9E9E9;\tborder-bottom:solid 1px #000;float:left;width:100%;}";
			sHTMLMail = sHTMLMail + "#contentinformation{background-color:#FFFFFF;margin:0px;padding:20px 20px 20px 20px;width:50%;height:100%;float:left;}";
			sHTMLMail = sHTMLMail + "#contentinformation p{margin-left:30px;}";
			sHTMLMail = sHTMLMail + "#ad{width:40%;background-color:#e9e9e9;margin:0px;padding:0px;float:left;}";
			sHTMLMail = sHTMLMail + "#footer{background-color:"+ _sSecondColor+ ";padding:2px 2px 2px 2px;text-align:right;float:left;width:100%;}";
			sHTMLMail = sHTMLMail + "p{margin:0px;padding:0px;font-family:Verdana, Arial, Helvetica, sans-serif;font-size:10px;color:000;}";
			sHTMLMail = sHTMLMail + "h1{font-family:Verdana, Arial, Helvetica, sans-serif;\tfont-size:12px;\tcolor:#FFF;\tfont-weight:bold;margin:0px;\tpadding:0px;}";
			sHTMLMail = sHTMLMail + "h2{margin:0px;padding:0px;font-family:Verdana, Arial, Helvetica, sans-serif;font-size:10px;font-weight:bold;color:"+ _sSecondColor+ ";}";
			sHTMLMail = sHTMLMail + "h3{font-family:Verdana, Arial, Helvetica, sans-serif;\tfont-size:10px;color:#FFF;font-weight:bold;margin:0px;padding:0px;}";
			sHTMLMail = sHTMLMail + "span{color:"+ _sFirstColor+ ";}";
			sHTMLMail = sHTMLMail + "</style>";
			
			return sHTMLMail;
		}

		/// <summary>
		/// Leaves the master and content divs open; GetFooter closes both, so the two only form
		/// valid markup as a pair around a middle part.
		/// </summary>
		private string GetHeader()
		{
			string sMailBody = "";

			sMailBody = "&nbsp;<!DOCTYPE html PUBLIC \"-//W3C//DTD XHTML 1.0 Transitional//EN\" \"http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd\"><html xmlns=\"http://www.w3.org/1999/xhtml\"><head><meta http-equiv=\"Content-Type\" content=\"text/html; charset=iso-8859-1\" />";
			sMailBody = sMailBody + "<title>Newsletter</title>";

			sMailBody = sMailBody + GetStyle();

			sMailBody = sMailBody + "</head><body><div id=\"master\">";
			sMailBody = sMailBody + "\t<div id=\"header\">";
			sMailBody = sMailBody + "\t\t<img src=\"" + _sImageHeaderAddress + "\">";
			sMailBody = sMailBody + "\t</div>";
			sMailBody = sMailBody + "\t<div id=\"titlemail\">";
			sMailBody = sMailBody + "\t\t<h1>" + _sTitle + "</h1>";
			sMailBody = sMailBody + "\t</div>";
			sMailBody = sMailBody + "\t<div id=\"content\">";
			sMailBody = sMailBody + "\t\t<div id=\"contentdata\">";
			sMailBody = sMailBody + "\t\t\t<p>User: <span>" + base.FromName+ "</span><br />E-mail: <span>"+ base.FromEmail+ "</span></p>";
			sMailBody = sMailBody + "\t\t</div>";

			return sMailBody;
		}

		private string GetFooter()
		{
			// inserir o footer
			string sMailBody = "";

			sMailBody = "</div><div id=\"footer\"><h3>Copyright "+ DateTime.Now.Year.ToString()+ " "+ _sCompanyName+ "</h3></div></div></body></html>";

			return sMailBody;
		}

		private string GetMailBodyTemplate()
		{
			// Template layout: the base Body goes in a paragraph under a "Message:" heading, the
			// Advertise markup in the side column.
			string sMailBody = GetHeader()+ "<div id=\"contentinformation\"><h2>Message:</h2><br/><p>"+ base.Body+ "</p></div>"+
				"<div id=\"ad\">"+ _sAdvertise+ "</div>"+ GetFooter();

			return sMailBody;
		
		}
		
		public bool SendTemplateMail()
		{
			bool bResult; 

			bResult = SendObjMail (CreateObjmailTemplate());

			return bResult;
		}

		private System.Web.Mail.MailMessage CreateObjmailTemplate()
		{
			// Only the Body of the message from the base is replaced; whatever else the base set
			// stays.
			System.Web.Mail.MailMessage objMsTemplate = CreateObjmail();

			objMsTemplate.Body = GetMailBodyTemplate();

			return objMsTemplate;
		}

		/// <summary>
		/// Newsletter layout: the base Body sits between header and footer as is, so it must supply
		/// its own markup.
		/// </summary>
		private string GetMailBodyNewLetter()
		{
			// monta a parte do HTML e insere o corpo da mensagem 

			string sMailBody = GetHeader()+ Body + GetFooter();

			return sMailBody;
		}
		
		private System.Web.Mail.MailMessage CreateObjmailNewsLetter()
		{
			System.Web.Mail.MailMessage objMsNewsLetter = CreateObjmail();

			objMsNewsLetter.Body = GetMailBodyNewLetter();

			return objMsNewsLetter;
		}
		
		// Atibuições e Propriedades;
		public bool SendNewsLetter()
		{
			bool bResult; 

			bResult = SendObjMail (CreateObjmailNewsLetter());

			return bResult;
		}

		public string Title
		{
			get	
			{ 
				return _sTitle; 
			}
			set	
			{ 
				_sTitle = value; 
			}
		}

		public string CompanyName
		{
			get	
			{ 
				return _sCompanyName; 
			}
			set	
			{ 
				_sCompanyName = value; 
			}
		}

		public string ImageHeaderAddress
		{
			get	
			{ 
				return _sImageHeaderAddress; 
			}
			set	
			{ 
				_sImageHeaderAddress = value; 
			}
		}
		
		public string FirstColor
		{
			get	
			{ 
				return _sFirstColor; 
			}
			set	
			{ 
				_sFirstColor = value; 
			}
		}

		public string SecondColor
		{
			get	
			{ 
				return _sSecondColor; 
			}
			set	
			{ 
				_sSecondColor = value; 
			}
		}

		public string Advertise
		{
			get	
			{ 
				return _sAdvertise; 
			}
			set	
			{ 
				_sAdvertise = value; 
			}
		}

        /// <summary>
        /// new hides the base HtmlContent instead of overriding it: through a GSTemplateEmail
        /// reference reads give true and writes are ignored, but a GSEmail reference reaches the
        /// GSEmail member.
        /// </summary>
        public new bool HtmlContent
        {
            // Sempre será true, nunca false.
            get
            {
                return true;
            }
            set
            { 
            }
        }
	}
}
