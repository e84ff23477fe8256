using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using PELRIMEX.Common.Interface.Models;
using PELRIMEX.Common.Interface.Services;
using PELRIMEX.Core.Entities;

namespace PELRIMEX.MEP.Interface.Service
{
    /// <summary>
    /// The plumbing style in use: the selected author and library (line), the nominal diameter and
    /// the values chosen for the library's suggested properties. Every choice is kept in the
    /// user's registry through ServiceRegistryMEP, so it is restored on the next start.
    /// </summary>
    public class StyleSingleton
    {
        #region Constants
        private const string CONST_S_PROP_NOMINAL_DIAMETER = "nominal_Diameter";
        private const string CONST_S_PROP_IS_THREADABLE = "isThreadable";
        private const string CONST_S_PROP_AUTO_ELBOW = "auto_Elbow";
        private const string CONST_S_PROP_AUTO_ELBOW45 = "auto_Elbow45";
        private const string CONST_S_PROP_IS_PLUMBING = "isPlumbling";
        #endregion

        #region Fields
        private static StyleSingleton _objInstance;

        private ModelAuthor _objSelectedAuthor;
        private ModelLibrary _objSelectedLibrary;
        #endregion

        #region Constructor
        private StyleSingleton()
        {
        }
        #endregion

        #region Properties
        public static StyleSingleton Instance
        {
            get
            {
                if (_objInstance == null)
                    _objInstance = new StyleSingleton();
                return _objInstance;
            }
        }

        /// <summary>
        /// The author of the style. While none is chosen, the last one kept in the registry is
        /// looked up among the authors of the main location.
        /// </summary>
        public ModelAuthor SelectedAuthor
        {
            get
            {
                if (_objSelectedAuthor == null && ServiceCache.MainLocation != null)
                {
                    string sAuthorNumber = null;
                    if (ServiceRegistryMEP.getLastAuthorNumberSelected(ref sAuthorNumber))
                        _objSelectedAuthor = ServiceCache.MainLocation.Authors.FirstOrDefault(x => x.Number == sAuthorNumber);
                }
                return _objSelectedAuthor;
            }
            set
            {
                if (_objSelectedAuthor == value)
                    return;

                // A library belongs to one author, so a new author drops the library chosen before.
                _objSelectedAuthor = value;
                _objSelectedLibrary = null;
                if (value != null)
                    ServiceRegistryMEP.setLastAuthorNumberSelected(value.Number);
            }
        }

        /// <summary>
        /// The library (line) of the style: the last one kept in the registry for the selected
        /// author, else the author's first plumbing library.
        /// </summary>
        public ModelLibrary SelectedLibrary
        {
            get
            {
                ModelAuthor objAuthor = SelectedAuthor;
                if (_objSelectedLibrary == null && objAuthor != null)
                {
                    List<ModelLibrary> lstLibraries = objAuthor.Libraries.Where(x => x.IsPlumbingLibrary(CONST_S_PROP_IS_PLUMBING)).ToList();
                    string sLibraryNumber = null;
                    if (ServiceRegistryMEP.getLastLibraryNumberSelected(ref sLibraryNumber))
                        _objSelectedLibrary = lstLibraries.FirstOrDefault(x => x.Number == sLibraryNumber);
                    if (_objSelectedLibrary == null)
                        _objSelectedLibrary = lstLibraries.FirstOrDefault();
                }
                return _objSelectedLibrary;
            }
            set
            {
                _objSelectedLibrary = value;
                if (value != null)
                    ServiceRegistryMEP.setLastLibraryNumberSelected(value.Number);
            }
        }

        /// <summary>
        /// The suggested properties of the selected library, each with the value last chosen for
        /// it (for the current nominal diameter) as its default.
        /// </summary>
        public IEnumerable<GENERIC_PROPERTY> SuggestedProperties
        {
            get
            {
                List<GENERIC_PROPERTY> lstProperties = new List<GENERIC_PROPERTY>();
                ModelLibrary objLibrary = SelectedLibrary;
                if (objLibrary == null)
                    return lstProperties;

                string sDiameter = GetNominalDiameterText(objLibrary);
                foreach (GENERIC_PROPERTY objProperty in objLibrary.PropertiesOnlySuggested)
                {
                    string sValue = CONST_S_PROP_NOMINAL_DIAMETER.Equals(objProperty.ID)
                        ? sDiameter
                        : ServiceRegistryMEP.getPropertyData(SelectedAuthor.Number, objLibrary.Number, sDiameter, objProperty.ID);

                    int iIndex = objProperty.Values.FindIndex(x => x.Value == sValue);
                    if (iIndex >= 0)
                        objProperty.DefaultValueIndex = iIndex;

                    lstProperties.Add(objProperty);
                }
                return lstProperties;
            }
        }

        /// <summary>
        /// The nominal diameter chosen for the style, 0 when there is none.
        /// </summary>
        public double SelectedNominalDiameter
        {
            get
            {
                double dDiameter;
                string sDiameter = GetNominalDiameterText(SelectedLibrary);
                if (!double.TryParse(sDiameter, NumberStyles.Float, CultureInfo.InvariantCulture, out dDiameter))
                    return 0d;
                return dDiameter;
            }
        }

        public bool IsThreadable
        {
            get { return GetBooleanProperty(CONST_S_PROP_IS_THREADABLE); }
        }

        public bool AutoElbow
        {
            get { return GetBooleanProperty(CONST_S_PROP_AUTO_ELBOW); }
        }

        public bool AutoElbow45
        {
            get { return GetBooleanProperty(CONST_S_PROP_AUTO_ELBOW45); }
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Keeps the value chosen for a suggested property: the nominal diameter as the last
        /// diameter, any other property under the author, library and nominal diameter.
        /// </summary>
        public void SetSuggestedProperty(string sPropertyId, IGENERIC_VALUE objValue)
        {
            if (CONST_S_PROP_NOMINAL_DIAMETER.Equals(sPropertyId))
            {
                ServiceRegistryMEP.setLastDiameterSelectedStyle(objValue.Value);
                return;
            }

            ModelLibrary objLibrary = SelectedLibrary;
            if (objLibrary == null)
                return;

            ServiceRegistryMEP.setLastStylePropertyChanged(SelectedAuthor.Number, objLibrary.Number, GetNominalDiameterText(objLibrary), sPropertyId, objValue.Value);
        }
        #endregion

        #region Private methods
        /// <summary>
        /// The last diameter kept in the registry, else the library's default nominal diameter.
        /// </summary>
        private static string GetNominalDiameterText(ModelLibrary objLibrary)
        {
            string sDiameter = null;
            if (ServiceRegistryMEP.getLastDiameterSelectedStyle(ref sDiameter))
                return sDiameter;

            if (objLibrary == null)
                return null;

            GENERIC_PROPERTY objProperty = objLibrary.PropertiesOnlySuggested.FirstOrDefault(x => CONST_S_PROP_NOMINAL_DIAMETER.Equals(x.ID));
            return objProperty == null ? null : objProperty.DefaultValue;
        }

        /// <summary>
        /// A flag of the style: the value chosen for the suggested property of that name, else the
        /// library's own property.
        /// </summary>
        private bool GetBooleanProperty(string sPropertyId)
        {
            ModelLibrary objLibrary = SelectedLibrary;
            if (objLibrary == null)
                return false;

            GENERIC_PROPERTY objProperty = SuggestedProperties.FirstOrDefault(x => sPropertyId.Equals(x.ID));
            if (objProperty == null)
                return objLibrary.IsPlumbingLibrary(sPropertyId);

            bool bResult;
            bool.TryParse(objProperty.DefaultValue, out bResult);
            return bResult;
        }
        #endregion
    }
}
