/*
 * Builds the XML-backed controller DAOs (texture, library, option, pricing and typicals) for a
 * location, and turns caching off on each new DAO when IsCacheDisabled is true. The option DAO
 * reads textures through the texture DAO, and the library DAO reads both option rules and
 * textures, each obtained from this factory's base Get methods. The GetController methods hand
 * back the same DAOs typed to their controller interfaces. A backup flag is stored here and pushed
 * to the library DAOs held in _mapLibraryDAOs.
 */
using PELRIMEX.Core.DAO;
using PELRIMEX.Core.DAO.XmlDAO;
using PELRIMEX.Core.Entities;

namespace PELRIMEX.Controller.Core.DAO.XmlDAO
{
	public class XmlControllerDAOFactory : XmlDAOFactory, IControllerDAOFactory
	{
		public XmlControllerDAOFactory(string sLocationSourcePath, IProjectManager objProjectManager) : base (sLocationSourcePath, objProjectManager)
		{
		}

		protected override ITextureDAO CreateTextureDAO(ILOCATION objLocation)
		{
			ITextureDAO objDAO = new XmlControllerDAOTexture(objLocation);

			// cache enabled?
			if (IsCacheDisabled())
			{ objDAO.DisableCaching(); }

			return objDAO;
		}

		protected override ILibraryDAO CreateLibraryDAO(ILOCATION objLocation)
		{
			// GetOptionRule and GetTexture are passed as method-group delegates, so the library
			// DAO resolves option rules and textures through the option and texture DAOs of the
			// same location.
			ILibraryDAO objDAO = new XmlControllerDAOLibrary(objLocation, GetOptionDAO(objLocation).GetOptionRule, GetTextureDAO(objLocation).GetTexture, this.ProjectManager);

			// cache enabled?
			if (IsCacheDisabled())
			{ objDAO.DisableCaching(); }

			return objDAO;
		}

		protected override IOptionDAO CreateOptionDAO(ILOCATION objLocation)
		{
			IOptionDAO objDAO = new XmlControllerDAOOption(objLocation, GetTextureDAO(objLocation).GetTexture);

			// cache enabled?
			if (IsCacheDisabled())
			{ objDAO.DisableCaching(); }

			return objDAO;
		}

		protected override IPricingDAO CreatePricingDAO(ILOCATION objLocation)
		{
			IPricingDAO objDAO = new XmlControllerDAOPricing(objLocation);

			// cache enabled?
			if (IsCacheDisabled())
			{ objDAO.DisableCaching(); }

			return objDAO;
		}

		protected override ILibraryTypicalDAO CreateLibraryTypicalDAO(ILOCATION objLocation)
		{
			ILibraryTypicalDAO objDAO = new XmlControllerDAOTypicals(objLocation, this.ProjectManager);

			// cache enabled?
			if (IsCacheDisabled())
			{ objDAO.DisableCaching(); }

			return objDAO;
		}

		/// <summary>
		/// Starts false, is set only by EnableAllBackup and DisableAllBackup, and is reported by
		/// IsBackupEnabled.
		/// </summary>
		private bool _bBackupEnabled = false;

		public IControllerTextureDAO GetControllerTextureDAO(ILOCATION objLocation)
		{
			// A hard cast throws InvalidCastException if the base returns a DAO that lacks the
			// controller interface.
			return (IControllerTextureDAO)GetTextureDAO(objLocation);
		}

		public IControllerOptionDAO GetControllerOptionDAO(ILOCATION objLocation)
		{
			return (IControllerOptionDAO)GetOptionDAO(objLocation);
		}

		public IControllerLibraryDAO GetControllerLibraryDAO(ILOCATION objLocation)
		{
			return (IControllerLibraryDAO)GetLibraryDAO(objLocation);
		}

		public IControllerPricingDAO GetControllerPricingDAO(ILOCATION objLocation)
		{
			return (IControllerPricingDAO)GetPricingDAO(objLocation);
		}

		public IControllerLibraryTypicalDAO GetControllerLibraryTypicalDAO(ILOCATION objLocation)
		{
			return (IControllerLibraryTypicalDAO)GetLibraryTypicalDAO(objLocation);
		}

		public bool IsBackupEnabled()
		{
			return _bBackupEnabled;
		}
		public void DisableAllBackup()
		{
			_bBackupEnabled = false;
			// The loop updates only library DAOs already in the map, and each one must implement
			// IControllerLibraryDAO or the foreach cast throws.
			foreach (IControllerLibraryDAO objLibraryDAO in _mapLibraryDAOs.Values)
			{
				objLibraryDAO.DisableBackup();
			}
		}
		public void EnableAllBackup()
		{
			_bBackupEnabled = true;
			foreach (IControllerLibraryDAO objLibraryDAO in _mapLibraryDAOs.Values)
			{
				objLibraryDAO.EnableBackup();
			}
		}
	}
}
