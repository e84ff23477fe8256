// Stand-in for the CAD program's managed API: runtime classes. Each class of the stand-in's drawing
// has its native class name and its DXF name, as selection filters and class tests use them.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Autodesk.AutoCAD.Runtime
{
    public abstract class RXObject : DisposableWrapper
    {
        public static RXClass GetClass(Type type)
        {
            return RXClass.Of(type);
        }
    }

    public class RXClass : RXObject
    {
        private static readonly Dictionary<Type, RXClass> _dicByType = new Dictionary<Type, RXClass>();
        private static readonly Dictionary _objClassDictionary = new Dictionary();

        private RXClass(string sName, string sDxfName, RXClass objParent)
        {
            Name = sName;
            DxfName = sDxfName;
            MyParent = objParent;
        }

        public string Name { get; private set; }
        public string DxfName { get; private set; }
        internal RXClass MyParent { get; private set; }

        internal static Dictionary ClassDictionary
        {
            get { return _objClassDictionary; }
        }

        public bool IsDerivedFrom(RXClass other)
        {
            for (RXClass objClass = this; objClass != null; objClass = objClass.MyParent)
            {
                if (objClass == other)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Registers a stand-in type under its native class name; its parent is its base type's class.
        /// </summary>
        internal static void Register(Type objType, string sName, string sDxfName)
        {
            lock (_dicByType)
            {
                RXClass objClass = new RXClass(sName, sDxfName, objType.BaseType == null ? null : Of(objType.BaseType));
                _dicByType[objType] = objClass;
                _objClassDictionary.Add(sName, objClass);
            }
        }

        /// <summary>
        /// The class of a type: its own, or that of its nearest registered base type.
        /// </summary>
        internal static RXClass Of(Type objType)
        {
            DatabaseServices.DBObject.RegisterClasses();
            lock (_dicByType)
            {
                for (Type objCurrent = objType; objCurrent != null; objCurrent = objCurrent.BaseType)
                {
                    RXClass objClass;
                    if (_dicByType.TryGetValue(objCurrent, out objClass))
                    {
                        return objClass;
                    }
                }
            }
            return null;
        }
    }

    /// <summary>
    /// A dictionary of runtime objects by name.
    /// </summary>
    public class Dictionary : IEnumerable
    {
        private readonly SortedDictionary<string, RXObject> _dicEntries = new SortedDictionary<string, RXObject>(StringComparer.Ordinal);

        internal Dictionary()
        {
        }

        public object At(string key)
        {
            RXObject objValue;
            return _dicEntries.TryGetValue(key, out objValue) ? objValue : null;
        }

        internal void Add(string sKey, RXObject objValue)
        {
            _dicEntries[sKey] = objValue;
        }

        public IEnumerator GetEnumerator()
        {
            foreach (KeyValuePair<string, RXObject> objEntry in _dicEntries)
            {
                yield return new DictionaryEntry(objEntry.Key, objEntry.Value);
            }
        }
    }

    public static class SystemObjects
    {
        public static Dictionary ClassDictionary
        {
            get
            {
                DatabaseServices.DBObject.RegisterClasses();
                return RXClass.ClassDictionary;
            }
        }
    }
}
