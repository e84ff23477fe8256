/*
 * Three enums of plumbing item classes, each member carrying Portuguese display text in a
 * DescriptionAttribute that UI code can show instead of the member name. CategoryEnum members are
 * distinct single bits, EquipmentType numbers its fixtures consecutively from 0x01 to 0x1A, and
 * AccessoryType has a single member at zero.
 */
using System.ComponentModel;

namespace PELRIMEX.Controller.Interface.Plumbing.Services
{
	/// <summary>
	/// Values double from 0x01 to 0x10, so each category is one bit; NONE is 0x01 rather than zero,
	/// so a value of 0 matches no member.
	/// </summary>
	public enum CategoryEnum
	{
		[Description("Sem categoria")]
		NONE		= 0x01,
		[Description("Tubos")]
		PIPE		= 0x02,
		[Description("Conexões")]
		FITTING		= 0x04,
		[Description("Equipamentos")]
		EQUIPMENT	= 0x08,
		[Description("Acessórios")]
		ACCESSORY	= 0x10
	}
	
	/// <summary>
	/// Values run consecutively from 0x01 with no gaps, so each identifies one kind and they cannot
	/// be combined as bits the way CategoryEnum values can.
	/// </summary>
	public enum EquipmentType
	{
		[Description("Bacia Sanitária - Caixa de Descarga")]
		WATERSHEDTANKFLUSH	 = 0x01,
		[Description("Bacia Sanitária - Válvula de Descarga")]
		WATERSHEDVALVE		= 0x02,
		[Description("Banheira")]
		BATHTUBE			= 0x03,
		[Description("Bebedouro")]
		FOUNTAIN			= 0x04,
		[Description("Bidê")]
		BIDET				= 0x05,
		[Description("Chuveiro de Residência")]
		HOMESHOWER			= 0x06,
		[Description("Chuveiro Coletivo")]
		GENERICSHOWER		= 0x07,
		[Description("Lavatório de Residência")]
		HOMESINK			= 0x08,
		[Description("Lavatório Geral")]
		GENERICSINK			= 0x09,
		[Description("Mictório - Válvula de Descarga")]
		URINALVALVE			= 0x0A,
		[Description("Mictório - Caixa de Descarga")]
		URINALTANKFLUSH		= 0x0B,
		[Description("Mictório - Descarga Automática")]
		URINALAUTOFLUSH		= 0x0C,
		[Description("Pia de Residência")]
		HOMEKITCHENSINK		= 0x0D,
		[Description("Pia de Cozinha Industrial - Preparação")]
		INDUSTRIALSINK		= 0x0E,
		[Description("Pia de Cozinha Industrial - Lavagem de Panelas")]
		INDUSTRIALPOTSINK	= 0x0F,
		[Description("Pia de despejo ou tanque de lavar roupas")]
		LAUNDRYTANK			= 0x10,
		[Description("Máquina de Lavar Louças")]
		DISHWASHER			= 0x11,
		[Description("Máquina de Lavar Roupas")]
		LAUNDRYMACHINE		= 0x12,
		[Description("Torneira de Lavagem geral ou Jardim")]
		GARDENTAP			= 0x13,
		[Description("Ralo de Chuveiro Residencial")]
		SHOWERDRAIN			= 0x14,
		[Description("Caixa d'Água")]
		WATERTANK			= 0x15,
		[Description("Mictório Calha Metro")]
		URINALCHUTE			= 0x16,
		[Description("Ducha Higienica")]
		HYGIENICSHOWER		= 0x17,
		[Description("Aquecedor")]
		WATERHEATER			= 0x18,
		[Description("Pressurizador")]
		PRESSURIZER			= 0x19,
		[Description("Torneira Elétrica")]
		ELECTRICTAP			= 0x1A
	}
	
	public enum AccessoryType
	{
		[Description("Outros")]
		OTHERS		 = 0x00
	}
}
