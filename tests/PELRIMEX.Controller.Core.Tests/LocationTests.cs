using System.Collections.Generic;
using System.IO;
using System.Linq;
using PELRIMEX.Controller.Core.Services;
using PELRIMEX.Core.Entities;
using PELRIMEX.Core.Services;
using Xunit;

namespace PELRIMEX.Controller.Core.Tests
{
    public class LocationTests
    {
        [Fact]
        public void LocationSwitchedOffIsNotEdited()
        {
            // Touching Manager runs the static setup first, so Main is already saved before Share
            // is added, whatever the test order.
            Assert.NotNull(Controller.Manager);
            string sPath = Path.Combine(Controller.Root, "Share");
            Directory.CreateDirectory(sPath);
            ServiceManager.Current.LocationServices.SaveNewLocation("Share", sPath, LocationAccess.Read);
            List<ILOCATION> lstLocations = new List<ILOCATION>();
            ServiceManager.Current.LocationServices.LoadLocations(lstLocations);
            // Switched off, then loaded again, so the object checked below reflects the saved
            // state.
            ServiceManager.Current.LocationServices.ChangeActive(lstLocations.Single(objLocation => objLocation.Name == "Share"), false);
            lstLocations.Clear();
            ServiceManager.Current.LocationServices.LoadLocations(lstLocations);
            ILOCATION objShare = lstLocations.Single(objLocation => objLocation.Name == "Share");

            Assert.False(objShare.IsAvailable);
            // The editing side refuses to open a location that is not available.
            Assert.Throws<LocationManagerInitializingException>(() => AuthorControllerManager.Current.GetManager(objShare));
        }
    }
}
