using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Net.Mail;
using PelreNor.Entities.Mail;
using PelreNor.Exception;
using Xunit;

namespace PelreNor.Entities.Tests
{
    /// <summary>
    /// xUnit builds a new instance for every test, so each test gets its own sink, its own folder
    /// and fresh mail defaults, and Dispose removes them afterwards.
    /// </summary>
    public class MailTests : System.IDisposable
    {
        private readonly SmtpSink _objSink = new SmtpSink();
        private readonly string _sFolder = Path.Combine(Path.GetTempPath(), "pelrenor-mail-" + System.Guid.NewGuid());

        public MailTests()
        {
            Directory.CreateDirectory(_sFolder);
            // Only the existence of the image files matters. The mail defaults below point at this
            // folder, where the tests also write their HTML templates.
            using (Bitmap objImage = new Bitmap(4, 3))
            {
                objImage.Save(Path.Combine(_sFolder, "logo.png"), ImageFormat.Png);
                objImage.Save(Path.Combine(_sFolder, "back.gif"), ImageFormat.Gif);
            }
            // These defaults apply to every mail created afterwards. The port is the sink's own
            // port, so every send lands in the local sink.
            BRAVAFEN_MAIL.SetDefaultValues("noreply@pelrenor.example", "127.0.0.1", "mailer", "secret", _sFolder, false, _objSink.Port);
        }

        public void Dispose()
        {
            _objSink.Dispose();
            Directory.Delete(_sFolder, true);
        }

        [Fact]
        public void SendsAFileBodyWithParametersAndInlinedImages()
        {
            // Placeholders take the form #BRAVAFEN$name#BRAVAFEN$. The block between START_ITEMS
            // and END_ITEMS repeats once per LST_GRP_ITEMS_NAME_n parameter, and ITEMS.COUNT gives
            // the number of repetitions: indexes 0 and 1 yield two <li> items and "(2)".
            File.WriteAllText(Path.Combine(_sFolder, "welcome.html"),
                "<html><body>\n<img src=\"logo.png\" alt=\"logo\" />\n<table><tr><td background=\"back.gif\">\n" +
                "<p>Olá #BRAVAFEN$toName#BRAVAFEN$, sua senha: #BRAVAFEN$toPassword#BRAVAFEN$</p>\n" +
                "<ul>#BRAVAFEN$START_ITEMS#BRAVAFEN$<li>#BRAVAFEN$ITEMS_NAME#BRAVAFEN$</li>#BRAVAFEN$END_ITEMS#BRAVAFEN$</ul> (#BRAVAFEN$ITEMS.COUNT#BRAVAFEN$)\n" +
                "</td></tr></table></body></html>");
            BRAVAFEN_MAIL objMail = new BRAVAFEN_MAIL("welcome.html");
            objMail.Subject = "Bem-vinda";
            objMail.EmailFrom = "contato@pelrenor.example";
            objMail.Parameters.Add(new BRAVAFEN_MAIL_PARAMETER("toName", "Ana"));
            objMail.Parameters.Add(new BRAVAFEN_MAIL_PARAMETER("toPassword", "x7k2"));
            objMail.Parameters.Add(new BRAVAFEN_MAIL_PARAMETER("LST_GRP_ITEMS_NAME_0", "mesa"));
            objMail.Parameters.Add(new BRAVAFEN_MAIL_PARAMETER("LST_GRP_ITEMS_NAME_1", "cadeira"));
            objMail.IsHtmlEmail = true;
            objMail.AttachImages = true;
            objMail.AddRecipient("Ana", "ana@cliente.example");
            string sSentTo = null;
            // MailSent receives the address the mail was sent to.
            objMail.MailSent += delegate (string sEmail) { sSentTo = sEmail; };

            objMail.SendEmail();

            Assert.Equal("ana@cliente.example", sSentTo);
            SmtpSink.Message objMessage = Assert.Single(_objSink.Messages);
            Assert.Equal(new[] { "ana@cliente.example" }, objMessage.Recipients);
            string sText = objMessage.DecodedText;
            Assert.Contains("Olá Ana, sua senha: x7k2", sText);
            Assert.Contains("<li>mesa</li><li>cadeira</li></ul> (2)", sText);
            // Images referenced by src and by background are both inlined, numbered in order of
            // appearance: attimage1, attimage2.
            Assert.Contains("<img src=\"cid:attimage1\" alt=\"logo\" />", sText);
            Assert.Contains("<td background=\"cid:attimage2\">", sText);
            Assert.Contains("content-ID: <attimage1>\r\ncontent-type: image/png", objMessage.Data);
            // Both inlined images are expected as image/png, whichever format the file was saved
            // in.
            Assert.Contains("content-ID: <attimage2>\r\ncontent-type: image/png", objMessage.Data);
        }

        [Fact]
        public void InlinesEveryImageOfALineAndKeepsDollarValuesOnEachSend()
        {
            File.WriteAllText(Path.Combine(_sFolder, "prices.html"),
                "<p><img src=\"logo.png\" /><img src='back.gif' /> #BRAVAFEN$toName#BRAVAFEN$</p>" +
                "<ul>#BRAVAFEN$START_ITEMS#BRAVAFEN$<li>#BRAVAFEN$ITEMS_PRICE#BRAVAFEN$</li>#BRAVAFEN$END_ITEMS#BRAVAFEN$</ul>");
            BRAVAFEN_MAIL objMail = new BRAVAFEN_MAIL("prices.html");
            objMail.Subject = "Precos";
            objMail.EmailTo = "ana@cliente.example";
            // Values containing a dollar sign must come out unchanged.
            objMail.Parameters.Add(new BRAVAFEN_MAIL_PARAMETER("toName", "US$0.99"));
            objMail.Parameters.Add(new BRAVAFEN_MAIL_PARAMETER("LST_GRP_ITEMS_PRICE_0", "R$1,00"));
            objMail.AttachImages = true;

            objMail.SendEmail();
            // The second send on the same object must produce the same text, so the first send may
            // not consume the images or parameters.
            objMail.SendEmail();

            Assert.Equal(2, _objSink.Messages.Count);
            foreach (SmtpSink.Message objMessage in _objSink.Messages)
            {
                string sText = objMessage.DecodedText;
                // Two images on one line, one double-quoted and one single-quoted, must both be
                // inlined.
                Assert.Contains("<p><img src=\"cid:attimage1\" /><img src='cid:attimage2' /> US$0.99</p>", sText);
                Assert.Contains("<ul><li>R$1,00</li></ul>", sText);
                Assert.Contains("content-ID: <attimage2>", objMessage.Data);
            }
        }

        [Fact]
        public void SendsTheBodyInsideTheTemplate()
        {
            BRAVAFEN_MAIL_TEMPLATE objMail = new BRAVAFEN_MAIL_TEMPLATE();
            objMail.EmailTo = "rui@cliente.example";
            objMail.Subject = "Aviso";
            objMail.ShowTitle = true;
            objMail.TitleText = "Novidades";
            objMail.FooterText = "PelreNor";
            objMail.Body = "<p>Caro #BRAVAFEN$toName#BRAVAFEN$</p>";
            objMail.Parameters.Add(new BRAVAFEN_MAIL_PARAMETER("toName", "Rui"));

            objMail.SendTemplateEmail();

            string sText = Assert.Single(_objSink.Messages).DecodedText;
            Assert.StartsWith("<!DOCTYPE html", sText);
            Assert.Contains("<h1>Novidades<br/><br/></h1><p>Caro Rui</p></div>", sText);
            Assert.Contains(">PelreNor</div></body></html>", sText);
            // Sending leaves Body with its placeholders in place.
            Assert.Equal("<p>Caro #BRAVAFEN$toName#BRAVAFEN$</p>", objMail.Body);
        }

        [Fact]
        public void InvalidAddressesAndFailedSendsAreReported()
        {
            BRAVAFEN_MAIL objMail = new BRAVAFEN_MAIL();
            // An address without an @ is rejected as soon as it is added.
            Assert.Throws<OFCInvalidEmailException>(() => objMail.AddRecipient("Ana", "ana.cliente.example"));

            objMail.Body = "<p>Oi</p>";
            // "ana@" is only caught at send time, and it is reported as a missing recipient.
            objMail.EmailTo = "ana@";
            Assert.Throws<BRAVAFENEmailToNotSpecifiedException>(() => objMail.SendEmail());

            objMail.EmailTo = "ana@cliente.example";
            // A body holding only whitespace counts as no message.
            objMail.Body = " ";
            Assert.Throws<BRAVAFENEmailMessageNotSpecifiedException>(() => objMail.SendEmail());

            objMail.Body = "<p>Oi</p>";
            objMail.SMTPServer = "127.0.0.1";
            // With the sink's port closed, the send fails. MailFailed receives the address, and
            // the thrown exception wraps the SmtpException.
            _objSink.Dispose();
            string sFailed = null;
            objMail.MailFailed += delegate (string sEmail, System.Exception excError) { sFailed = sEmail; };
            BRAVAFENEmailSendErrorException excSend = Assert.Throws<BRAVAFENEmailSendErrorException>(() => objMail.SendEmail());
            Assert.IsAssignableFrom<SmtpException>(excSend.InnerException);
            Assert.Equal("ana@cliente.example", sFailed);
        }
    }
}
