/*
 * Presents a search result set as an IList of editable products, so code that produces products
 * can push them in through Add. Each added product becomes a ProductSearchResult with relevancy 0.
 * The product's drawing and model files that are present are collected as GraphicResult entries,
 * and the graphic filter then decides whether the result enters the result set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PELRIMEX.Core.Requirements;

namespace PELRIMEX.Core.Entities.Search.Helpers
{
    public class ListProductAdapter : IList<IEDITABLE_PRODUCT>
    {
        private ISearchResultSet _objSearchResultSet;
        private IFilterStrategy _objGraphicFilter;

        /// <summary>
        /// Both references are stored as given and used on every Add; the filter is consulted for
        /// each item, so it must be non-null before the first Add.
        /// </summary>
        public ListProductAdapter(ISearchResultSet objSearchResult, IFilterStrategy objGraphicFilter)
        {
            _objSearchResultSet = objSearchResult;
            _objGraphicFilter = objGraphicFilter;
        }

        #region IList<IEDITABLE_PRODUCT> Members

        public int IndexOf(IEDITABLE_PRODUCT item)
        {
            throw new NotImplementedException();
        }

        public void Insert(int index, IEDITABLE_PRODUCT item)
        {
            throw new NotImplementedException();
        }

        public void RemoveAt(int index)
        {
            throw new NotImplementedException();
        }

        public IEDITABLE_PRODUCT this[int index]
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

        public void Add(IEDITABLE_PRODUCT objItem)
        {
            // Relevancy starts at 0 and is not computed here; the product itself becomes the
            // result's item.
            ProductSearchResult objResult = new ProductSearchResult(objItem, 0);

            // Graphics are gathered in a separate ProductSearchResultGraphics object, not in the
            // result's own graphic properties, and the filter receives both.
            ProductSearchResultGraphics objGraphics = new ProductSearchResultGraphics();
            // Each of the four file slots is copied only when present: a product with a DWG2D and
            // an RFA file gives a graphics object with those two entries, while DWG3D and RVT stay
            // unset.
            if (objItem.DWG2D != null)
            {
                objGraphics.DWG2D = new GraphicResult(objItem.DWG2D.Filename, objItem.DWG2D.FileSize);
            }
            if (objItem.DWG3D != null)
            {
                objGraphics.DWG3D = new GraphicResult(objItem.DWG3D.Filename, objItem.DWG3D.FileSize);
            }
            if (objItem.RFA != null)
            {
                objGraphics.RFA = new GraphicResult(objItem.RFA.Filename, objItem.RFA.FileSize);
            }
            if (objItem.RVT != null)
            {
                objGraphics.RVT = new GraphicResult(objItem.RVT.Filename, objItem.RVT.FileSize);
            }

            // A false answer drops the product silently: nothing is added and nothing is reported
            // to the caller.
            if (_objGraphicFilter.Filter(objResult, objGraphics))
            {
                _objSearchResultSet.AddResult(objResult);
            }
        }

        public void Clear()
        {
            throw new NotImplementedException();
        }

        public bool Contains(IEDITABLE_PRODUCT item)
        {
            throw new NotImplementedException();
        }

        public void CopyTo(IEDITABLE_PRODUCT[] array, int arrayIndex)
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

        public bool Remove(IEDITABLE_PRODUCT item)
        {
            throw new NotImplementedException();
        }

        public IEnumerator<IEDITABLE_PRODUCT> GetEnumerator()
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
