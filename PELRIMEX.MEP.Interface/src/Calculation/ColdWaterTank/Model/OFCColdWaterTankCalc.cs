using PELRIMEX.MEP.Interface.Calculation.ColdWaterTank.Model.SiteNatures;
using PELRIMEX.MEP.Interface.Calculation.ColdWaterTank.Model;

namespace PELRIMEX.MEP.Interface.Calculation.ColdWaterTank.Model
{
    /// <summary>
    /// Classe responsável pelos cálculos do reservatório de água fria
    /// </summary>
    public class OFCColdWaterTankCalc
    {
        private ColdWaterTankDistributionType _eDistType;
        private IDailyUse _oDailyUse;
        private double _dReserveDays;
        private bool _bHasFireReservation;
        private bool _bHasIndependentReservation;
        private double _dFireWaterReservedLiters;
        private double _dBottomReservatoryPercentage;

        /// <summary>
        /// Inicializa uma instância da classe <see cref="OFCColdWaterTankCalc"/> class.
        /// </summary>
        public OFCColdWaterTankCalc()
        {
            // Starts with a manual calculation, so DailyUse and DailyUseCalcMode can be read
            // before anything is assigned. The setter below accepts null, and DailyUseCalcMode
            // then throws.
            _oDailyUse = new ManualCalc();            
            // Default lower-tank share of 60 %. It only takes effect for indirect distribution
            // with a pump.
            _dBottomReservatoryPercentage = 0.6;
        }

        /// <summary>
        /// Obtém ou define o tipo de distribuição
        /// </summary>
        /// <value>
        /// O tipo de distribuição
        /// </value>
        public ColdWaterTankDistributionType DistributionType
        {
            get { return _eDistType; }
            set { _eDistType = value; }
        }

        /// <summary>
        /// Obtém a porcentagem de uso do reservatório superior
        /// </summary>
        /// <value>
        /// A porcentagem de uso do reservatório superior.
        /// </value>
        public double UpperReservatoryPercentage
        {
            // Rounds the lower share to two decimals before subtracting, so the two shares always
            // add up to exactly 1.00 in the report. For example, a lower share of 0.6 gives an
            // upper share of 0.4. When the type is not indirect with pump, the lower share reads
            // as 0, so the upper share is 1.0.
            get { return System.Math.Round(1.0 - System.Math.Round(this.BottomReservatoryPercentage, 2), 2); }
        }

        /// <summary>
        /// Obtém ou define a porcentagem de uso do reservatório inferior
        /// </summary>
        /// <value>
        /// A porcentagem de uso do reservatório inferior.
        /// </value>
        public double BottomReservatoryPercentage
        {
            get 
            {
                // For every distribution type except indirect with pump, this returns 0 and the
                // stored share is left untouched. The stored share comes back into effect if the
                // type is switched back.
                double ret = 0;
                // a porcentagem adotada para o inferior só é usada quando o sistema é indireto com
                // bombeamento. Nos outros casos todo o volume é direcionado para o superior.
                if (this.DistributionType == ColdWaterTankDistributionType.INDIRECT_WITH_PUMP)
                {
                    // This getter clamps the stored share to the range 0 to 1 and writes the
                    // clamped value back into the field. A later read therefore returns the
                    // clamped value, not what was assigned. Out-of-range values are only corrected
                    // while the type is indirect with pump.
                    if (this._dBottomReservatoryPercentage > 1)
                    {
                        this._dBottomReservatoryPercentage = 1;
                    }
                    if (this._dBottomReservatoryPercentage < 0)
                    {
                        this._dBottomReservatoryPercentage = 0;
                    }
                    ret = this._dBottomReservatoryPercentage;
                }
                return ret; 
            }
            set { this._dBottomReservatoryPercentage = value; }
        }

        /// <summary>
        /// Obtém o modo de cálculo do consumo diário
        /// </summary>
        /// <value>
        /// The daily use calculate mode.
        /// </value>
        public DailyUseCalcMode DailyUseCalcMode
        {
            get 
            {
                // Forwards to the current DailyUse, so it changes whenever DailyUse is replaced.
                return this._oDailyUse.DailyUseCalcMode; 
            }
        }

        /// <summary>
        /// Obtém ou define a instancia do consumo diário
        /// </summary>
        /// <value>
        /// The daily use.
        /// </value>
        public IDailyUse DailyUse
        {
            get { return this._oDailyUse; }
            set { this._oDailyUse = value; }
        }

        /// <summary>
        /// Obtém ou define a quantidade de dias de reserva
        /// </summary>
        /// <value>
        /// The reserve days.
        /// </value>
        public double ReserveDays
        {
            get 
            {
                // This getter raises any value below 1, including zero and negatives, to 1 and
                // stores it. Volume and the report therefore never use less than one day of
                // reserve.
                if (this._dReserveDays < 1)
                {
                    this._dReserveDays = 1;
                }
                return this._dReserveDays; 
            }
            set { this._dReserveDays = value; }
        }

        /// <summary>
        /// Obtém ou define se haverá reserva de incêndio
        /// </summary>
        /// <value>
        /// Se haverá reserva de incêndio
        /// </value>
        public bool HasFireReservation
        {
            get { return _bHasFireReservation; }
            set { _bHasFireReservation = value; }
        }

        /// <summary>
        /// Obtém ou define a independência da reserva de incêndio
        /// </summary>
        /// <value>
        /// A independência da reserva de incêndio
        /// </value>
        public bool HasIndependentReservation
        {
            get { return _bHasIndependentReservation; }
            set { _bHasIndependentReservation = value; }
        }

        /// <summary>
        /// Obtém ou define o valor de litros reservados de incêndio
        /// </summary>
        /// <value>
        /// Os litros de incêndio
        /// </value>
        public double FireWaterReservedLiters
        {
            get { return _dFireWaterReservedLiters; }
            set { _dFireWaterReservedLiters = value; }
        }

        /// <summary>
        /// Obtém o volume de acordo com o consumo diário e os dias de reserva
        /// </summary>
        public double Volume
        {
            get 
            {
                // Reads ReserveDays through its getter, so the minimum of one day applies here.
                // For example, a capacity of 1000 l/day with 2.5 reserve days gives 2500 litres.
                return this.DailyUse.Capacity * this.ReserveDays; 
            }
        }

    }
}
