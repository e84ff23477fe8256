namespace ZenleRix.Auditorium.CalculadorAuditorio
{
    /// <summary>
    /// Content of a binary tree node; it decides where another content goes relative to it.
    /// </summary>
    public interface IConteudoNodo
    {
        ComparacaoConteudoNodo comparar(IConteudoNodo oConteudo);
    }
}
