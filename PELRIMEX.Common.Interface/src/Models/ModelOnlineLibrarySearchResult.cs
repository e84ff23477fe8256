/*
 * Turns one search hit into bindable models: a new author model, a library model linked to that
 * author, and one product model per returned product, ordered by relevancy. Every property change
 * of the library is re-raised under the same name, so bindings on the search result follow install
 * status and progress. The five SearchResultProduct properties give display text for the first
 * five products by position, or an empty string when there are fewer.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

using PELRIMEX.Common.Interface.PELRIMEXSearchLibraryService;

namespace PELRIMEX.Common.Interface.Models
{
    public class ModelOnlineLibrarySearchResult : AModelAncestor
    {
        #region Constructors
        public ModelOnlineLibrarySearchResult( SearchResult objSearchResult )
        {
            _objOnlineAuthor = new ModelOnlineAuthor( objSearchResult.Author );
            _objOnlineLibrary = new ModelOnlineLibrary( _objOnlineAuthor, objSearchResult.Library );
            _objOnlineLibrary.PropertyChanged += objOnlineLibrary_PropertyChanged;
            _lstProducts = new List<ModelOnlineProduct>();

            // orderby sorts Relevancy ascending, so the product with the lowest Relevancy value
            // becomes SearchResultProduct1.
            foreach ( ContentCommunityResult objResult in from arrItem in objSearchResult.Products orderby arrItem.Relevancy select arrItem )
            {
                _lstProducts.Add( new ModelOnlineProduct( this, objResult ) );
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Forwarding names unchanged lets this object raise CurrentLibraryStatus,
        /// LibraryInstallProgress and the rest, even though it declares none of them itself.
        /// </summary>
        private void objOnlineLibrary_PropertyChanged( object sender, PropertyChangedEventArgs e )
        {
            FirePropertyChanged( e.PropertyName );
        }

        /// <summary>
        /// Returns an empty string when the index is past the end. With three products, indexes 3
        /// and 4, used by Product4 and Product5, yield empty text.
        /// </summary>
        private string GetProduct( int iIndex )
        {
            if ( _lstProducts.Count <= iIndex )
            {
                return string.Empty;
            }

            ModelOnlineProduct objProduct = _lstProducts[ iIndex ];
            return objProduct.ProductDisplay;
        }
        #endregion

        #region Properties
        public ModelOnlineAuthor Author
        {
            get
            {
                return _objOnlineAuthor;
            }
        }

        public ModelOnlineLibrary Library
        {
            get
            {
                return _objOnlineLibrary;
            }
        }

        public List<ModelOnlineProduct> Products
        {
            get
            {
                return _lstProducts;
            }
        }

        public bool IsPrivate
        {
            get
            {
                return _objOnlineLibrary.IsPrivate;
            }
        }

        public string Size
        {
            get
            {
                return _objOnlineLibrary.Size;
            }
        }

        public string SearchResultProduct1
        {
            get
            {
                return GetProduct( 0 );
            }
        }

        public string SearchResultProduct2
        {
            get
            {
                return GetProduct( 1 );
            }
        }

        public string SearchResultProduct3
        {
            get
            {
                return GetProduct( 2 );
            }
        }

        public string SearchResultProduct4
        {
            get
            {
                return GetProduct( 3 );
            }
        }

        public string SearchResultProduct5
        {
            get
            {
                return GetProduct( 4 );
            }
        }
        #endregion

        #region Attributes
        private ModelOnlineAuthor _objOnlineAuthor;
        private ModelOnlineLibrary _objOnlineLibrary;
        private List<ModelOnlineProduct> _lstProducts;
        #endregion
    }
}
