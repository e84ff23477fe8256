    /*
     * Holds a library resource's number, title and local flag together with the library it belongs
     * to.
     */
    using System;
    using PELRIMEX.Core.Entities;

    namespace PELRIMEX.Controller.Core.Entities
    {
        public class PELRIMEX_LIBRARY_RESOURCE : IEDITABLE_LIBRARY_RESOURCE
        {
            private ILIBRARY _objLibrary;
            private string _sNumber;
            private string _sTitle;
            private bool _bIsLocal;

            /// <summary>
            /// A new resource gets a freshly generated GUID string as its number, an empty title
            /// and IsLocal false; Number has no setter, so this value stays for the object's life.
            /// </summary>
            public PELRIMEX_LIBRARY_RESOURCE(ILIBRARY objLibrary)
            {
                _objLibrary = objLibrary;
                _sNumber = Guid.NewGuid().ToString(); ;
                _sTitle = string.Empty;
                _bIsLocal = false;
            }

            /// <summary>
            /// Takes number, title and local flag exactly as passed, for a resource whose number is
            /// already known.
            /// </summary>
            public PELRIMEX_LIBRARY_RESOURCE(ILIBRARY objLibrary, string sNumber, string sTitle, bool bIsLocal)
            {
                _objLibrary = objLibrary;
                _sNumber = sNumber;
                _sTitle = sTitle;
                _bIsLocal = bIsLocal;
            }

            #region IEDITABLE_LIBRARY_RESOURCE Members

            public ILIBRARY Library
            {
                get { return _objLibrary; }
            }

            public string Title
            {
                get { return _sTitle; }
                set { _sTitle = value; }
            }

            public string Number
            {
                get { return _sNumber; }
            }

            public bool IsLocal
            {
                get { return _bIsLocal; }
                set { _bIsLocal = value; }
            }

            #endregion
        }
    }
