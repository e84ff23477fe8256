namespace PelreNor.Entities.Mail
{
    /// <summary>
    /// interface com o molde de um parâmetro.
    /// </summary>
    public interface IMailParamenter
    {
        /// <summary>
        /// Returns the text with this parameter's markers replaced.
        /// </summary>
        string Replace(string sText);

        /// <summary>
        /// indentificador do item.
        /// </summary>
        string Key { get; }
    }
}
