// Stand-in for the CAD program's managed API: the base of the wrappers around the CAD program's
// native objects. The stand-in's objects live in managed memory only, so Dispose frees nothing; a
// drawing's objects stay in it after their wrapper is disposed, as in the CAD program.
using System;

namespace Autodesk.AutoCAD.Runtime
{
    public abstract class DisposableWrapper : IDisposable
    {
        private static long _lNextPointer;
        private readonly IntPtr _ptrUnmanagedObject = new IntPtr(System.Threading.Interlocked.Increment(ref _lNextPointer));

        public IntPtr UnmanagedObject
        {
            get { return _ptrUnmanagedObject; }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
        }
    }
}
