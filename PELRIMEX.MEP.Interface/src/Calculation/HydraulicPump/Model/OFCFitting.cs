/*
 * Represents a fitting kind taken from a RichEnum<OFCFittingType>, together with a quantity that
 * can be changed. Equality and hashing use only the inherited Name, compared case-insensitively
 * under the current culture. So two fittings of the same kind but different quantities compare
 * equal, and they collide as the same hash-set or dictionary key.
 */
using System;

namespace PELRIMEX.MEP.Interface.Calculation.HydraulicPump.Model
{
    public class OFCFitting : RichEnum<OFCFittingType>
    {
        private int _iQuantity;

        public OFCFitting(RichEnum<OFCFittingType> eType, int iQty) : base(eType)
        {
            _iQuantity = iQty;
        }

        public OFCFitting(OFCFitting oFitting) : base(oFitting)
        {
            _iQuantity = oFitting.Quantity;
        }

        public int Quantity
        {
            get { return _iQuantity; }
            set { _iQuantity = value; }
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            OFCFitting p = obj as OFCFitting;
            if (p == null)
            {
                return false;
            }

            return (p.Name.Equals(this.Name, StringComparison.CurrentCultureIgnoreCase));
        }

        public override int GetHashCode()
        {
            return StringComparer.CurrentCultureIgnoreCase.GetHashCode(this.Name);
        }
        
    }
}
