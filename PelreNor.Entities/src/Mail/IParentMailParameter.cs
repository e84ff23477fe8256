namespace PelreNor.Entities.Mail
{
    /// <summary>
    /// Define um parâmetro pai de parâmetros.
    /// </summary>
    internal interface IParentMailParameter
    {
        /// <summary>
        /// Método que define o parâmetros.
        /// </summary>
        /// <param name="objParam"></param>
        void AddParam(IMailParamenter objParam);

        /// <summary>
        /// método que define o parâmetro por uma chave.
        /// </summary>
        /// <param name="sKey"></param>
        /// <returns></returns>
        IMailParamenter GetParam(string sKey);
    }
}
