    /*
     * Links a library resource to a product, carrying an extended description that starts empty
     * and exposing the product as the item's owner.
     */
    using PELRIMEX.Core.Entities;

    namespace PELRIMEX.Controller.Core.Entities
    {
        public class PELRIMEX_LIBRARY_RESOURCE_PRODUCT : IEDITABLE_LIBRARY_RESOURCE_PRODUCT
        {
            private IEDITABLE_LIBRARY_RESOURCE _objLibraryResource;
            private string _sDescription;
            private IPRODUCT _objProduct;

            public PELRIMEX_LIBRARY_RESOURCE_PRODUCT(IEDITABLE_LIBRARY_RESOURCE objLibraryResource, IPRODUCT objProduct)
            {
                _objLibraryResource = objLibraryResource;
                _objProduct = objProduct;
                _sDescription = string.Empty;
            } 
            
            #region IEDITABLE_LIBRARY_RESOURCE_ITEM Members

            /// <summary>
            /// Explicit implementation returning the same resource to callers holding the base item
            /// interface.
            /// </summary>
            ILIBRARY_RESOURCE ILIBRARY_RESOURCE_ITEM.LibraryResource
            {
                get { return _objLibraryResource; }
            }

            public IEDITABLE_LIBRARY_RESOURCE LibraryResource
            {
                get { return _objLibraryResource; }
            }

            public string ExtendedDescription
            {
                get { return _sDescription; }
                set { _sDescription = value; }
            }

            /// <summary>
            /// Read from the product's part number on each access, so it follows later changes to
            /// the product instead of a value taken at construction.
            /// </summary>
            public string Number
            {
                get { return _objProduct.PartNumber; }
            }

            /// <summary>
            /// The owner is the wrapped product, the same object as Product.
            /// </summary>
            public IIDSEntity GetOwner()
            {
                return this.Product;
            }


            #endregion

            #region IEDITABLE_LIBRARY_RESOURCE_PRODUCT Members

            public IPRODUCT Product
            {
                get { return _objProduct; }
            }

            #endregion
        }
    }
