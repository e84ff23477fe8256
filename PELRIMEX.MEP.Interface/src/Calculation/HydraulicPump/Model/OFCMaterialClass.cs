/*
 * Names a material class and keeps a map whose keys are read as internal diameters and whose
 * values are read as nominal diameters. InternalDiameters and NominalDiameters each build a fresh
 * list from the map, so editing those lists leaves the map unchanged. Each internal diameter can
 * appear only once.
 */
using System.Collections.Generic;
using System.Linq;

namespace PELRIMEX.MEP.Interface.Calculation.HydraulicPump.Model
{
    public class OFCMaterialClass
    {
        private string _sName;

        private Dictionary<double, double> _lstDiameters;

        public OFCMaterialClass(string sName)
        {
            _sName = sName;
            _lstDiameters = new Dictionary<double, double>();
        }

        public string Name
        {
            get { return _sName; }
            set { _sName = value; }
        }

        public List<double> InternalDiameters
        {
            get { return _lstDiameters.Keys.ToList(); }
        }

        public List<double> NominalDiameters
        {
            get { return _lstDiameters.Values.ToList(); }
        }

        public Dictionary<double, double> Diameters
        {
            get { return _lstDiameters; }
            set { _lstDiameters = value; }
        }
        
    }
}
