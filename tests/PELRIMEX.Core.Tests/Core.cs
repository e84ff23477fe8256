using System;
using System.Collections.Generic;
using System.IO;
using PELRIMEX.Core.DAO;
using PELRIMEX.Core.Entities;
using PELRIMEX.Core.Factories;
using PELRIMEX.Core.Services;
using PELRIMEX.Core.DAO.XmlDAO.Tests;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PELRIMEX.Core.Tests
{
    /// <summary>
    /// Starts the services as the program does, once per run: ServiceManager over the default entity
    /// factories and a DAO factory that hands each test location the DAOs the test gives it.
    /// </summary>
    internal static class Core
    {
        private static readonly Dictionary<string, Dictionary<string, object>> _mapDAOsByLocation = new Dictionary<string, Dictionary<string, object>>();

        /// <summary>
        /// The arguments of each ILocationDAO.SaveLocation call.
        /// </summary>
        public static readonly List<object[]> SavedLocations = new List<object[]>();

        public static readonly string TempRoot = Path.Combine(Path.GetTempPath(), "pelrimex-core-tests");

        static Core()
        {
            if (Directory.Exists(TempRoot))
            {
                Directory.Delete(TempRoot, true);
            }
            IDAOFactory objFactory = Fake.Of<IDAOFactory>(
                "GetOptionDAO", DAO("Option"),
                "GetLibraryDAO", DAO("Library"),
                "GetLibraryTypicalDAO", DAO("LibraryTypical"),
                "LocationDAO", Fake.Of<ILocationDAO>("SaveLocation", F(arrArgs => { SavedLocations.Add(arrArgs); return null; })));
            ServiceManager.Initialize(new DefaultEntityFactoriesFactory(null, null, null, null), objFactory);
        }

        public static Func<object[], object> F(Func<object[], object> objFunc)
        {
            return objFunc;
        }

        private static Func<object[], object> DAO(string sKind)
        {
            return F(arrArgs =>
            {
                object objDAO;
                _mapDAOsByLocation[((ILOCATION)arrArgs[0]).Number].TryGetValue(sKind, out objDAO);
                return objDAO;
            });
        }

        /// <summary>
        /// A new location in its own empty folder, served by the given DAOs ("Option", "Library",
        /// "LibraryTypical" and the DAO, in pairs).
        /// </summary>
        public static ILOCATION NewLocation(params object[] arrKindsAndDAOs)
        {
            string sNumber = Guid.NewGuid().ToString("N");
            string sPath = NewFolder();
            Dictionary<string, object> mapDAOs = new Dictionary<string, object>();
            for (int i = 0; i < arrKindsAndDAOs.Length; i += 2)
            {
                mapDAOs[(string)arrKindsAndDAOs[i]] = arrKindsAndDAOs[i + 1];
            }
            _mapDAOsByLocation[sNumber] = mapDAOs;
            return Fake.Of<ILOCATION>("Number", sNumber, "Name", "Location " + sNumber, "Path", sPath,
                "IsAvailable", true, "IsActive", true, "Access", LocationAccess.ReadWrite);
        }

        public static string NewFolder()
        {
            string sPath = Path.Combine(TempRoot, Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(sPath);
            return sPath;
        }
    }
}
