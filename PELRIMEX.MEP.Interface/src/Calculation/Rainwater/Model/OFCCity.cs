/*
 * Immutable record of a city name and its rainwater intensity, both fixed at construction and
 * exposed through read-only properties; the parser creates one per intensity entry.
 */
namespace PELRIMEX.MEP.Interface.Calculation.Rainwater.Model
{
    public class OFCCity
    {
        private readonly string _sName;
        private readonly int _iRainwaterIntensity;

        public OFCCity(string sName, int iRainwaterIntensity)
        {
            _sName = sName;
            _iRainwaterIntensity = iRainwaterIntensity;
        }

        public string Name
        {
            get { return _sName; }
        }

        public int RainwaterIntensity
        {
            get { return _iRainwaterIntensity; }
        }
    }
}
