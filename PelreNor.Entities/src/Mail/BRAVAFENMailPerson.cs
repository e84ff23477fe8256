using System;
using System.Text;
using System.Net.Mail;

namespace PelreNor.Entities.Mail
{
    /// <summary>
    /// Classe responsável por definir uma pessoa na interação com email.
    /// </summary>
    internal class BRAVAFENMailPerson
    {
        #region PROPERTYS
        private string _sName;
        private string _sEmail;
        private string _sFormattedEmail;
        #endregion

        #region CONSTRUCTORS

        /// <summary>
        /// Construtor da classe email person.
        /// </summary>
        /// <param name="sName - campo que contém o nome do contato ou usuário do email."></param>
        /// <param name="sEmail - campo que contém o email."></param>
        public BRAVAFENMailPerson(String sName, String sEmail)
        {
            // Validation runs before any field is set, so an invalid address throws and no
            // half-built instance escapes.
            CheckEmail(sEmail);
            _sName = sName;
            _sEmail = sEmail;
            _sFormattedEmail = GetMailFormatted(sName, sEmail);
        }

        /// <summary>
        /// Construtor da classe email person.
        /// </summary>
        /// <param name="sEmail - campo que contém o email."></param>
        public BRAVAFENMailPerson(String sEmail)
        {
            CheckEmail(sEmail);
            _sName = "";
            _sEmail = sEmail;
            _sFormattedEmail = GetMailFormatted(sEmail, sEmail);
        }

        #endregion

        #region METHOD
        private void CheckEmail(String sEmail)
        {
            if (!PelreNor.Utilities.Text.BRAVAFENText.IsValidEmail(sEmail))
            {
                throw new PelreNor.Exception.OFCInvalidEmailException();
            }
        }

        /// <summary>
        /// Método responsável por formatar o email para informar o nome e email.
        /// </summary>
        /// <param name="sName - campo que contém o nome."></param>
        /// <param name="sEmail - campo email."></param>
        /// <returns>string formatada com o nome e email informado.</returns>
        private String GetMailFormatted(String sName, String sEmail)
        {
            // Produces "Name <address>"; an empty name yields " <address>" with a leading space.
            return String.Format("{0} <{1}>", sName, sEmail);
        }

        /// <summary>
        /// Método que retorna o MailAddress.
        /// </summary>
        /// <returns>MailAddress.</returns>
        public MailAddress GetMailAddress()
        {
            // UTF8 is passed as the display-name encoding so non-ASCII names survive in the
            // header.
            return new MailAddress(_sEmail, _sName, System.Text.Encoding.UTF8);
        }

        #endregion

        #region GET

        public string FormattedEmail
        {
            get { return _sFormattedEmail; }
        }

        public string Name
        {
            get { return _sName; }
        }

        public string Email
        {
            get { return _sEmail; }
        }

        #endregion
    }
}
