namespace ZenleRix.Auditorium.Model
{
    /// <summary>
    /// What a chair block or accessory carries: nothing, the seat identification, the lighting or
    /// both. The ID_ values mark an accessory that also carries the chair number.
    /// </summary>
    public enum ConfigBlock
    {
        None,
        Iluminate,
        Identification,
        Ilum_Ident,
        ID_None,
        ID_Iluminate,
        ID_Identification,
        ID_Ilum_Ident
    }
}
