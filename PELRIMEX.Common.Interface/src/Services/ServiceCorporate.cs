using PELRIMEX.Core.DAO.XmlDAO.Common;
using PELRIMEX.Core.Entities;
using PELRIMEX.Core.Services;
using System.IO;
using System.Windows;

namespace PELRIMEX.Common.Interface.Services
{
    /// <summary>
    /// Provides global services that are application wise
    /// </summary>
    public static class ServiceCorporate
    {
        /// <summary>
        /// The XML used to store global settings
        /// </summary>
        private static string CONST_S_XML_GLOBAL_SETTINGS_FILENAME = "Settings.xml";

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        /// <remarks>This instance is not the Singleton design for this serivce, rather, something we use for initialization purpose under
        /// DAO pattern implemented using a single XML file.</remarks>
        private static void Initialize()
        {
            //First, create the data access object for global settings:
            string sGlobalSettingsFullFilename = Path.Combine(ServiceMain.GetDefaultRoamingPath(), 
                CONST_S_XML_GLOBAL_SETTINGS_FILENAME);

            // The settings file path is fixed when the factory is built, so the roaming path is
            // read only on the first initialization.
            XmlDAOWithoutLocationFactory xmlFactory = new XmlDAOWithoutLocationFactory(sGlobalSettingsFullFilename);

            //Second, we set this as the data access object for our services
            CorporateWideServices.Initialize(xmlFactory.GlobalSettingsDAO);
        }

        /// <summary>
        /// Loads the global settings.
        /// </summary>
        public static IGlobalSettings LoadGlobalSettings()
        {
            // Initialization is lazy: the first call builds the XML data access object and
            // registers it, and later calls reuse whatever CorporateWideServices.Current holds.
            // The check and the setup are not locked, so two first calls on different threads can
            // both run Initialize.
            if (CorporateWideServices.Current == null)
            {
                Initialize();
            }

            // This relies on Initialize leaving Current non-null; if it does not, this line throws
            // a NullReferenceException.
            return CorporateWideServices.Current.LoadGlobalSettings();
        }

    }
}
