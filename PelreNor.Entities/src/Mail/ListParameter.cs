using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

namespace PelreNor.Entities.Mail
{
    /// <summary>
    /// Classe responsável por conter uma lista de parâmetros para serem repetidos e automaticamente substituidos.
    /// </summary>
    internal class ListParameter : IMailParamenter, IParentMailParameter
    {
        #region METHOD

        private string _sStartDelimiter;
        private string _sEndDelimiter;
        private SortedList<String, IMailParamenter> _lstParameters;
        private Regex _objRegex;

        /// <summary>
        /// construtor que cria uma instancia de list parameter.
        /// </summary>
        /// <param name="sKey"></param>
        public ListParameter(string sKey)
        {
            Key = sKey;

            _lstParameters = new SortedList<String, IMailParamenter>();

            // The backslash escapes "$" for the regex, so the marker text in a message is
            // literally "#BRAVAFEN$".
            const string sSeparador = "#BRAVAFEN\\$";

            _sStartDelimiter = "#BRAVAFEN\\$START_" + Key + sSeparador;
            _sEndDelimiter = "#BRAVAFEN\\$END_" + Key + sSeparador;
            // The key is put into the pattern unescaped, so regex characters in it change the
            // match. The block group is greedy and Singleline lets it span lines, so with several
            // START/END pairs it runs from the first start to the last end.
            _objRegex = new Regex("(" + _sStartDelimiter + ")(?<block>.*)(" + _sEndDelimiter + ")", RegexOptions.IgnoreCase | RegexOptions.Singleline);
        }

        /// <summary>
        /// Método que realiza a substituição no texto.
        /// </summary>
        /// <param name="sText"></param>
        /// <returns></returns>
        public string Replace(string sText)
        {
            // With no match the block is empty, so every item appends nothing.
            var sBlockValue = _objRegex.Match(sText).Groups["block"].Value;

            var sBlockSubstitute = new StringBuilder();

            // SortedList enumerates by key, so repeated blocks come out in key order, not
            // insertion order.
            foreach (KeyValuePair<string, IMailParamenter> objItem in _lstParameters)
            {
                sBlockSubstitute.Append(objItem.Value.Replace(sBlockValue));
            }

            // Only the matched START..END span is replaced by the concatenated copies; the rest of
            // the text is kept.
            var sText1 = _objRegex.Replace(sText, objMatch => sBlockSubstitute.ToString());

            // Also fills the "KEY.COUNT" marker with the item count, e.g. three items give "3".
            BRAVAFEN_MAIL_PARAMETER param = new BRAVAFEN_MAIL_PARAMETER(Key + ".COUNT", _lstParameters.Count.ToString());

            return param.ReplaceParameterValues(sText1);
        }

        public void AddParam(IMailParamenter objParam)
        {
            // SortedList.Add throws on a duplicate key, so each item key must be unique within the
            // list.
            _lstParameters.Add(objParam.Key, objParam);
        }

        public IMailParamenter GetParam(string sKey)
        {
            if (!_lstParameters.ContainsKey(sKey))
                return null;

            return _lstParameters[sKey];
        }

        #endregion

        #region PROPERTY

        public string Key { get; private set; }

        #endregion

    }
}
