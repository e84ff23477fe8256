namespace ZenleRix.Auditorium.CalculadorAuditorio
{
    /// <summary>
    /// Where a new node goes relative to the node it is compared with.
    /// </summary>
    public enum ComparacaoConteudoNodo
    {
        ACIMA,
        DIREITA,
        ESQUERDA,
        IGUAL,
        SEM_CONTEXTO
    }
}
