using System;
using System.Globalization;
using System.IO;
using System.Threading;
using PELRIMEX.Core.Entities.Advertisement;
using PELRIMEX.Interface.Localization;
using PELRIMEX.Interface.Properties;
using PELRIMEX.Interface.Services;
using PELRIMEX.Interface.UI;
using Xunit;

namespace PELRIMEX.Interface.Tests
{
    public class SettingsTests
    {
        public SettingsTests()
        {
            // Runs before every test, as xUnit builds a new instance per test.
            Content.Start();
        }

        [Fact]
        public void UseRunsUnderTheUserLocaleAndRestoresTheCulturesEvenWhenItThrows()
        {
            CultureInfo objCulture = Thread.CurrentThread.CurrentCulture, objUICulture = Thread.CurrentThread.CurrentUICulture;
            try
            {
                // Here the user's locale is the thread's culture; a Spanish one is taken as es-ES.
                Thread.CurrentThread.CurrentCulture = new CultureInfo("es-MX");
                Thread.CurrentThread.CurrentUICulture = new CultureInfo("fr-FR");
                // Starts from null so the value Use leaves behind can be seen.
                Resources.Culture = null;
                string[] arrInside = null;

                Assert.Throws<InvalidOperationException>(() => OFCCultureOverride.Use(() =>
                {
                    arrInside = new[] { Thread.CurrentThread.CurrentCulture.Name, Thread.CurrentThread.CurrentUICulture.Name, Resources.Culture.Name };
                    // Throwing checks that the cultures are restored on the exception path too.
                    throw new InvalidOperationException();
                }));

                Assert.Equal(new[] { "es-ES", "es-ES", "es-ES" }, arrInside);
                Assert.Equal("es-MX", Thread.CurrentThread.CurrentCulture.Name);
                Assert.Equal("fr-FR", Thread.CurrentThread.CurrentUICulture.Name);
                // Resources.Culture is not put back to null: it ends as the restored UI culture.
                Assert.Equal("fr-FR", Resources.Culture.Name);
            }
            finally
            {
                // Clears what the test set, so other tests see the original cultures.
                Thread.CurrentThread.CurrentCulture = objCulture;
                Thread.CurrentThread.CurrentUICulture = objUICulture;
                Resources.Culture = null;
            }
        }

        [Fact]
        public void TheSaveProxySettingIsWrittenAndReadBack()
        {
            // 1 reads back as true and 0 as false.
            ServiceRegistry.SetSaveProxy(1);
            Assert.True(ServiceRegistry.GetSaveProxy());

            ServiceRegistry.SetSaveProxy(0);
            Assert.False(ServiceRegistry.GetSaveProxy());
        }

        [Fact]
        public void NoAdIsShownWhenNoneIsDueForTheProduct()
        {
            // The product's only ad is past its deadline; a shown ad would open a WPF window.
            string sPast = DateTime.Now.AddDays(-1).ToString("MM/dd/yyyy HH:mm:ss", CultureInfo.InvariantCulture);
            Directory.CreateDirectory(PELRIMEXDataPackageAd.CONST_S_DEFAULT_ADS_DIR);
            File.WriteAllText(Path.Combine(PELRIMEXDataPackageAd.CONST_S_DEFAULT_ADS_DIR, "pkg.xml"),
                "<?xml version=\"1.0\" encoding=\"Windows-1252\"?><dataPackage id=\"pkg\" released=\"03/15/2024 14:05:00\"><products><product seed=\"12\" name=\"Chair\" term=\"chair\"/></products><ads>" +
                "<ad id=\"1\" name=\"Ad1\" break=\"0\" runtime=\"30\" release=\"" + sPast + "\" deadline=\"" + sPast + "\" enabled=\"True\" fullscreen=\"False\"/>" +
                "</ads><sessions break=\"0\" id=\"9\"><session id=\"1\" name=\"All\"><ad id=\"1\"><product seed=\"12\"/></ad></session></sessions></dataPackage>");
            // Resetting makes the ad service read the package just written.
            PELRIMEX.Common.Interface.Services.AdService.ResetAds();

            // No assertion: the test fails only if ShowAd throws.
            WindowController.ShowAd(IntPtr.Zero, 12);
        }
    }
}
