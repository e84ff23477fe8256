/*
 * Pairs a system name with an OFCElectricalDistribution. Both constructors create a new
 * distribution, so Distribution is not null unless a caller assigns null.
 */
namespace ZenleRix.MEP.Electrical.Model
{
    public class OFCElectricalSystem
    {
        private string _sName;
        private OFCElectricalDistribution _oDistribution;

        public OFCElectricalSystem()
        {
            // Starts with an empty name rather than null, so string operations on Name work before
            // one is set.
            _sName = string.Empty;
            _oDistribution = new OFCElectricalDistribution();
        }

        public OFCElectricalSystem(string sName)
        {
            _sName = sName;
            _oDistribution = new OFCElectricalDistribution();
        }

        public string Name
        {
            get { return _sName; }
            set { _sName = value; }
        }

        public OFCElectricalDistribution Distribution
        {
            get
            {
                return _oDistribution;
            }

            // Replaces the distribution reference as given; null is accepted.
            set
            {
                _oDistribution = value;
            }
        }
    }
}
