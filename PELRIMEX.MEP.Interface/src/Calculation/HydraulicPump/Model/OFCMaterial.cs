/*
 * Pairs a material kind taken from a RichEnum<OFCMaterialType> with a list of its material
 * classes, which starts empty and can be filled or replaced through Classes. As with fittings,
 * equality and hash code depend only on the inherited Name, ignoring case under the current
 * culture, and never on the classes held.
 */
using System;
using System.Collections.Generic;

namespace PELRIMEX.MEP.Interface.Calculation.HydraulicPump.Model
{
    public class OFCMaterial : RichEnum<OFCMaterialType>
    {
        private List<OFCMaterialClass> _lstClasses;

        public OFCMaterial(RichEnum<OFCMaterialType> eType) : base(eType)
        {
            _lstClasses = new List<OFCMaterialClass>();
        }

        public List<OFCMaterialClass> Classes
        {
            get { return _lstClasses; }
            set { _lstClasses = value; }
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            OFCMaterial p = obj as OFCMaterial;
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
