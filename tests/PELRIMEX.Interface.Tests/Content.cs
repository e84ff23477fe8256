/*
 * Sets up the shared state that every interface test needs, once per process, through a static
 * constructor. Calling Start is the trigger: its body is empty, but first use of the class runs
 * the constructor. The constructor points the user folders at Root, starts ServiceManager, copies
 * and registers the library, and hooks cleanup to domain unload. Test parallelization is off
 * because all tests share this ServiceManager and these folders.
 */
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

namespace PELRIMEX.Interface.Tests
{
    /// <summary>
    /// Starts the content library as the add-in does, once per run: the user's folders under the run's
    /// folder, ServiceManager over the XML DAO with PELRIMEX.Common.Interface's entity factories, and a copy of the test
    /// library as the main location.
    /// </summary>
    internal static class Content
    {
        /// <summary>
        /// A new GUID per run keeps runs from reusing each other's folders.
        /// </summary>
        public static readonly string Root = Path.Combine(Path.GetTempPath(), "pelrimex-interface-tests", Guid.NewGuid().ToString("N"));

        static Content()
        {
            // Set before Initialize so that folders resolved afterwards, such as the roaming path
            // given to the XML DAO, are built from Root.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Root, "config"));
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Root, "data"));
            ServiceManager.Initialize(new DefaultEntityFactoriesFactory(new LocalTypicalFactory(), new LibraryTypicalFactory(), new SmartSearchFactory(), new SharedFolderFactory(), new ModelFinishedItemFactory()),
                new XmlDAOFactory(ServiceMain.GetLocationDefaultRoamingPath(), new PELRIMEXParser()));

            string sLibrary = Path.Combine(Root, "Library");
            foreach (string sFile in Directory.GetFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Library"), "*", SearchOption.AllDirectories))
            {
                // The part of each source path after the library folder is appended to the copy
                // root, which keeps the folder tree.
                string sCopy = sLibrary + sFile.Substring(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Library").Length);
                Directory.CreateDirectory(Path.GetDirectoryName(sCopy));
                File.Copy(sFile, sCopy);
            }
            // Registered read-write so tests change the copy, not the library in the output
            // folder.
            ServiceManager.Current.LocationServices.SaveNewLocation("Main", sLibrary, LocationAccess.ReadWrite);

            AppDomain.CurrentDomain.DomainUnload += delegate
            {
                // The search DAO keeps each location's index in the shared application data.
                List<ILOCATION> lstLocations = new List<ILOCATION>();
                // Every registered location is listed so that each one's index folder can be
                // removed.
                ServiceManager.Current.LocationServices.LoadLocations(lstLocations);
                foreach (ILOCATION objLocation in lstLocations)
                {
                    string sIndexes = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "pelrenor", "Common", "LibIndexes", objLocation.Number);
                    if (Directory.Exists(sIndexes))
                    {
                        Directory.Delete(sIndexes, true);
                    }
                }
                // Root goes last, taking the copied library and the user folders with it.
                Directory.Delete(Root, true);
            };
        }

        /// <summary>
        /// Empty on purpose: calling it forces the static constructor to run.
        /// </summary>
        public static void Start()
        {
        }
    }
}
