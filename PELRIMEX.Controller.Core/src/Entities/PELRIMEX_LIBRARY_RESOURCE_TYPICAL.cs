    /*
     * Links a library resource to a typical, carrying an extended description that starts empty
     * and exposing the typical as the item's owner.
     */
    using PELRIMEX.Core.Entities;

    namespace PELRIMEX.Controller.Core.Entities
    {
        public class PELRIMEX_LIBRARY_RESOURCE_TYPICAL : IEDITABLE_LIBRARY_RESOURCE_TYPICAL
        {
            private IEDITABLE_LIBRARY_RESOURCE _objLibraryResource;
            private string _sDescription;
            private ITypical _objTypical;

            public PELRIMEX_LIBRARY_RESOURCE_TYPICAL(IEDITABLE_LIBRARY_RESOURCE objLibraryResource, ITypical objTypical)
            {
                _objLibraryResource = objLibraryResource;
                _objTypical = objTypical;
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
            /// Read from the typical's own number on each access, so it follows later changes to
            /// the typical instead of a value taken at construction.
            /// </summary>
            public string Number
            {
                get { return _objTypical.Number; }
            }

            /// <summary>
            /// The owner is the wrapped typical, the same object as Typical.
            /// </summary>
            public IIDSEntity GetOwner()
            {
                return this.Typical;
            }

            #endregion

            #region IEDITABLE_LIBRARY_RESOURCE_TYPICAL Members

            public ITypical Typical
            {
                get { return _objTypical; }
            }

            #endregion
        }
    }
