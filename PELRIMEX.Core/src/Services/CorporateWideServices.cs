using System.Linq;
using PELRIMEX.Core.Entities;
using PELRIMEX.Core.DAO;

namespace PELRIMEX.Core.Services
{
    /// <summary>
    /// Process-wide holder for the corporate settings DAO and one cached copy of the global
    /// settings.
    /// </summary>
    public class CorporateWideServices
    {
        private static CorporateWideServices _objCorporateServices;
        private static IGlobalSettings _objCachedGlobalSettings;
        private static ICorporateGlobalSettingsDAO _objGlobalSettingsDAO;

        /// <summary>
        /// Creates a static instance of the corporate wide services. The first time this method is
        ///  called the corporate wide services singleton is set up. Only the first argument is used
        /// </summary>
        /// <param name="objCorporateGlobalSettingsDAO">The DAO to use</param>
        public static void Initialize(ICorporateGlobalSettingsDAO objCorporateGlobalSettingsDAO)
        {
            // Later calls are ignored, so a different DAO passed afterwards never takes effect.
            if (_objCorporateServices == null)
            {
                _objCorporateServices = new CorporateWideServices(objCorporateGlobalSettingsDAO);
            }
        }

        /// <summary>
        /// Constructor method
        /// </summary>
        /// <param name="objCorporateGlobalSettingsDAO">The DAO to use</param>
        private CorporateWideServices(ICorporateGlobalSettingsDAO objCorporateGlobalSettingsDAO)
        {
            // The DAO field is static, so it is shared with every caller through Current.
            _objGlobalSettingsDAO = objCorporateGlobalSettingsDAO;
        }

        /// <summary>
        /// Gets the current singleton of the Corporate Wide Services class
        /// </summary>
        public static CorporateWideServices Current
        {
            get
            {
                // Null until Initialize has been called.
                return _objCorporateServices;
            }
        }

        /// <summary>
        /// Loads the Global settings from the corporate server
        /// </summary>
        /// <returns>Returns the requested ISettings</returns>
        public IGlobalSettings LoadGlobalSettings()
        {
            // Settings are read from the DAO once and then reused for the life of the process;
            // later server changes are not seen.
            if (_objCachedGlobalSettings == null)
            {
                _objCachedGlobalSettings = _objGlobalSettingsDAO.LoadGlobalSettings();
            }

            return _objCachedGlobalSettings;
        }
    }
}
