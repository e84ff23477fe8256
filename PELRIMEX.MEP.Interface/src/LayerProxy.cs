using System;
namespace PELRIMEX.MEP.Interface
{
	/// <summary>
	/// Esta classe define um Layer de um arquivo
	/// </summary>
	public class LayerProxy : System.ICloneable
	{
		/// <summary>
		/// Fields are set only by the constructor and no setter exists, so a LayerProxy is
		/// immutable once built.
		/// </summary>
		private string _sName;
		private bool _bVisible;
		private bool _bFrozen;
		private bool _bLocked;
		private string _sLineType;
		private string _sColor;
		private double _dLineWeight;

		/// <summary>
		/// Construtor para criação de objetos do tipo LayerProxy
		/// </summary>
		/// <param name="sName"> Nome do layer</param> 
		/// <param name="bVisible"> Boleano que identifica se o layer é visivel ou não</param> 
		/// <param name="bFrozen"> Boleano que identifica se o layer é congelado</param> 
		/// <param name="bLocked"> Boleano que identifica se o layer está bloqueado</param> 
		/// <param name="sLineType"> Tipo da linha</param> 
		/// <param name="sColor"> Cor do layer</param> 
		/// <param name="dLineWeight"> peso da linha</param> 
		public LayerProxy(string sName, bool bVisible, bool bFrozen, bool bLocked, string sLineType, string sColor, double dLineWeight)
		{
			_sName = sName;
			_bVisible = bVisible;
			_bFrozen = bFrozen;
			_bLocked = bLocked;
			_sLineType = sLineType;
			_sColor = sColor;
			_dLineWeight = dLineWeight;
		}

		/// <summary>
		/// Nome do Layer
		/// </summary>
		public string Name
		{
			get
			{
				return _sName;
			}
		}

		/// <summary>
		/// Boleano que identifica se o layer é visivel ou não
		/// </summary>
		public bool Visible
		{
			get
			{
				return _bVisible;
			}
		}

		/// <summary>
		/// Boleano que identifica se o layer é congelado
		/// </summary>
		public bool Frozen
		{
			get
			{
				return _bFrozen;
			}
		}

		/// <summary>
		/// Boleano que identifica se o layer está bloqueado
		/// </summary>
		public bool Locked
		{
			get
			{
				return _bLocked;
			}
		}

		/// <summary>
		/// Tipo da linha
		/// </summary>
		public string LineType
		{
			get
			{
				return _sLineType;
			}
		}

		/// <summary>
		/// Cor do Layer
		/// </summary>
		public string Color
		{
			get
			{
				return _sColor;
			}
		}

		/// <summary>
		/// peso da linha
		/// </summary>
		public double LineWeight
		{
			get
			{
				return _dLineWeight;
			}
		}

		/// <summary>
		/// Método para realizar uma clonagem comum
		/// </summary>
		public object Clone()
		{
			// MemberwiseClone is enough here because every field is a string or a value type and
			// none can change after construction.
			return this.MemberwiseClone();
		}
	} //Fim da classe LayerProxy
}
