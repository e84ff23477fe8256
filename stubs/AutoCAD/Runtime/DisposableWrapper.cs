// Stand-in for the CAD program's managed API: the base of the wrappers around the CAD program's
// native objects. The stand-in's objects live in managed memory only, so Dispose frees nothing; a
// drawing's objects stay in it after their wrapper is disposed, as in the CAD program. The pointer a
// wrapper hands out leads back to it (Create), as the native object's address leads to its wrapper.
using System;
using System.Collections.Generic;

namespace Autodesk.AutoCAD.Runtime
{
    public abstract class DisposableWrapper : IDisposable
    {
        private static long _lNextPointer;
        private static readonly Dictionary<IntPtr, WeakReference> _dicByPointer = new Dictionary<IntPtr, WeakReference>();
        private readonly IntPtr _ptrUnmanagedObject = new IntPtr(System.Threading.Interlocked.Increment(ref _lNextPointer));

        public IntPtr UnmanagedObject
        {
            get
            {
                lock (_dicByPointer)
                {
                    _dicByPointer[_ptrUnmanagedObject] = new WeakReference(this);
                }
                return _ptrUnmanagedObject;
            }
        }

        /// <summary>
        /// The wrapper of the object at the pointer one of the stand-in's wrappers handed out.
        /// </summary>
        public static DisposableWrapper Create(Type type, IntPtr unmanagedPointer, bool autoDelete)
        {
            WeakReference objReference;
            lock (_dicByPointer)
            {
                _dicByPointer.TryGetValue(unmanagedPointer, out objReference);
            }
            DisposableWrapper objWrapper = objReference == null ? null : objReference.Target as DisposableWrapper;
            if (objWrapper == null || !type.IsInstanceOfType(objWrapper))
            {
                throw new Exception(ErrorStatus.InvalidInput, "no " + type.Name + " at the pointer " + unmanagedPointer);
            }
            return objWrapper;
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
