// Stand-in for the CAD program's managed API: the persistent handle of an object in its drawing,
// written in hexadecimal.
using System;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public struct Handle : IEquatable<Handle>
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

        public static bool operator ==(Handle a, Handle b)
        {
            return a._lValue == b._lValue;
        }

        public static bool operator !=(Handle a, Handle b)
        {
            return a._lValue != b._lValue;
        }

        public bool Equals(Handle other)
        {
            return _lValue == other._lValue;
        }

        public override bool Equals(object obj)
        {
            return obj is Handle && Equals((Handle)obj);
        }

        public override int GetHashCode()
        {
            return _lValue.GetHashCode();
        }

        public override string ToString()
        {
            return _lValue.ToString("X");
        }
    }
}
