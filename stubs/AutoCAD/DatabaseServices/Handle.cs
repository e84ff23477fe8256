// Stand-in for the CAD program's managed API: the persistent handle of an object in its drawing,
// written in hexadecimal.
namespace Autodesk.AutoCAD.DatabaseServices
{
    public struct Handle
    {
        private readonly long _lValue;

        public Handle(long value)
        {
            _lValue = value;
        }

        internal long Value
        {
            get { return _lValue; }
        }

        public override string ToString()
        {
            return _lValue.ToString("X");
        }
    }
}
