using System;
using System.Collections.Generic;
using System.IO;
using PELRIMEX.Controller.Core.DAO.XmlDAO;
using PELRIMEX.Controller.Core.Entities;
using PELRIMEX.Controller.Core.Services;
using PELRIMEX.Core.DAO.XmlDAO;
using PELRIMEX.Core.DAO.XmlDAO.Tests;
using PELRIMEX.Core.Entities;
using PELRIMEX.Core.Entities.Typicals.LibraryTypicals;
using PELRIMEX.Core.Factories;
using PELRIMEX.Core.Services;
using PELRIMEX.IO.File.Parser;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PELRIMEX.Controller.Core.Tests
{
    /// <summary>
    /// Starts both sides as the program does, once per run, over one empty main location in a
    /// temporary folder: ServiceManager over the XML DAO factory (the reading side) and
    /// AuthorControllerManager over the controller's XML DAO factory (the editing side). The
    /// entity factories of the interface part are test doubles.
    /// </summary>
    internal static class Controller
    {
        /// <summary>
        /// A new folder per run, so no run reads files left by an earlier one; the unload handler
        /// deletes it.
        /// </summary>
        public static readonly string Root = Path.Combine(Path.GetTempPath(), "pelrimex-controller-tests", Guid.NewGuid().ToString("N"));
        public static readonly ILOCATION Location;
        public static readonly XmlControllerDAOFactory Factory;

        static Controller()
        {
            // Set before either side is initialized, so anything reading these variables finds
            // folders under Root rather than the user's own.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Root, "config"));
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Root, "data"));
            string sLocations = Path.Combine(Root, "locations.xml");
            // The folder must exist before SaveNewLocation registers it as the main location.
            Directory.CreateDirectory(Path.Combine(Root, "Main"));
            // The reading side goes first: the location is saved and loaded through it before the
            // editing side is started over the same file.
            ServiceManager.Initialize(new DefaultEntityFactoriesFactory(new LocalTypicals(), new LibraryTypicals(),
                    Fake.Of<ISmartSearchFactory>(), Fake.Of<ISharedFolderFactory>()),
                new XmlDAOFactory(sLocations, new PELRIMEXParser()));
            ServiceManager.Current.LocationServices.SaveNewLocation("Main", Path.Combine(Root, "Main"), LocationAccess.ReadWrite);
            List<ILOCATION> lstLocations = new List<ILOCATION>();
            ServiceManager.Current.LocationServices.LoadLocations(lstLocations);
            // Main is the only location saved at this point, so it is the first one loaded.
            Location = lstLocations[0];
            // Same locations file as the reading side, so both sides see one set of locations.
            Factory = new XmlControllerDAOFactory(sLocations, new PELRIMEXParser());
            AuthorControllerManager.Initialize(Factory);
            // Runs once, when the test domain unloads. The index folder under common application
            // data lies outside Root and is named by the location number, so it is deleted on its
            // own.
            AppDomain.CurrentDomain.DomainUnload += delegate
            {
                string sIndexes = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "pelrenor", "Common", "LibIndexes", Location.Number);
                if (Directory.Exists(sIndexes))
                {
                    Directory.Delete(sIndexes, true);
                }
                Directory.Delete(Root, true);
            };
        }

        /// <summary>
        /// The editing side of the main location.
        /// </summary>
        public static ControllerLocationManager Manager
        {
            get { return AuthorControllerManager.Current.GetManager(Location); }
        }

        /// <summary>
        /// The reading side of the main location.
        /// </summary>
        public static LocationManager Reader
        {
            get { return ServiceManager.Current.GetManager(Location); }
        }

        /// <summary>
        /// A new author with one library, both saved, under fresh numbers.
        /// </summary>
        public static PELRIMEX_LIBRARY NewLibrary()
        {
            // Fresh numbers on every call, so tests sharing the one location never meet each
            // other's data. The author is posted before the library that belongs to it.
            PELRIMEX_AUTHOR objAuthor = new PELRIMEX_AUTHOR(Location, "A" + Guid.NewGuid().ToString("N"), "Acme", ScaleUnitType.Millimeters, AngleUnitType.Degrees);
            Manager.AuthorServices.Post(objAuthor);
            PELRIMEX_LIBRARY objLibrary = new PELRIMEX_LIBRARY(objAuthor);
            objLibrary.Number = "L" + Guid.NewGuid().ToString("N");
            objLibrary.Name = "Chairs";
            Manager.LibraryServices.Post(objLibrary);
            return objLibrary;
        }

        /// <summary>
        /// The project of a typical, read from the typical of the PELRIMEX.Core.DAO.XmlDAO tests.
        /// </summary>
        public static IProject Project()
        {
            // The typical file has to be in the test output folder.
            return new PELRIMEXParser().GetProject(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TY1.typ.pelrimex"));
        }

        #region The interface part's entity factories

        /// <summary>
        /// Builds a library typical from the info, carrying over its project and thumbnail.
        /// </summary>
        private class LibraryTypicals : ILibraryTypicalFactory
        {
            public IEDITABLE_TYPICAL CreateTypicalInstance(ILibraryTypicalInfo objInfo, ILIBRARY objLibrary)
            {
                PELRIMEX_LIBRARY_TYPICAL objTypical = new PELRIMEX_LIBRARY_TYPICAL(objLibrary);
                objTypical.Number = objInfo.Number;
                objTypical.Name = objInfo.Name;
                objTypical.Description = objInfo.Description;
                objTypical.Project = objInfo.Project;
                objTypical.Thumbnail = objInfo.Thumbnail;
                return objTypical;
            }
        }

        private class LocalTypicals : ILocalTypicalFactory
        {
            public ALocalTypicalGroup CreateGroupInstance(string sNumber, string sName)
            {
                return new Group(sNumber, sName);
            }

            public ALocalTypical CreateTypicalInstance(ALocalTypicalGroup objGroup, string sNumber, string sName, string sDescription, IProject objProject, IThumbnail objThumbnail)
            {
                return new Typical(objGroup, sNumber, sName, sDescription, objThumbnail, objProject);
            }

            public ATypicalInboxPackage CreateInboxPackage(string sNumber, string sPath, string sComputer, string sAuthor)
            {
                return new Package(sNumber, sPath, sComputer, sAuthor);
            }
        }

        /// <summary>
        /// Bare subclasses, because the base types are abstract.
        /// </summary>
        private class Group : ALocalTypicalGroup
        {
            public Group(string sNumber, string sName) : base(sNumber, sName) { }
        }

        private class Typical : ALocalTypical
        {
            public Typical(ALocalTypicalGroup objGroup, string sNumber, string sName, string sDescription, IThumbnail objThumb, IProject objProject)
                : base(objGroup, sNumber, sName, sDescription, objThumb, objProject) { }
        }

        private class Package : ATypicalInboxPackage
        {
            public Package(string sNumber, string sPath, string sComputer, string sAuthor) : base(sNumber, sPath, sComputer, sAuthor) { }
        }

        #endregion
    }
}
