// Stand-in for the CAD program's managed API: a list of object ids.
using System.Collections;
using System.Collections.Generic;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public class ObjectIdCollection : Runtime.DisposableWrapper, IEnumerable<ObjectId>
    {
        private readonly List<ObjectId> _lstIds = new List<ObjectId>();

        public ObjectIdCollection()
        {
        }

        public ObjectIdCollection(ObjectId[] values)
        {
            _lstIds.AddRange(values);
        }

        public int Count
        {
            get { return _lstIds.Count; }
        }

        public ObjectId this[int index]
        {
            get { return _lstIds[index]; }
        }

        public int Add(ObjectId value)
        {
            _lstIds.Add(value);
            return _lstIds.Count - 1;
        }

        public bool Contains(ObjectId value)
        {
            return _lstIds.Contains(value);
        }

        public int IndexOf(ObjectId value)
        {
            return _lstIds.IndexOf(value);
        }

        public void Remove(ObjectId value)
        {
            _lstIds.Remove(value);
        }

        public void Clear()
        {
            _lstIds.Clear();
        }

        public IEnumerator<ObjectId> GetEnumerator()
        {
            return _lstIds.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}

namespace Autodesk.AutoCAD.DatabaseServices
{
    /// <summary>
    /// The path to an entity through the block references that hold it.
    /// </summary>
    public struct FullSubentityPath
    {
        private readonly ObjectId[] _arrIds;

        internal FullSubentityPath(ObjectId[] insertPath)
        {
            _arrIds = (ObjectId[])insertPath.Clone();
        }

        /// <summary>
        /// The ids along the path, under the name the add-in calls.
        /// </summary>
        public ObjectId[] GetObjectIds()
        {
            return _arrIds == null ? new ObjectId[0] : (ObjectId[])_arrIds.Clone();
        }
    }
}
