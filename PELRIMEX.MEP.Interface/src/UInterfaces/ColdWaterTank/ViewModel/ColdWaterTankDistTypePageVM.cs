/*
 * Wizard page view model for choosing how water is distributed. DistributionType reads and writes
 * straight through to the calculation object given to the base class, so any other page built on
 * the same object sees the choice. CheckMessage always returns true, so this page never blocks
 * moving forward.
 */
using PELRIMEX.MEP.Interface.Calculation.ColdWaterTank;
using PELRIMEX.MEP.Interface.Calculation.ColdWaterTank.Model;
using PELRIMEX.MEP.Interface.UInterfaces.ColdWaterTank.ViewModel;
using System;

namespace PELRIMEX.MEP.Interface.UInterfaces.ColdWaterTank.ViewModel
{
    public class ColdWaterTankDistTypePageVM : ColdWaterTankWizardPageBaseVM
    {
        #region Construtores
        public ColdWaterTankDistTypePageVM(OFCColdWaterTankCalc objCalc, ColdWaterTankCalcRunMode eMode)
            : base(objCalc, eMode)
        {

        }
        #endregion

        #region Propriedades Publicas
        public ColdWaterTankDistributionType DistributionType
        {
            get { return this.ColdWaterTankCalc.DistributionType; }
            set { this.ColdWaterTankCalc.DistributionType = value; }
        }
        #endregion

        #region Display Name

        /// <summary>
        /// Static so the main window view model can find this page by display name without an
        /// instance. DisplayName returns this same text.
        /// </summary>
        public static String DisplayNameTxt
        {
            get
            {
                return "Tipo de Distribuição";
            }
        }

        public override string DisplayName
        {
            get
            {
                return ColdWaterTankDistTypePageVM.DisplayNameTxt;
            }
        }
        #endregion

        #region Check Message
        internal override bool CheckMessage()
        {
            return true;
        }
        #endregion
    }
}
