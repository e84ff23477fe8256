// Stand-in for the CAD program's managed API: dictionaries of a drawing (objects by name, in the
// order of their names without regard to case) and Xrecords (lists of typed values kept in them).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.Runtime;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public struct DBDictionaryEntry
    {
        internal DBDictionaryEntry(string key, ObjectId value)
        {
            Key = key;
            Value = value;
        }

        public string Key { get; private set; }
        public ObjectId Value { get; private set; }
    }

    public class DBDictionary : DBObject, IEnumerable<DBDictionaryEntry>, IDictionary
    {
        private SortedList<string, ObjectId> _lstEntries = new SortedList<string, ObjectId>(StringComparer.OrdinalIgnoreCase);

        public bool TreatElementsAsHard { get; set; }

        public int Count
        {
            get { return Entries().Count; }
        }

        public bool Contains(string entryName)
        {
            ObjectId id;
            return _lstEntries.TryGetValue(entryName, out id) && !id.IsErased;
        }

        public ObjectId GetAt(string entryName)
        {
            if (!Contains(entryName))
            {
                throw new Runtime.Exception(ErrorStatus.KeyNotFound, entryName);
            }
            return _lstEntries[entryName];
        }

        /// <summary>
        /// Puts the object under the name (an object already there is erased) and adds it to the
        /// drawing when it is new.
        /// </summary>
        public ObjectId SetAt(string searchKey, DBObject newValue)
        {
            if (Database == null)
            {
                throw new Runtime.Exception(ErrorStatus.NotInDatabase);
            }
            if (string.IsNullOrEmpty(searchKey))
            {
                throw new Runtime.Exception(ErrorStatus.InvalidKey);
            }
            ObjectId idOld;
            if (_lstEntries.TryGetValue(searchKey, out idOld) && idOld != newValue.ObjectId && idOld.Target != null)
            {
                idOld.Target.Erase();
            }
            ObjectId id = newValue.Database == null ? Database.AddObject(newValue, ObjectId) : newValue.ObjectId;
            newValue.SetOwner(ObjectId);
            _lstEntries[searchKey] = id;
            return id;
        }

        public ObjectId Remove(string key)
        {
            ObjectId id = GetAt(key);
            _lstEntries.Remove(key);
            return id;
        }

        public void SetName(string oldName, string newName)
        {
            ObjectId id = GetAt(oldName);
            if (!string.Equals(oldName, newName, StringComparison.OrdinalIgnoreCase) && Contains(newName))
            {
                throw new Runtime.Exception(ErrorStatus.DuplicateKey, newName);
            }
            _lstEntries.Remove(oldName);
            _lstEntries[newName] = id;
        }

        internal string NameOf(ObjectId id)
        {
            int iIndex = _lstEntries.IndexOfValue(id);
            return iIndex < 0 ? null : _lstEntries.Keys[iIndex];
        }

        private List<DBDictionaryEntry> Entries()
        {
            List<DBDictionaryEntry> lstEntries = new List<DBDictionaryEntry>();
            foreach (KeyValuePair<string, ObjectId> objEntry in _lstEntries)
            {
                if (!objEntry.Value.IsErased)
                {
                    lstEntries.Add(new DBDictionaryEntry(objEntry.Key, objEntry.Value));
                }
            }
            return lstEntries;
        }

        public IEnumerator<DBDictionaryEntry> GetEnumerator()
        {
            return Entries().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #region IDictionary (read-only: names to object ids)

        private Hashtable EntryTable()
        {
            Hashtable objTable = new Hashtable(StringComparer.OrdinalIgnoreCase);
            foreach (DBDictionaryEntry objEntry in Entries())
            {
                objTable[objEntry.Key] = objEntry.Value;
            }
            return objTable;
        }

        ICollection IDictionary.Keys
        {
            get { return Entries().Select(objEntry => objEntry.Key).ToList(); }
        }

        ICollection IDictionary.Values
        {
            get { return Entries().Select(objEntry => objEntry.Value).ToList(); }
        }

        object IDictionary.this[object key]
        {
            get { return GetAt((string)key); }
            set { throw new NotSupportedException(); }
        }

        bool IDictionary.IsReadOnly
        {
            get { return true; }
        }

        bool IDictionary.IsFixedSize
        {
            get { return true; }
        }

        bool IDictionary.Contains(object key)
        {
            return Contains((string)key);
        }

        void IDictionary.Add(object key, object value)
        {
            throw new NotSupportedException();
        }

        void IDictionary.Clear()
        {
            throw new NotSupportedException();
        }

        void IDictionary.Remove(object key)
        {
            throw new NotSupportedException();
        }

        IDictionaryEnumerator IDictionary.GetEnumerator()
        {
            return EntryTable().GetEnumerator();
        }

        bool ICollection.IsSynchronized
        {
            get { return false; }
        }

        object ICollection.SyncRoot
        {
            get { return this; }
        }

        void ICollection.CopyTo(Array array, int index)
        {
            EntryTable().CopyTo(array, index);
        }

        #endregion

        internal override void CopyCollections()
        {
            _lstEntries = new SortedList<string, ObjectId>(_lstEntries, StringComparer.OrdinalIgnoreCase);
        }

        internal override void RemoveOwned(ObjectId id)
        {
            string sKey = NameOf(id);
            if (sKey != null)
            {
                _lstEntries.Remove(sKey);
            }
        }
    }

    public class Xrecord : DBObject
    {
        private List<TypedValue> _lstData = new List<TypedValue>();

        /// <summary>
        /// A copy of the values: a change to the buffer is kept only when it is set back.
        /// </summary>
        public ResultBuffer Data
        {
            get { return _lstData.Count == 0 ? null : new ResultBuffer(_lstData.ToArray()); }
            set { _lstData = value == null ? new List<TypedValue>() : value.AsArray().Select(objValue => objValue.AsStored()).ToList(); }
        }

        internal override void CopyCollections()
        {
            _lstData = new List<TypedValue>(_lstData);
        }
    }

    /// <summary>
    /// A named set of entities (kept in the drawing's group dictionary).
    /// </summary>
    public class Group : DBObject
    {
        private List<ObjectId> _lstEntities = new List<ObjectId>();

        public void Append(ObjectIdCollection ids)
        {
            foreach (ObjectId id in ids)
            {
                _lstEntities.Add(id);
            }
        }

        public void Clear()
        {
            _lstEntities.Clear();
        }

        /// <summary>
        /// The ids of the group's entities, under the name the add-in calls.
        /// </summary>
        public ObjectId[] GetAllEntityIds()
        {
            return _lstEntities.FindAll(id => !id.IsErased).ToArray();
        }

        internal override void CopyCollections()
        {
            _lstEntities = new List<ObjectId>(_lstEntities);
        }
    }
}
