    /*
     * Links a library resource to a finish option, carrying an extended description that starts
     * empty and exposing the option as the item's owner.
     */
    using PELRIMEX.Core.Entities;

    namespace PELRIMEX.Controller.Core.Entities
    {
        public class PELRIMEX_LIBRARY_RESOURCE_FINISH_OPTION : IEDITABLE_LIBRARY_RESOURCE_FINISH_OPTION
        {
            private IEDITABLE_LIBRARY_RESOURCE _objLibraryResource;
            private string _sDescription;
            private IOPTION _objOption;

            public PELRIMEX_LIBRARY_RESOURCE_FINISH_OPTION(IEDITABLE_LIBRARY_RESOURCE objLibraryResource, IOPTION objOption)
            {
                _objLibraryResource = objLibraryResource;
                _objOption = objOption;
                _sDescription = string.Empty;
            } 
            
            #region IEDITABLE_LIBRARY_RESOURCE_ITEM Members

            /// <summary>
            /// Explicit implementation so callers holding the base item interface get the same
            /// resource under its less specific type.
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

            public string Number
            {
                // Built on every read from the option's display number and description joined by
                // an underscore, e.g. display number "12" and description "Oak" give "12_Oak".
                get { return string.Format("{0}_{1}", _objOption.DisplayNumber, _objOption.Description); }
            }

            /// <summary>
            /// The owner is the wrapped option, the same object as Option.
            /// </summary>
            public IIDSEntity GetOwner()
            {
                return this.Option;
            }

            #endregion

            #region IEDITABLE_LIBRARY_RESOURCE_FINISH_OPTION Members

            public IOPTION Option
            {
                get { return _objOption; }
            }

            #endregion
        }
    }
