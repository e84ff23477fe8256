/*
 * Defines the electrical catalogue enums: CategoryEnum names the broad item groups, the other
 * enums list subtypes, and each member carries a Portuguese display label in a Description
 * attribute. From ConduitType to WireInsulationVoltage each enum owns its own block of hundreds
 * (101–199 for conduit, 201–299 for wires and cables, and so on up to 1301 for insulation
 * voltage), so their integer codes don't collide within this namespace. The blocks follow the
 * order of CategoryEnum's members from CONDUIT to PLATE and skip the 900s. Most subtype enums end
 * with an OTHER member at the top of their block, such as 199 or 899.
 */
namespace PELRIMEX.Controller.Interface.Services
{
    using System.ComponentModel;

    /// <summary>
    /// Values 2 and 3 are unused and OTHER sits at 99, so BoxType codes stay below 101, where
    /// ConduitType begins.
    /// </summary>
    public enum BoxType
    {
        [Description("Embutir")]
        EMBED = 1,
        [Description("Sobrepor")]
        OVERLOAD = 4,
        [Description("Piso")]
        FLOOR = 5,
        [Description("Estanque")]
        ESTANQUE = 6,
        [Description("Outras")]
        OTHER = 99
    }

    /// <summary>
    /// Each member is a distinct power of two, so categories can be OR-ed into one value and tested
    /// with HasFlag; for example, BOXES | CONDUIT = 2 | 4 = 6. There is no Flags attribute, so
    /// ToString on that combination returns 6 rather than member names. NONE is 1, not 0, so it is
    /// a bit of its own, and default(CategoryEnum) names no member.
    /// </summary>
    public enum CategoryEnum
    {
        [Description("Sem categoria")]
        NONE = 1, // Nenhum
        [Description("Caixas de passagem")]
        BOXES = 2, // Caixas de passagem
        [Description("Eletrodutos")]
        CONDUIT = 4, // Eletrodutos
        [Description("Fios ou cabos")]
        WIRES_AND_CABLES = 8, // Fios ou cabos
        [Description("Iluminação")]
        LIGHTING = 16, // Iluminação
        [Description("Interruptores")]
        SWITCH = 32, // Interruptores
        [Description("Lâmpadas")]
        LAMPS = 64, // Lâmpadas
        [Description("Tomadas")]
        SOCKET = 128, // Tomadas
        [Description("Proteção")]
        PROTECTION = 256, // Proteção
        [Description("Quadros")]
        PANEL = 512, // Quadros
        [Description("Reatores")]
        REACTOR = 1024, // Reatores
        [Description("Placas ou espelhos")]
        PLATE = 2048, // Placas ou espelhos
    }

    public enum ConduitType
    {
        [Description("Flexível Corrugado")]
        FLEXIBLE_CRIMPED = 101,
        [Description("Rígido PVC")]
        FLEXIBLE_PVC = 102,
        [Description("Rígido FG")]
        INTEGRAL_RIGID = 103,
        [Description("Acessório - Bucha ou Arruela")]
        BUSH_AND_WASHER = 104,
        [Description("Acessório - Porca")]
        SCREW = 105,
        [Description("Outras")]
        OTHER = 199
    }

    public enum LampType
    {
        [Description("Fluorescente")]
        FLUORESCENT = 501,
        [Description("Incandescente")]
        INCANDESCENT = 502,
        [Description("Vapor metálico")]
        METAL_VAPOR = 503,
        [Description("Vapor de mercúrio")]
        METAL_MERCURY = 504,
        [Description("Vapor de sódio")]
        METAL_SODIUM = 505,
        [Description("Halógena")]
        HALOGEN = 506,
        [Description("LED")]
        LED = 507,
        [Description("Mista")]
        MIXED = 508,
        [Description("Dicróica")]
        DICROIC = 509,
        [Description("Outras")]
        OTHER = 599
    }

    /// <summary>
    /// The lamp count is encoded by offset: EMBED to EMBED_4 are 301–304 and OVERLOAD to OVERLOAD_4
    /// are 305–308. Within each group the count is the value minus 300 or minus 304, so OVERLOAD_3
    /// is 307 − 304 = 3.
    /// </summary>
    public enum LightingType
    {
        [Description("Embutir p/ 1 lâmpada")]
        EMBED = 301,
        [Description("Embutir p/ 2 lâmpadas")]
        EMBED_2 = 302,
        [Description("Embutir p/ 3 lâmpadas")]
        EMBED_3 = 303,
        [Description("Embutir p/ 4 lâmpadas")]
        EMBED_4 = 304,
        [Description("Sobrepor p/ 1 lâmpada")]
        OVERLOAD = 305,
        [Description("Sobrepor p/ 2 lâmpadas")]
        OVERLOAD_2 = 306,
        [Description("Sobrepor p/ 3 lâmpadas")]
        OVERLOAD_3 = 307,
        [Description("Sobrepor p/ 4 lâmpadas")]
        OVERLOAD_4 = 308,
        [Description("Pendente")]
        PENDING = 309,
        [Description("Arandela")]
        SCONCE = 310,
        [Description("Externa")]
        EXTERN = 311,
        [Description("Industrial")]
        INDUSTRIAL = 312,
        [Description("Outros")]
        OTHER = 399
    }

    /// <summary>
    /// This has the same name and zero value as the NoneType in the plumbing namespace but is a
    /// separate type, so the two can't be compared without a cast. The value 0 makes NONE the
    /// default.
    /// </summary>
    public enum NoneType
    {
        [Description("Sem categoria")]
        NONE = 0
    }

    public enum PanelType
    {
        [Description("Distruição")]
        DISTRIBUCTION = 801,
        [Description("Medição")]
        MEASUREMENT = 802,
        [Description("Telefonia, rede e TV")]
        PHONE_NETWORK_TV = 803,
        [Description("Outros")]
        OTHER = 899
    }

    /// <summary>
    /// C# identifiers can't begin with a digit, hence the leading underscore. The escaped quotes in
    /// the labels produce inch marks, giving labels such as 4"x2".
    /// </summary>
    public enum PlateType
    {
        [Description("4\"x2\"")]
        _4_X_2 = 1101,
        [Description("4\"x4\"")]
        _4_X_4 = 1102,
        [Description("Redonda")]
        ROUND = 1103,
        [Description("Outros")]
        OTHER = 1199
    }

    public enum ProtectionType
    {
        [Description("Dispositivo DR")]
        DR_DEVICE = 701,
        [Description("Disjuntor DR")]
        DR_BREAKER = 702,
        [Description("Dispositivo de proteção contra surtos - DPS")]
        DEAF_DEVICE_PROTECTION = 703,
        [Description("Mini Disjuntores (MCB) - IEC")]
        MINI_BREAKER = 704,
        [Description("Interruptor DR")]
        DR_SWITCH = 705,
        [Description("Outros")]
        OTHER = 799
    }

    public enum ReactorType
    {
        [Description("Eletrônico")]
        ELETRONIC = 1001,
        [Description("Transformador")]
        TRANSFORMER = 1002,
        [Description("Eletromagnético")]
        ELETROMAGNETIC = 1003,
        [Description("Descarga")]
        DISCHARGE = 1004,
        [Description("Outros")]
        OTHER = 1099
    }

    public enum SocketType
    {
        [Description("Padrão")]
        UNIVERSAL_OUTLET = 601,
        [Description("Piso")]
        FLOOR = 602,
        [Description("Identificação")]
        IDENTIFICATION = 603,
        [Description("Conjunto montado")]
        ASSEMBLED = 604,
        [Description("Campainha")]
        RINGER = 605,
        [Description("Outros")]
        OTHER = 699
    }

    public enum SwitchType
    {
        [Description("Simples")]
        SIMPLE = 401,
        [Description("Paralelo")]
        PARALLEL = 402,
        [Description("Intermediário")]
        INTERMEDIATE = 403,
        [Description("Bipolar simples")]
        SIMPLE_BIPOLAR = 404,
        [Description("Bipolar paralelo")]
        PARALLEL_BIPOLAR = 405,
        [Description("Bipolar intermediário")]
        INTERMIDIATE_BIPOLAR = 406,
        [Description("Pulsador")]
        PULSER = 407,
        [Description("Minuteria")]
        MINUTERIA = 408,
        [Description("Variador")]
        VARIATOR = 409,
        [Description("Sensor")]
        SENSOR = 410,
        [Description("Outros")]
        OTHER = 499
    }

    public enum WireAndCableType
    {
        [Description("Fio de Cobre Nú")]
        BARE_COPPER_WIRE = 201,
        [Description("Fio Sólido Nú")]
        BARE_SOLID_WIRE = 202,
        [Description("Fio de Cobre com Isolamento")]
        COPPER_WIRE_WITH_INSULATION = 203,
        [Description("Cabo de Cobre com Isolamento")]
        COPPER_CABLE_WITH_INSULATION = 204,
        [Description("Cabo PP com Isolamento")]
        PP_PIPE_WITH_INSULATION = 205,
        [Description("Outros")]
        OTHER = 299
    }

    /// <summary>
    /// Unlike the other subtype enums, this block starts at 1200 itself with WIRE_CLASS_NONE.
    /// Classes 1 to 6 map to 1201–1206 by adding the class number to 1200.
    /// </summary>
    public enum WireClass
    {
        [Description("Nenhuma")]
        WIRE_CLASS_NONE = 1200,
        [Description("Classe 1")]
        WIRE_CLASS_1 = 1201,
        [Description("Classe 2")]
        WIRE_CLASS_2 = 1202,
        [Description("Classe 3")]
        WIRE_CLASS_3 = 1203,
        [Description("Classe 4")]
        WIRE_CLASS_4 = 1204,
        [Description("Classe 5")]
        WIRE_CLASS_5 = 1205,
        [Description("Classe 6")]
        WIRE_CLASS_6 = 1206,
    }

    /// <summary>
    /// Member names spell both voltages in volts while the labels use the shortened form; for
    /// example, the label 0.6/1kv becomes 600_1000 in the name. There is no OTHER member, so only
    /// these four ratings have names.
    /// </summary>
    public enum WireInsulationVoltage
    {
        [Description("450/750v")]
        WIRE_INSULATION_VOLTAGE_450_750 = 1301,
        [Description("0.6/1kv")]
        WIRE_INSULATION_VOLTAGE_600_1000 = 1302,
        [Description("1.0/1.5kv")]
        WIRE_INSULATION_VOLTAGE_1000_1500 = 1303,
        [Description("1.0/2.0kv")]
        WIRE_INSULATION_VOLTAGE_1000_2000 = 1304,
    }
}
