/*
 * Creates the corporate global settings DAO once from the given settings path and hands out that
 * same instance through GlobalSettingsDAO, without needing any ILOCATION.
 */
using PELRIMEX.Core.Entities;
using PELRIMEX.Core.DAO;
using PELRIMEX.Core.Utils.IOLongPaths;

namespace PELRIMEX.Core.DAO.XmlDAO.Common
{
    public class XmlDAOWithoutLocationFactory : IDAOWithoutLocationFactory, PELRIMEX.Core.Requirements.R_RALMETEC2014_3491
    {
        private ICorporateGlobalSettingsDAO _objGlobalSettingsDAO;

        public XmlDAOWithoutLocationFactory(string sGlobalSettingsPath)
        {
            _objGlobalSettingsDAO = new XmlDAOCorporateGlobalSettings(sGlobalSettingsPath);
        }

        #region IDAOWithoutLocationFactory Members

        public ICorporateGlobalSettingsDAO GlobalSettingsDAO
        {
            get { return _objGlobalSettingsDAO; }
        }

        #endregion
    }
}
