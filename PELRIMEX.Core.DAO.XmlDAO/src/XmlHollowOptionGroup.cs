using System;
using System.Collections.Generic;
using PELRIMEX.Core.Entities;
using System.Collections.ObjectModel;

namespace PELRIMEX.Core.DAO.XmlDAO
{
    /// <summary>
    /// Default implementation of the IEDITABLE_OPTION_GROUP base class
    /// </summary>
    internal class XmlHollowOptionGroup : IEDITABLE_OPTION_GROUP
    {
        /// <summary>
        /// The library that contains the option group
        /// </summary>
        private ILIBRARY _objLibrary;
        /// <summary>
        /// The option group number
        /// </summary>
        private string _sNumber;

        /// <summary>
        /// The method to use when get ask for the option group
        /// </summary>
        private GetOptionGroupHandler _evGetOptionGroup;

        /// <summary>
        /// The method to get the option group if was already fetch
        /// </summary>
        private Func<IEDITABLE_OPTION_GROUP> _fnGetRealObject;

        /// <summary>
        /// The real option group in the database
        /// </summary>
        private IEDITABLE_OPTION_GROUP _objRealObject;
        /// <summary>
        /// Initialize an instance of the class
        /// </summary>
        /// <param name="objLibrary">The library that contains option</param>
        /// <param name="sNumber">The option group number</param>
        public XmlHollowOptionGroup(ILIBRARY objLibrary, string sNumber, GetOptionGroupHandler evGetOptionGroup)
        {
            // Library and number are stored locally so they can be answered without a load.
            _objLibrary = objLibrary;
            _sNumber = sNumber;

            _objRealObject = null;
            _evGetOptionGroup = evGetOptionGroup;

            // Starts in the loading state; the first member that needs real data swaps this to the
            // cached getter.
            _fnGetRealObject = NotInitializedGet;
        }

        /// <summary>
        /// The library that contains the option group
        /// </summary>
        public ILIBRARY Library
        {
            get { return _objLibrary; }
        }
        /// <summary>
        /// The option group number
        /// </summary>
        public string Number
        {
            get { return _sNumber; }
        }

        /// <summary>
        /// The option group name
        /// </summary>
        public string Name
        {
            get
            {
                // Name and both list properties go through the loader, so the first access to any
                // of them fetches the real group.
                return _fnGetRealObject().Name;
            }
            set
            {
                _fnGetRealObject().Name = value;
            }
        }
        #region IOPTION_GROUP interface implementation
        /// <summary>
        /// The readonly list of options
        /// </summary>
        ReadOnlyCollection<IOPTION> IOPTION_GROUP.Options
        {
            get
            {
                // The cast picks the explicit read-only Options of the loaded group.
                return ((IOPTION_GROUP)_fnGetRealObject()).Options;
            }
        }

        /// <summary>
        /// The read-only list of texture layers
        /// </summary>
        ReadOnlyCollection<ITEXTURE_LAYER> IOPTION_GROUP.TextureLayers
        {
            get { return ((IOPTION_GROUP)_fnGetRealObject()).TextureLayers; }
        }

        /// <summary>
        /// The editable list of options
        /// </summary>
        public IList<IEDITABLE_OPTION> Options
        {
            get
            {
                return _fnGetRealObject().Options;
            }
        }
        /// <summary>
        /// The editable list of texture layers
        /// </summary>
        public IList<IEDITABLE_TEXTURE_LAYER> TextureLayers
        {
            get { return _fnGetRealObject().TextureLayers; }
        }

        /// <summary>
        /// Override the equals method to have an affirmative results if the compared object is an IOPTION_GROUP and
        /// have the same Number
        /// </summary>
        /// <param name="objCompared">The object to compare</param>
        /// <returns>true if they are equals</returns>
        public override bool Equals(object objCompared)
        {
            try
            {
                if (objCompared == null || !(objCompared is IOPTION_GROUP))
                {
                    return false;
                }
                IOPTION_GROUP objCompared2 = (IOPTION_GROUP)objCompared;
                // Compares the local number, so equality checks never trigger a load.
                return objCompared2.Number.Equals(_sNumber, StringComparison.InvariantCultureIgnoreCase);
            }
            catch (NullReferenceException)
            {
                return false;
            }
            catch (InvalidCastException)
            {
                return false;
            }
        }

        /// <summary>
        /// Override the GetHashCode methode to make sure two objects (even of the same instance) have the same HashCode
        /// </summary>
        /// <returns>The object hash code</returns>
        public override int GetHashCode()
        {
            // The hash comes from the number, matching the case-insensitive comparison in Equals.
            return _sNumber == null ? 0 : StringComparer.InvariantCultureIgnoreCase.GetHashCode(_sNumber);
        }
        #endregion

        /// <summary>
        /// Return the object itself after it initializes its fields
        /// </summary>
        /// <returns></returns>
        private IEDITABLE_OPTION_GROUP NotInitializedGet()
        {
            // The handler receives the stored library and number; its result, null included, is
            // cached.
            _objRealObject = _evGetOptionGroup(_objLibrary, _sNumber);
            // The delegate is swapped only after a successful fetch, so if the handler throws, the
            // next access tries again.
            _fnGetRealObject = InitializedGet;

            return _objRealObject;
        }
        /// <summary>
        /// Return the object itself
        /// </summary>
        /// <returns></returns>
        private IEDITABLE_OPTION_GROUP InitializedGet()
        {
            return _objRealObject;
        }
    }
}
