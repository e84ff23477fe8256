using System;
using System.Collections.Generic;
using System.IO;
using PELRIMEX.Common.Interface.Factories;
using PELRIMEX.Common.Interface.Services;
using PELRIMEX.Core.DAO.XmlDAO;
using PELRIMEX.Core.Entities;
using PELRIMEX.Core.Factories;
using PELRIMEX.Core.Services;
using PELRIMEX.IO.File.Parser;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PELRIMEX.Common.Interface.Tests
{
    /// <summary>
    /// Starts the content library as the program does, once per run: the user's folders under the
    /// run's folder, ServiceManager over the XML DAO with this part's entity factories, and a copy
    /// of the test content library as the main location.
    /// </summary>
    internal static class Content
    {
        public static readonly string Root = Path.Combine(Path.GetTempPath(), "pelrimex-common-tests", Guid.NewGuid().ToString("N"));
        public static readonly ILOCATION Location;

        static Content()
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Root, "config"));
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Root, "data"));
            ServiceManager.Initialize(new DefaultEntityFactoriesFactory(new LocalTypicalFactory(), new LibraryTypicalFactory(), new SmartSearchFactory(), new SharedFolderFactory(), new ModelFinishedItemFactory()),
                new XmlDAOFactory(ServiceMain.GetLocationDefaultRoamingPath(), new PELRIMEXParser()));
            ServiceManager.Current.LocationServices.SaveNewLocation("Main", Copy("Library"), LocationAccess.ReadWrite);
            List<ILOCATION> lstLocations = new List<ILOCATION>();
            ServiceManager.Current.LocationServices.LoadLocations(lstLocations);
            Location = lstLocations[0];
        }

        public static void Start()
        {
        }

        public static LocationManager Manager
        {
            get { return ServiceManager.Current.GetManager(Location); }
        }

        public static IPRODUCT Product(string sLibrary, string sPartNumber)
        {
            return Manager.ProductServices.GetProduct(sPartNumber, Manager.LibraryServices.GetLibrary(sLibrary, Manager.AuthorServices.GetAuthor("A1")));
        }

        public static string NewFolder()
        {
            string sFolder = Path.Combine(Root, Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(sFolder);
            return sFolder;
        }

        /// <summary>
        /// A fresh copy of a folder of the test data, under the run's folder.
        /// </summary>
        public static string Copy(string sName)
        {
            string sSource = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, sName);
            string sTarget = Path.Combine(Root, sName + Guid.NewGuid().ToString("N"));
            foreach (string sFile in Directory.GetFiles(sSource, "*", SearchOption.AllDirectories))
            {
                string sCopy = sTarget + sFile.Substring(sSource.Length);
                Directory.CreateDirectory(Path.GetDirectoryName(sCopy));
                File.Copy(sFile, sCopy);
            }
            return sTarget;
        }
    }
}
