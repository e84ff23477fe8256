/*
 * Wizard page view model for reserve days, the fire-water reserve and the split between the bottom
 * and upper tanks. Every property reads and writes the shared calculation object, and the getters
 * truncate values to two decimals or to whole percentages for display. The fire and independent
 * reservation setters cascade into each other and raise notices for the properties that depend on
 * them. CheckMessage checks the inputs in a fixed order and shows a message box for the first one
 * that fails.
 */
using PELRIMEX.MEP.Interface.Calculation.ColdWaterTank;
using PELRIMEX.MEP.Interface.Calculation.ColdWaterTank.Model;
using PELRIMEX.MEP.Interface.UInterfaces.ColdWaterTank.ViewModel;
using System;
using System.Windows;

namespace PELRIMEX.MEP.Interface.UInterfaces.ColdWaterTank.ViewModel
{
    public class ColdWaterTankReserveTimeTypePageVM : ColdWaterTankWizardPageBaseVM
    {
        #region Construtores
        public ColdWaterTankReserveTimeTypePageVM(OFCColdWaterTankCalc objCalc, ColdWaterTankCalcRunMode eMode)
       : base(objCalc, eMode)
        {

        }
        #endregion

        #region Propiedades Publicas
        public double ReserveDays
        {
            get
            {

                // Truncates rather than rounds to two decimals, so 2.567 days shows as 2.56. The
                // setter stores the raw value.
                return System.Math.Truncate(this.ColdWaterTankCalc.ReserveDays * 100) / 100;
            }
            set
            {
                this.ColdWaterTankCalc.ReserveDays = value;
            }
        }

        public Boolean HasFireReservation
        {
            get { return this.ColdWaterTankCalc.HasFireReservation; }
            set
            {
                this.ColdWaterTankCalc.HasFireReservation = value;
                // Turning fire reservation off sends false through the HasIndependentReservation
                // setter. Because that value is false, the setter does not touch the fire liters.
                if (value == false)
                {
                    this.HasIndependentReservation = value;
                }
                OnPropertyChanged("HasFireReservation");
                OnPropertyChanged("HasIndependentReservation");
                OnPropertyChanged("NotHasIndependentReservation");
            }
        }

        public Boolean HasIndependentReservation
        {
            get { return this.ColdWaterTankCalc.HasIndependentReservation; }
            set
            {
                this.ColdWaterTankCalc.HasIndependentReservation = value;
                // With an independent reservation the fire liters are reset to 0. CheckMessage
                // only requires positive liters when independent reservation is off, so this 0
                // still passes.
                if (value == true)
                {
                    this.FireWaterReservedLiters = 0;
                    OnPropertyChanged("FireWaterReservedLiters");
                }
                OnPropertyChanged("HasIndependentReservation");
                OnPropertyChanged("NotHasIndependentReservation");

            }
        }

        /// <summary>
        /// Read-only inverse flag for binding. Because it has no setter, the two setters above
        /// raise its change notice by name.
        /// </summary>
        public Boolean NotHasIndependentReservation
        {
            get { return (!this.ColdWaterTankCalc.HasIndependentReservation); }
        }

        public Double FireWaterReservedLiters
        {

            get
            {
                return System.Math.Truncate(this.ColdWaterTankCalc.FireWaterReservedLiters * 100) / 100;
            }
            set { this.ColdWaterTankCalc.FireWaterReservedLiters = value; }
        }


        public Boolean AskPercentage
        {
            get
            {
                // True only for the pumped indirect distribution, which is the one case where
                // CheckMessage rejects non-positive tank shares.
                return (this.ColdWaterTankCalc.DistributionType == ColdWaterTankDistributionType.INDIRECT_WITH_PUMP);
            }
        }

        public Int32 UpperReservatoryPercentage
        {
            get
            {
                // The stored value is a fraction. Rounding to two places after scaling absorbs
                // floating error before truncating: 0.29 * 100 gives 28.999999999999996, which
                // rounds to 29.0 and truncates to 29 instead of 28.
                Double dblPerc1 = Math.Round((this.ColdWaterTankCalc.UpperReservatoryPercentage * 100), 2);
                Double dblPerc2 = Math.Truncate(dblPerc1);
                Int32 intPerc = Convert.ToInt32(dblPerc2);
                return intPerc;
            }
        }

        public Int32 BottomReservatoryPercentage
        {
            get
            {
                Double dblPerc1 = Math.Round((this.ColdWaterTankCalc.BottomReservatoryPercentage * 100), 2);
                Double dblPerc2 = Math.Truncate(dblPerc1);
                Int32 intPerc = Convert.ToInt32(dblPerc2);
                return intPerc;

            }
            set
            {
                // Truncating the Int32 changes nothing, and dividing by 100 stores 35 as 0.35.
                // Only the bottom share is written here. UpperReservatoryPercentage has no setter,
                // so it is notified here and its bindings reread it from the calculation object.
                Double dblPerc = Math.Round((Math.Truncate((Double)value)) / 100, 2);
                this.ColdWaterTankCalc.BottomReservatoryPercentage = dblPerc;
                OnPropertyChanged("BottomReservatoryPercentage");
                OnPropertyChanged("UpperReservatoryPercentage");
            }
        }
        #endregion

        #region Metodos Publicos

        public override string DisplayName
        {
            get
            {
                return "Tempo de Reserva";
            }
        }
        #endregion Métodos

        #region Check Message
        internal override bool CheckMessage()
        {
            bool boolRet = true;
            // The checks form an else-if chain, so only the first failing rule shows a message.
            // Fire liters must be positive when fire reservation is on without an independent
            // reservation, and reserve days must be at least 1 after truncation.
            if ((this.HasFireReservation == true) && (this.HasIndependentReservation == false) && (this.FireWaterReservedLiters <= 0))
            {
                boolRet = false;
                MessageBox.Show("O valor inserido para a reserva de água de incêncio não é válido. Entre com um número válido para prosseguir", "Reserva de água de incêncio", MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
            else if (this.ReserveDays < 1)
            {
                boolRet = false;
                MessageBox.Show("O valor inserido para o tempo de reserva de água potável não é válido. Entre com um número válido para prosseguir", "Tempo de reserva", MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
            else if ((this.ColdWaterTankCalc.BottomReservatoryPercentage <= 0) || (this.ColdWaterTankCalc.UpperReservatoryPercentage <= 0))
            {
                if (this.ColdWaterTankCalc.DistributionType == ColdWaterTankDistributionType.INDIRECT_WITH_PUMP)
                {
                    boolRet = false;
                    MessageBox.Show("O percentual de armazenamento escolhido não é válido para o referente tipo de distribuição. Entre com um número válido para prosseguir", "Percentual de armazenamento", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                }
            }
            return boolRet;
        }
        #endregion
    }
}
