namespace PelreNor.Entities.Mail
{
    /// <summary>
    /// Classe responsável pôr um parâmetro unico.
    /// </summary>
    internal class SingleParameter : IMailParamenter
    {
        #region METHOD

        private BRAVAFEN_MAIL_PARAMETER _objParam;

        /// <summary>
        /// Construtor responsável por criar a instancia do parâmetro com um identificador.
        /// </summary>
        /// <param name="sKey"></param>
        /// <param name="objParam"></param>
        public SingleParameter(string sKey, BRAVAFEN_MAIL_PARAMETER objParam)
        {
            // The given key overrides the wrapped parameter's own key, which still decides what
            // marker is replaced.
            _objParam = objParam;
            Key = sKey;
        }

        /// <summary>
        /// Construtor responsável por criar uma instancia de parâmetro.
        /// </summary>
        /// <param name="objParam"></param>
        public SingleParameter(BRAVAFEN_MAIL_PARAMETER objParam)
        {
            _objParam = objParam;
            // The wrapped parameter must not be null here, since its Key is read.
            Key = _objParam.Key;
        }

        /// <summary>
        /// Método que realizará a substituição do parâmetro para o texto passado.
        /// </summary>
        /// <param name="sText"></param>
        /// <returns></returns>
        public string Replace(string sText)
        {
            // Replacement is delegated entirely to the wrapped parameter.
            return _objParam.ReplaceParameterValues(sText);
        }

        #endregion

        #region PROPERTY

        public string Key { get; private set; }

        #endregion
        
    }
}
