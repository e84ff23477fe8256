using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using PELRIMEX.Core.Entities;

namespace PELRIMEX.Core.DAO.XmlDAO
{
    /// <summary>
    /// Default implementation of the IEDITABLE_OPTION base class
    /// </summary>
    internal class XmlHollowOption : IEDITABLE_OPTION
    {
        /// <summary>
        /// The library that contains the option
        /// </summary>
        private ILIBRARY _objLibrary;
        /// <summary>
        /// The option number
        /// </summary>
        private string _sNumber;

        /// <summary>
        /// The method to use when get ask for the option
        /// </summary>
        private GetOptionHandler _evGetOption;

        /// <summary>
        /// The method to get the option if was already fetch
        /// </summary>
        private Func<IEDITABLE_OPTION> _fnGetRealObject;

        /// <summary>
        /// The real option in the database
        /// </summary>
        private IEDITABLE_OPTION _objRealObject;
        /// <summary>
        /// Initialize an instance of the class
        /// </summary>
        /// <param name="objLibrary">The library that contains option</param>
        /// <param name="sNumber">The option number</param>
        public XmlHollowOption(ILIBRARY objLibrary, string sNumber, GetOptionHandler evGetOption)
        {
            // Library and number are kept locally so they can be read without loading the real
            // option.
            _objLibrary = objLibrary;
            _sNumber = sNumber;

            // The real option stays null until the first member that needs it calls the loader.
            _objRealObject = null;
            _evGetOption = evGetOption;
            // The first call through this delegate loads the option, and every later call returns
            // the cached result.
            _fnGetRealObject = NotInitializedGet;
        }

        /// <summary>
        /// The option display number
        /// </summary>
        public string DisplayNumber
        {
            get
            {
                // Every member other than Number and Library goes through the delegate, so the
                // first such access triggers the load.
                return _fnGetRealObject().DisplayNumber;
            }
            set
            {
                _fnGetRealObject().DisplayNumber = value;
            }
        }
        /// <summary>
        /// The option description
        /// </summary>
        public string Description
        {
            get
            {
                return _fnGetRealObject().Description;
            }
            set
            {
                _fnGetRealObject().Description = value;
            }
        }
        /// <summary>
        /// The option color
        /// </summary>
        public int Color
        {
            get
            {
                return _fnGetRealObject().Color;
            }
            set
            {
                _fnGetRealObject().Color = value;
            }
        }
        /// <summary>
        /// The option color (red)
        /// </summary>
        public int ColorR
        {
            get
            {
                return _fnGetRealObject().ColorR;
            }
            set
            {
                _fnGetRealObject().ColorR = value;
            }
        }
        /// <summary>
        /// The option color (green)
        /// </summary>
        public int ColorG
        {
            get
            {
                return _fnGetRealObject().ColorG;
            }
            set
            {
                _fnGetRealObject().ColorG = value;
            }
        }
        /// <summary>
        /// The option color (blue)
        /// </summary>
        public int ColorB
        {
            get
            {
                return _fnGetRealObject().ColorB;
            }
            set
            {
                _fnGetRealObject().ColorB = value;
            }
        }
        /// <summary>
        /// The main texture of the option
        /// </summary>
        public IEDITABLE_TEXTURE MainTexture
        {
            get
            {
                return _fnGetRealObject().MainTexture;
            }
            set
            {
                _fnGetRealObject().MainTexture = value;
            }
        }

        /// <summary>
        /// The subgroup of the option
        /// </summary>
        public IEDITABLE_OPTION_GROUP SubGroup
        {
            get
            {
                return _fnGetRealObject().SubGroup;
            }
            set
            {
                _fnGetRealObject().SubGroup = value;
            }
        }

        /// <summary>
        /// The editable list of texture layers
        /// </summary>
        public IList<IEDITABLE_TEXTURE_LAYER> TextureLayers
        {
            get { return _fnGetRealObject().TextureLayers; }
        }

        #region IOption implementation
        /// <summary>
        /// The library that contains the option
        /// </summary>
        ILIBRARY IOPTION.Library
        {
            get { return _objLibrary; }
        }

        /// <summary>
        /// The option number
        /// </summary>
        public string Number
        {
            // Answered from the local field, so reading the number never triggers a load.
            get { return _sNumber; }
        }
        /// <summary>
        /// The main texture of the option
        /// </summary>
        ITEXTURE IOPTION.MainTexture
        {
            // The cast selects the IOPTION explicit implementation, which returns the read-only
            // typed texture rather than the editable one.
            get { return ((IOPTION)_fnGetRealObject()).MainTexture; }
        }

        /// <summary>
        /// The subgroup of the option
        /// </summary>
        IOPTION_GROUP IOPTION.SubGroup
        {
            get { return ((IOPTION)_fnGetRealObject()).SubGroup; }
        }

        /// <summary>
        /// The read-only list of texture layers
        /// </summary>
        ReadOnlyCollection<ITEXTURE_LAYER> IOPTION.TextureLayers
        {
            get { return ((IOPTION)_fnGetRealObject()).TextureLayers; }
        }
        #endregion

        /// <summary>
        /// Override the equals method to have an affirmative results if the compared object is an IOPTION and have
        /// the same Number
        /// </summary>
        /// <param name="objCompared">The object to compare</param>
        /// <returns>true if they are equals</returns>
        public override bool Equals(object objCompared)
        {
            // Compares the local number, ignoring case, so equality never forces a load and a
            // placeholder equals the loaded option it stands for.
            try
            {
                if (objCompared == null || !(objCompared is IOPTION))
                {
                    return false;
                }
                IOPTION objCompared2 = (IOPTION)objCompared;
                // A null Number on the other object is caught below and gives false.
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
            // The hash comes from the number, ignoring case as Equals does, so a placeholder
            // and its loaded option share a hash code.
            return _sNumber == null ? 0 : StringComparer.InvariantCultureIgnoreCase.GetHashCode(_sNumber);
        }

        /// <summary>
        /// Return the object itself after it initializes its fields
        /// </summary>
        /// <returns></returns>
        private IEDITABLE_OPTION NotInitializedGet()
        {
            // The handler runs with the stored library and number; whatever it returns, including
            // null, is cached and returned from then on.
            _objRealObject = _evGetOption(_objLibrary, _sNumber);
            // The delegate is swapped only after the handler returns, so if the handler throws,
            // the next access tries again.
            _fnGetRealObject = InitializedGet;

            return _objRealObject;
        }

        /// <summary>
        /// Return the object itself
        /// </summary>
        /// <returns></returns>
        private IEDITABLE_OPTION InitializedGet()
        {
            return _objRealObject;
        }
    }
}
