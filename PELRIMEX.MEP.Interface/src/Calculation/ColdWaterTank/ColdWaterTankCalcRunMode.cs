namespace PELRIMEX.MEP.Interface.Calculation.ColdWaterTank
{
    /// <summary>
    /// Type enum indicates if we want to edit existing basin or want to add brand new
    /// </summary>
    public enum ColdWaterTankCalcRunMode
    {
        /// <summary>
        /// ADD for a new entry, EDIT for an existing one.
        /// </summary>
        ADD,
        EDIT
    }
}
