// Stand-in for the CAD program's managed API: the identifier of an object in a drawing. It wraps a
// number the stand-in hands out when the object enters a database; OldIdPtr gives that number and
// new ObjectId(ptr) takes it back.
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.Runtime;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public struct ObjectId : IEquatable<ObjectId>
    {
        private static readonly Dictionary<IntPtr, DBObject> _dicObjects = new Dictionary<IntPtr, DBObject>();
        private static long _lNextId;

        private readonly IntPtr _ptrId;

        public ObjectId(IntPtr value)
        {
            _ptrId = value;
        }

        public static ObjectId Null
        {
            get { return new ObjectId(); }
        }

        /// <summary>
        /// In this stub this is a counter starting at 1, not the address of a native object as in
        /// AutoCAD.
        /// </summary>
        public IntPtr OldIdPtr
        {
            get { return _ptrId; }
        }

        public bool IsNull
        {
            get { return _ptrId == IntPtr.Zero; }
        }

        /// <summary>
        /// Whether the id names an object of a database (erased objects keep valid ids).
        /// </summary>
        public bool IsValid
        {
            get { return Target != null; }
        }

        internal bool IsErased
        {
            get
            {
                DBObject objTarget = Target;
                return objTarget != null && objTarget.IsErased;
            }
        }

        public Handle Handle
        {
            get
            {
                DBObject objTarget = Target;
                return objTarget == null ? new Handle() : objTarget.Handle;
            }
        }

        public Database Database
        {
            get
            {
                DBObject objTarget = Target;
                return objTarget == null ? null : objTarget.Database;
            }
        }

        public RXClass ObjectClass
        {
            get
            {
                DBObject objTarget = Target;
                return objTarget == null ? null : RXObject.GetClass(objTarget.GetType());
            }
        }

        internal DBObject Target
        {
            get
            {
                DBObject objTarget;
                lock (_dicObjects)
                {
                    return _dicObjects.TryGetValue(_ptrId, out objTarget) ? objTarget : null;
                }
            }
        }

        internal static ObjectId Register(DBObject objTarget)
        {
            lock (_dicObjects)
            {
                IntPtr ptrId = new IntPtr(++_lNextId);
                _dicObjects[ptrId] = objTarget;
                return new ObjectId(ptrId);
            }
        }

        internal static void Unregister(ObjectId id)
        {
            lock (_dicObjects)
            {
                _dicObjects.Remove(id._ptrId);
            }
        }

        public static bool operator ==(ObjectId a, ObjectId b)
        {
            return a._ptrId == b._ptrId;
        }

        public static bool operator !=(ObjectId a, ObjectId b)
        {
            return a._ptrId != b._ptrId;
        }

        public bool Equals(ObjectId other)
        {
            return _ptrId == other._ptrId;
        }

        public override bool Equals(object obj)
        {
            return obj is ObjectId && Equals((ObjectId)obj);
        }

        public override int GetHashCode()
        {
            return _ptrId.GetHashCode();
        }

        public override string ToString()
        {
            return "(" + _ptrId.ToInt64() + ")";
        }
    }
}
