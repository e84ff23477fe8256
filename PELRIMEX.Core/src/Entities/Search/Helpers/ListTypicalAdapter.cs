using System;
using System.Collections;
using System.Collections.Generic;

namespace PELRIMEX.Core.Entities.Search.Helpers
{
    /// <summary>
    /// Lets a DAO fill what looks like a typical list. Each typical added is turned into a search
    /// result and reaches the result set unfiltered.
    /// </summary>
    public class ListTypicalAdapter : IList<IEDITABLE_TYPICAL>
    {
        private ISearchResultSet _objSearchResultSet;

        /// <summary>
        /// Every typical added through this adapter lands in this result set. The adapter stores
        /// nothing itself.
        /// </summary>
        public ListTypicalAdapter(ISearchResultSet objSearchResult)
        {
            _objSearchResultSet = objSearchResult;
        }

        #region IList<IEDITABLE_TYPICAL> Members

        public int IndexOf(IEDITABLE_TYPICAL item)
        {
            throw new NotImplementedException();
        }

        public void Insert(int index, IEDITABLE_TYPICAL item)
        {
            throw new NotImplementedException();
        }

        public void RemoveAt(int index)
        {
            throw new NotImplementedException();
        }

        public IEDITABLE_TYPICAL this[int index]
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
        /// Every typical is wrapped with relevancy 0.
        /// </summary>
        public void Add(IEDITABLE_TYPICAL objItem)
        {
            // Relevancy is always 0, so typicals added this way carry no ranking among themselves.
            // A new wrapper is made on each call, so adding the same typical twice gives two
            // separate results.
            _objSearchResultSet.AddResult(new TypicalSearchResult(objItem, 0));
        }

        public void Clear()
        {
            throw new NotImplementedException();
        }

        public bool Contains(IEDITABLE_TYPICAL item)
        {
            throw new NotImplementedException();
        }

        public void CopyTo(IEDITABLE_TYPICAL[] array, int arrayIndex)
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

        public bool Remove(IEDITABLE_TYPICAL item)
        {
            throw new NotImplementedException();
        }

        public IEnumerator<IEDITABLE_TYPICAL> GetEnumerator()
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
