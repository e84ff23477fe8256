using System;
using System.Text.RegularExpressions;

namespace PelreNor.Entities.Mail
{
    /// <summary>
    /// Classe responsável por conter os itens para serem subistituido em um email.
    /// </summary>
    public class BRAVAFEN_MAIL_PARAMETER
    {
        #region PROPERTYS
        private String _sKey;
        private String _sValue;
        private Regex _objRegex;
        #endregion

        #region GET/SET
        /// <summary>
        /// This constructor leaves the key and regex null; ReplaceParameterValues then returns text
        /// unchanged only because the value is also null.
        /// </summary>
        public BRAVAFEN_MAIL_PARAMETER()
        {
            
        }

        public BRAVAFEN_MAIL_PARAMETER(string sKey, string sValue)
        {
            _sKey = sKey;
            _sValue = sValue;

            const string sSeparador = "#BRAVAFEN\\$";

            // Marker is "#BRAVAFEN$KEY#BRAVAFEN$", matched ignoring case; the key is not
            // regex-escaped.
            _objRegex = new Regex(sSeparador + _sKey + sSeparador, RegexOptions.IgnoreCase);
        }

        public string Key
        {
            get { return _sKey; }
        }

        public string Value
        {
            get { return _sValue; }
        }
        #endregion

        #region METHOD

        /// <summary>
        /// método responsável pôr substituir os valores do parâmetro para o valor que será enviado na mensagem.
        /// </summary>
        /// <param name="sText"></param>
        /// <returns></returns>
        public string ReplaceParameterValues(String sText)
        {
            // A null value leaves the markers in place; otherwise the trimmed value is used as
            // literal text, "$" sequences included.
            return _sValue != null ? _objRegex.Replace(sText, objMatch => _sValue.Trim()) : sText;
        }
     
        /// <summary>
        /// Este método é responsável pôr indentificar quando a chave dos parâmetros são iguais.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            // A direct cast, so a non-parameter argument throws InvalidCastException instead of
            // returning false.
            BRAVAFEN_MAIL_PARAMETER objParameters = (BRAVAFEN_MAIL_PARAMETER)obj;

            // Equality is by key only, matching GetHashCode; the value is ignored.
            return objParameters != null && _sKey.Equals(objParameters.Key);
        }

        /// <summary>
        /// Método responsável pôr gerar o hashcode a partir da chave.
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            return _sKey != null ? _sKey.GetHashCode() : 0;
        }
        #endregion
    }
}
