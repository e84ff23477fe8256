/*
 * Three-valued choice of cold water tank distribution: INDIRECT_WITHOUT_PUMP, INDIRECT_WITH_PUMP
 * or DIRECT.
 */
namespace PELRIMEX.MEP.Interface.Calculation.ColdWaterTank.Model
{
    public enum ColdWaterTankDistributionType
    {
        INDIRECT_WITHOUT_PUMP, INDIRECT_WITH_PUMP, DIRECT
    }
}
