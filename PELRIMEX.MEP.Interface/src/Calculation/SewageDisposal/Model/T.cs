/*
 * A mutable value type pairing integer hours with double days.
 */
namespace PELRIMEX.MEP.Interface.Calculation.SewageDisposal.Model
{
    public struct T
    {
        public int _iHours;
        public double _dDays;
    }
}
