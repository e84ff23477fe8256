/*
 * Caches values by key with a size bound and least-recently-used eviction, plus a switch that
 * turns caching off without callers changing. CacheManager forwards every lookup and write to
 * whichever inner manager is current. ActualCacheManager stores items; DisabledCacheManager stores
 * nothing and answers every lookup as a miss. ActualCacheManager keeps two structures in step: a
 * dictionary from key to value plus last-access time, and a sorted list from access time back to
 * key. The first entry of the sorted list is the least recently used key and is the one evicted
 * when the list is full.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PELRIMEX.Core.DAO.XmlDAO
{
    public class CacheManager<TKey, TValue> : ICacheManager<TKey, TValue>
    {
        private ActualCacheManager<TKey, TValue> _objActualManager;
        private DisabledCacheManager<TKey, TValue> _objDisabledManager;
        //Initially Actual Manager
        private ICacheManager<TKey, TValue> _objCurrentManager;


        public CacheManager(int iMaxLength)
        {
            _objActualManager = new ActualCacheManager<TKey,TValue>(iMaxLength);
            _objDisabledManager = new DisabledCacheManager<TKey,TValue>();
            _objCurrentManager = _objActualManager;
        }

        public void EnableCaching()
        {
            _objCurrentManager = _objActualManager;
        }

        public bool IsDisabled()
        {
            return (_objCurrentManager == _objDisabledManager);
        }

        /// <summary>
        /// Clears first so that a later EnableCaching starts empty instead of serving values stored
        /// before caching was turned off. While disabled, Update writes nothing.
        /// </summary>
        public void DisableCaching()
        {
            _objActualManager.Clear();
            _objCurrentManager = _objDisabledManager;
        }

        /// <summary>
        /// Clears the real cache even while the disabled manager is current.
        /// </summary>
        public void Clear()
        {
            _objActualManager.Clear();
        }

        public bool Contains(TKey objKey)
        {
            return _objCurrentManager.Contains(objKey);
        }

        public TValue GetItem(TKey objKey)
        {
            return _objCurrentManager.GetItem(objKey);
        }

        public IList<TKey> GetKeys()
        {
            return _objCurrentManager.GetKeys();
        }

        public void Remove(TKey objKey)
        {
            _objCurrentManager.Remove(objKey);
        }

        public void Update(TKey objKey, TValue objValue)
        {
            _objCurrentManager.Update(objKey, objValue);
        }

        /// <summary>
        /// Contains is false, GetItem returns default(T3) (null for reference types), GetKeys
        /// returns a new empty list, and writes are ignored.
        /// </summary>
        private class DisabledCacheManager<T2,T3> : ICacheManager<T2, T3>
        {
            public void Clear()
            {
                //Do Nothing
            }

            public bool Contains(T2 objKey)
            {
                return false;
            }

            public T3 GetItem(T2 objKey)
            {
                return default(T3);
            }

            public IList<T2> GetKeys()
            {
                return new List<T2>();
            }

            public void Remove(T2 objKey)
            {
                //Do Nothing
            }

            public void Update(T2 objKey, T3 objValue)
            {
                //Do Nothing
            }
        }

        private class ActualCacheManager<T2, T3> : ICacheManager<T2, T3>
        {
            //Main idea: Used as base to track last -when entire dictionary exceedes maximun number of Items- and remove last added...
            private Dictionary<T2, CacheItem<DateTime, T3>> _mapCacheItems;
            /// <summary>
            /// Keyed by last-access time, so index 0 is the oldest entry; colliding times are
            /// bumped by 1 ms to keep keys unique.
            /// </summary>
            private SortedList<DateTime, T2> _lstCurrentItems;

            //Thread-safe...
            private readonly object _objLocker = new object();
            /// <summary>
            /// Where both locks are held, _objLocker is taken first and _objSortedLocker inside it,
            /// as in Update and GetItem; Clear takes them one after the other.
            /// </summary>
            private readonly object _objSortedLocker = new object();

            /// <summary>
            /// iMaxLength becomes the sorted list's capacity, which is the eviction bound. It must
            /// be at least 1: with 0, the first Update finds Count == Capacity on an empty list,
            /// and Values[0] in RemoveLastItem throws.
            /// </summary>
            public ActualCacheManager(int iMaxLength)
            {
                _mapCacheItems = new Dictionary<T2, CacheItem<DateTime, T3>>(iMaxLength);
                _lstCurrentItems = new SortedList<DateTime, T2>(iMaxLength);
            }

            public void Update(T2 objKey, T3 objValue)
            {
                DateTime objDateTime;
                CacheItem<DateTime, T3> objPair;

                lock (_objLocker)
                {
                    //If not Contained yet...
                    if (!_mapCacheItems.ContainsKey(objKey))
                    {
                        // Eviction happens only for new keys, before adding. For example, with
                        // iMaxLength 3 and A, B and C stored, adding D first removes whichever of
                        // them was touched least recently. Because of this, Count never exceeds
                        // the initial Capacity.
                        if (_lstCurrentItems.Capacity == _lstCurrentItems.Count)
                        {
                            RemoveLastItem();
                        }

                        objDateTime = DateTime.Now;

                        lock (_objSortedLocker)
                        {
                            //If Key already exists, update it...
                            while (_lstCurrentItems.ContainsKey(objDateTime))
                            {
                                objDateTime = objDateTime.AddMilliseconds(1);
                            }

                            //Add Item to Sorted List with current time
                            _lstCurrentItems.Add(objDateTime, objKey);
                        }

                        //Add Item to Map containing min/max actual times...
                        _mapCacheItems.Add(objKey, new CacheItem<DateTime, T3>(objDateTime, objValue));

                        return;
                    }
                    //It Contains...
                    else
                    {
                        objPair = _mapCacheItems[objKey];
                        objPair.Value = objValue;
                        this.DoUpdatePairHistory(objKey, objPair);
                    }
                }
            }

            private void RemoveLastItem()
            {
                //Get first ordered DateTime/Index[0]...then its object key...then key...
                T2 objKey = _lstCurrentItems.Values[0];
                _lstCurrentItems.RemoveAt(0);

                //Remove Item from Dictionary...
                _mapCacheItems.Remove(objKey);

                //NO NEED to remove unnecessary items cause previous Collections have similar Capacity
                // -Collections are never decreased from Capacity-...so MaxLength ensures Cache prevents
                // undeterminated growing...
            }

            public bool Contains(T2 objKey)
            {
                return _mapCacheItems.ContainsKey(objKey);
            }

            /// <summary>
            /// A hit counts as a use and moves the key to the newest position, so frequently read
            /// items survive eviction.
            /// </summary>
            public T3 GetItem(T2 objKey)
            {
                lock (_objLocker)
                {
                    if (!_mapCacheItems.ContainsKey(objKey))
                    {
                        return default(T3);
                    }
                    else
                    {
                        CacheItem<DateTime, T3> objPair = _mapCacheItems[objKey];
                        this.DoUpdatePairHistory(objKey, objPair);

                        return objPair.Value;
                    }
                }
            }

            /// <summary>
            /// Moves a key from its old access time to a fresh one. The old time must also leave
            /// the sorted list, or a stale entry would later evict a key that was just used. The
            /// new time is probed before the old entry is removed, so it may be bumped past a time
            /// that is about to be freed.
            /// </summary>
            private void DoUpdatePairHistory(T2 objKey, CacheItem<DateTime, T3> objPair)
            {
                DateTime objOldLastAccess;
                lock (_objSortedLocker)
                {
                    //Update Dictionary...
                    objOldLastAccess = objPair.Key;
                    objPair.Key = DateTime.Now;

                    //If Key already exists, update it...
                    while (_lstCurrentItems.ContainsKey(objPair.Key))
                    {
                        objPair.Key = objPair.Key.AddMilliseconds(1);
                    }

                    _lstCurrentItems.Remove(objOldLastAccess);
                    _lstCurrentItems.Add(objPair.Key, objKey);
                }
            }

            /// <summary>
            /// Removing an absent key does nothing; otherwise both structures drop the entry
            /// together so they stay in step.
            /// </summary>
            public void Remove(T2 objKey)
            {
                lock (_objLocker)
                {
                    //If doesn't found Key...
                    if (!_mapCacheItems.ContainsKey(objKey))
                    {
                        return;
                    }

                    CacheItem<DateTime, T3> objPair = _mapCacheItems[objKey];

                    _lstCurrentItems.Remove(objPair.Key);
                    _mapCacheItems.Remove(objKey);
                }
            }

            public IList<T2> GetKeys()
            {
                return _mapCacheItems.Keys.ToList();
            }

            public void Clear()
            {
                lock (_objLocker)
                {
                    _mapCacheItems.Clear();
                }

                lock (_objSortedLocker)
                {
                    _lstCurrentItems.Clear();
                }
            }

            //Helps for Internal purposes...
            private class CacheItem<TKeyItem, TValueItem>
            {
                /// <summary>
                /// Mutable, so value and access time change in place without re-inserting into the
                /// dictionary. Key mirrors the time that keys this item in the sorted list.
                /// </summary>
                private TKeyItem _objKey;
                private TValueItem _objValue;

                public CacheItem(TKeyItem objKey, TValueItem objValue)
                {
                    _objKey = objKey;
                    _objValue = objValue;
                }

                public TKeyItem Key
                {
                    get { return _objKey; }
                    set { _objKey = value; }
                }

                public TValueItem Value
                {
                    get { return _objValue; }
                    set { _objValue = value; }
                }
            }
        }
    }
}
