/*
 * Defines the plumbing enums; each member carries a Portuguese display label in a
 * System.ComponentModel Description attribute, which reflection can read at run time, while the
 * numeric value stays the member's identity. FittingType codes fittings in the 100s, NoneType has
 * a single zero member, and PipeType separates rigid from flexible pipe.
 */
namespace PELRIMEX.Controller.Interface.Plumbing.Services
{
    using System.ComponentModel;

    public enum FittingType
    {
        [Description("Joelho 90")]
        ELBOW90 = 100,
        [Description("Joelho 45")]
        ELBOW45 = 101,
        [Description("Curva 90")]
        BEND90 = 102,
        [Description("Curva 45")]
        BEND45 = 103,
        [Description("Tê")]
        TEE = 104,
        [Description("Cruzeta")]
        CROSSING = 105,
        [Description("Junção")]
        BRANCH = 106,
        [Description("Cap")]
        CAP = 107,
        [Description("Luva")]
        SLEEVE = 108,
        [Description("União")]
        UNION = 109,
        [Description("Bucha")]
        BRASS = 110,
        [Description("Registro de Esfera")]
        BALLVALVE = 111,
        [Description("Registro de Gaveta")]
        CHECKVALVE = 112,
        [Description("Registro Ângulo")]
        ANGLEVALVE = 113,
        [Description("Caixa Sifonada")]
        USHAPEDBOX = 114,
        [Description("Registro de Pressão")]
        PRESSVALVE = 115,
        [Description("Plug")]
        PLUG = 116,
        [Description("Curva")]
        BEND = 117,
        [Description("Redução")]
        REDUCTION = 118,
        [Description("Caixas Múltiplas")]
        SEWAGEBOX = 119,
        /// <summary>
        /// Numbering jumps from 119 to 123 here, so 120 to 122 name no member. Casting one of those
        /// integers to FittingType still succeeds, but Enum.IsDefined returns false for it.
        /// </summary>
        [Description("Registro Globo")]
        GLOBEVALVE = 123,
        [Description("Válvula de Retenção")]
        RETENTIONVALVE = 124,
        [Description("Válvula de Sucção")]
        SUCTIONVALVE = 125,
        [Description("Válvula")]
        VALVE = 126,
        [Description("Válvula de Descarga")]
        DISCHARGEVALVE = 127,
        [Description("Adaptadores")]
        ADAPTERS = 128,
        [Description("Flange")]
        FLANGE = 129,
        [Description("Nípel")]
        NIPPLE = 130,
        [Description("Curva 87")]
        BEND87 = 131,
        [Description("Conector")]
        CONNECTOR = 132,
        [Description("Distribuidor")]
        DISTRIBUTOR = 133,
        [Description("Junta")]
        JOIN = 134,
        [Description("Valvula")]
        GENERICVALVE = 135,
        [Description("Ventilação")]
        VENTILATION = 136,
        [Description("Prolongamento")]
        EXTENDER = 137,
    }

    /// <summary>
    /// Separate from the NoneType in PELRIMEX.Controller.Interface.Services, which has the same
    /// name and value. Files that import both namespaces must qualify the name.
    /// </summary>
    public enum NoneType
    {
        /// <summary>
        /// With value 0 this is the default of the type, so an unassigned NoneType field already
        /// reads as NONE.
        /// </summary>
        [Description("Sem categoria")]
        NONE = 0
    }

    /// <summary>
    /// Members start at 1, so default(PipeType) is 0, which is neither RIGID nor FLEXIBLE.
    /// </summary>
    public enum PipeType
    {
        [Description("Rígido")]
        RIGID = 1,
        [Description("Flexível")]
        FLEXIBLE = 2,
    }
}
