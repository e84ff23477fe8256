using System;

namespace PELRIMEX.MEP.Interface.Calculation.Rainwater.Model
{
    /// <summary>
    /// Representa o valor mínimo e máximo do coeficiente de escoamento superficial
    /// </summary>
    public class OFCRunoffCoefficient
    {
        private readonly string _sName;
        private readonly double _dMinValue;
        private readonly double _dMaxValue;
        private double _dValue;

        /// <summary>
        /// Construtor
        /// </summary>
        /// <param name="sName">Nome do tipo de superfície</param>
        /// <param name="dMinValue">Valor mínimo para o coeficiente de escoamento superficial</param>
        /// <param name="dMaxValue">Valor máximo para o coeficiente de escoamento superficial</param>
        public OFCRunoffCoefficient(string sName, double dMinValue, double dMaxValue)
        {
            _sName = sName;
            _dMinValue = dMinValue;
            _dMaxValue = dMaxValue;
            // The value starts at the minimum, so a new coefficient always lies inside its range.
            _dValue = dMinValue;
        }

        /// <summary>
        /// Nome do tipo de superfície
        /// </summary>
        public string Name
        {
            get { return _sName; }
        }
        /// <summary>
        /// Valor mínimo
        /// </summary>
        public double MinValue
        {
            get { return _dMinValue; }
        }

        /// <summary>
        /// Valor máximo
        /// </summary>
        public double MaxValue
        {
            get { return _dMaxValue; }
        }

        /// <summary>
        /// Obtem ou define o valor do coeficiente
        /// </summary>
        public double Value
        {
            get { return _dValue; }
            // A value outside [MinValue, MaxValue] is dropped without an error and the previous
            // value stays. Callers must read Value back to see whether their value was taken.
            set
            {
                if (value >= MinValue && value <= MaxValue)
                {
                    _dValue = value;
                }
            }
        }

        /// <summary>
        /// Tipo da superfície
        /// </summary>
        public OFCSurfaceType Type
        {
            get { return GetType(Name); }
        }

        /// <summary>
        /// Obtem o tipo através do nome
        /// </summary>
        public static OFCSurfaceType GetType(string sName)
        {
            return (OFCSurfaceType) Enum.Parse(typeof(OFCSurfaceType), sName);
        }

        /// <summary>
        /// Retorna uma cópia do objeto
        /// </summary>
        /// <returns>Cópia </returns>
        public static OFCRunoffCoefficient Clone(OFCRunoffCoefficient objOutput)
        {
            if (objOutput == null)
            {
                return null;
            }

            // Value is assigned after the constructor has set the same range, so a copied value
            // always passes the range check.
            return new OFCRunoffCoefficient(objOutput.Name, objOutput.MinValue, objOutput.MaxValue)
            {
                Value = objOutput.Value
            };
        }
    }
}
