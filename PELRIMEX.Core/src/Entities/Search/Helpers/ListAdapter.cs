using System;
using System.Collections;
using System.Collections.Generic;

namespace PELRIMEX.Core.Entities.Search.Helpers
{
    /// <summary>
    /// Lets a DAO fill what looks like a list of search results; each result added goes straight to
    /// the result set.
    /// </summary>
    public class ListAdapter : IList<ISearchResult>
    {
        private ISearchResultSet _objSearchResultSet;

        /// <summary>
        /// The result set passed here receives every Add. The adapter keeps no items of its own, so
        /// one adapter always writes into exactly one result set.
        /// </summary>
        public ListAdapter(ISearchResultSet objSearchResult)
        {
            _objSearchResultSet = objSearchResult;
        }

        #region IList<ISearchResult> Members

        public int IndexOf(ISearchResult item)
        {
            throw new NotImplementedException();
        }

        public void Insert(int index, ISearchResult item)
        {
            throw new NotImplementedException();
        }

        public void RemoveAt(int index)
        {
            throw new NotImplementedException();
        }

        public ISearchResult this[int index]
        {
            get
            {
                throw new NotImplementedException();
            }
            set
            {
                throw new NotImplementedException();
            }
        }

        /// <summary>
        /// The item is forwarded unchanged, with no null or duplicate check here. Whatever
        /// AddResult does with such input decides the outcome.
        /// </summary>
        public void Add(ISearchResult objItem)
        {
            _objSearchResultSet.AddResult(objItem);
        }

        public void Clear()
        {
            throw new NotImplementedException();
        }

        public bool Contains(ISearchResult item)
        {
            throw new NotImplementedException();
        }

        public void CopyTo(ISearchResult[] array, int arrayIndex)
        {
            throw new NotImplementedException();
        }

        public int Count
        {
            get { throw new NotImplementedException(); }
        }

        public bool IsReadOnly
        {
            get { throw new NotImplementedException(); }
        }

        public bool Remove(ISearchResult item)
        {
            throw new NotImplementedException();
        }

        public IEnumerator<ISearchResult> GetEnumerator()
        {
            throw new NotImplementedException();
        }

        #endregion

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
