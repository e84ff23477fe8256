/*
 * Lists the building kinds for the evictions contribution, from residences of three standards
 * through hotels, workplaces, schools, food service and venues to public toilets; labels are
 * Portuguese Description text.
 */
using System.ComponentModel;

namespace PELRIMEX.MEP.Interface.Calculation.SewageDisposal.Model
{
    public enum EvictionsContributionType
    {
        /// <summary>
        /// The three residence grades come first, from high to low, and take the values 0 to 2.
        /// </summary>
        [Description("Residência padrão alto")]
        HIGH_STANDARD_RESIDENCE,
        [Description("Residência padrão médio")]
        MEAN_STANDARD_RESIDENCE,
        [Description("Residência padrão baixo")]
        LOW_STANDARD_RESIDENCE,
        /// <summary>
        /// The hotel label excludes laundry and kitchen.
        /// </summary>
        [Description("Hotel (exceto lavanderia e cozinha)")]
        HOTEL,
        [Description("Alojamento provisório")]
        ACCOMMODATION,
        [Description("Fabrica em geral")]
        FACTORY,
        [Description("Escritório")]
        OFFICE,
        [Description("Edifícios públicos ou comerciais")]
        PUBLIC_BUILDING,
        [Description("Escolas (externatos) e locais de longa permanência")]
        SCHOOL,
        [Description("Bares")]
        BAR,
        [Description("Restaurantes e similares")]
        RESTAURANT,
        [Description("Cinemas, teatros, e locais de curta permanência")]
        CINEMA,
        [Description("Sanitários públicos de acesso aberto ao público")]
        PUBLIC_BATHROOM
    }
}
