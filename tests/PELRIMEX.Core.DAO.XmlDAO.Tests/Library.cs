using System;
using System.Collections.Generic;
using System.IO;
using PELRIMEX.Core.Entities;
using PELRIMEX.Core.Entities.Search;
using PELRIMEX.Core.Entities.Typicals.LibraryTypicals;
using PELRIMEX.Core.Factories;
using PELRIMEX.Core.Services;
using PELRIMEX.IO.File.Parser;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PELRIMEX.Core.DAO.XmlDAO.Tests
{
    /// <summary>
    /// Starts the services as the program does, once per run: ServiceManager over the XML DAO
    /// factory and the .pelrimex parser, with a copy of the test content library added as the main
    /// location. The entity factories of the interface part are test doubles.
    /// </summary>
    internal static class Library
    {
        /// <summary>
        /// A new Guid folder per run keeps runs from sharing files.
        /// </summary>
        public static readonly string Root = Path.Combine(Path.GetTempPath(), "pelrimex-xmldao-tests", Guid.NewGuid().ToString("N"));
        public static readonly ILOCATION Location;

        /// <summary>
        /// Runs once per AppDomain. All test classes share this ServiceManager and location, which
        /// is why parallel tests are disabled.
        /// </summary>
        static Library()
        {
            // The per-user folders (favorites, typicals, user preferences) go under the run's folder.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Root, "config"));
            // On Mono, Environment.GetFolderPath reads these variables, so they are set before
            // anything is initialized.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Root, "data"));
            // Tests write to a copy, so the test data in the output folder stays as shipped.
            string sPath = Copy("Library");
            // Each factory builds further doubles from its call's arguments, taken by position. A
            // shared folder's third argument is either a location or a parent folder whose
            // location is used.
            ServiceManager.Initialize(new DefaultEntityFactoriesFactory(null,
                    Fake.Of<ILibraryTypicalFactory>("CreateTypicalInstance", F(a => Typical((ILibraryTypicalInfo)a[0], (ILIBRARY)a[1]))),
                    Fake.Of<ISmartSearchFactory>("CreateSmartSearch", F(a => Fake.Of<ISmartSearch>("Number", a[0], "Name", a[1], "Search", a[2], "Location", a[3]))),
                    Fake.Of<ISharedFolderFactory>("CreateSharedFolder", F(a => Fake.Of<ISharedFolder>("Number", a[0], "Name", a[1], "Location", a[2] as ILOCATION ?? ((ISharedFolder)a[2]).Location, "Parent", a[2] as ISharedFolder)),
                        "CreateSharedSmartSearch", F(a => Fake.Of<ISharedSmartSearch>("Number", a[0], "Name", a[1], "Search", a[2], "Location", a[3])))),
                new XmlDAOFactory(Path.Combine(Root, "locations.xml"), new PELRIMEXParser()));
            // The first location saved is lstLocations[0] and stays the main location, as
            // LocationTests checks.
            ServiceManager.Current.LocationServices.SaveNewLocation("Main", sPath, LocationAccess.ReadWrite);
            List<ILOCATION> lstLocations = new List<ILOCATION>();
            ServiceManager.Current.LocationServices.LoadLocations(lstLocations);
            Location = lstLocations[0];
            // Runs after all tests and loads the locations again, because tests add more of them.
            AppDomain.CurrentDomain.DomainUnload += delegate
            {
                // The search DAO keeps each location's index cache in the shared application data.
                lstLocations.Clear();
                ServiceManager.Current.LocationServices.LoadLocations(lstLocations);
                foreach (ILOCATION objLocation in lstLocations)
                {
                    string sIndexes = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "pelrenor", "Common", "LibIndexes", objLocation.Number);
                    if (Directory.Exists(sIndexes))
                    {
                        Directory.Delete(sIndexes, true);
                    }
                }
                // Root goes last, because the loop above reads locations.xml under Root to find
                // the index folders.
                Directory.Delete(Root, true);
            };
        }

        public static LocationManager Manager
        {
            // Looked up on each use rather than kept.
            get { return ServiceManager.Current.GetManager(Location); }
        }

        /// <summary>
        /// Only gives a lambda the type Func&lt;object[], object&gt;, so Fake calls it instead of
        /// returning it.
        /// </summary>
        public static Func<object[], object> F(Func<object[], object> objFunc)
        {
            return objFunc;
        }

        private static IEDITABLE_TYPICAL Typical(ILibraryTypicalInfo objInfo, ILIBRARY objLibrary)
        {
            // Project is a Func, so each call reads objInfo.Project afresh.
            return Fake.Of<IEDITABLE_TYPICAL>("Number", objInfo.Number, "Identifier", objInfo.Number, "Name", objInfo.Name, "Description", objInfo.Description, "EntityType", "TYPICAL",
                "Library", objLibrary, "Project", F(a => objInfo.Project));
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
                // The source prefix is cut so the relative path is kept. For example,
                // Library/A1/L1/x.xml becomes target/A1/L1/x.xml. Only files are copied, so empty
                // folders are not.
                string sCopy = sTarget + sFile.Substring(sSource.Length);
                Directory.CreateDirectory(Path.GetDirectoryName(sCopy));
                File.Copy(sFile, sCopy);
            }
            return sTarget;
        }

        public static IAUTHOR Author
        {
            // Author A1 and library L1 are in the test content library.
            get { return Manager.AuthorServices.GetAuthor("A1"); }
        }

        public static ILIBRARY Chairs
        {
            get { return Manager.LibraryServices.GetLibrary("L1", Author); }
        }

        public static IPRODUCT Product(string sPartNumber)
        {
            return Manager.ProductServices.GetProduct(sPartNumber, Chairs);
        }
    }
}
