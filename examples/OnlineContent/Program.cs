using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using MelnoNia.Client;
using PELRIMEX.Common.Interface;
using PELRIMEX.Common.Interface.Factories;
using PELRIMEX.Common.Interface.PELRIMEXSearchLibraryService;
using PELRIMEX.Common.Interface.Services;
using PELRIMEX.Core.DAO.XmlDAO;
using PELRIMEX.Core.Entities;
using PELRIMEX.Core.Entities.Search;
using PELRIMEX.Core.Factories;
using PELRIMEX.Core.Services;
using PELRIMEX.IO.File.Parser;

namespace OnlineContent
{
    /// <summary>
    /// Does what 003's online windows do (WPF, which Mono lacks): signs in through the sign-in dialog,
    /// answering it as a user would (first with a wrong password), lists the authors and their
    /// libraries, searches the online libraries, downloads a library with its prices into a local
    /// location, then a product's graphic, and mails the search results to the user. Run it under
    /// Xvfb (the dialog is WinForms).
    /// Arguments: e-mail, password, local library folder, author number, library number, search term.
    /// </summary>
    internal static class Program
    {
        [STAThread]
        private static int Main(string[] asArgs)
        {
            // Exit codes are 2 for bad usage, 1 for a failed sign-in, and 0 when every step ran.
            if (asArgs.Length != 6)
            {
                Console.Error.WriteLine("usage: OnlineContent.exe EMAIL PASSWORD FOLDER AUTHOR LIBRARY TERM");
                return 2;
            }
            string sEmail = asArgs[0], sPassword = asArgs[1], sAuthor = asArgs[3], sLibrary = asArgs[4], sTerm = asArgs[5];
            ServiceLogger.Initialize();
            ServiceManager.Initialize(new DefaultEntityFactoriesFactory(new LocalTypicalFactory(), new LibraryTypicalFactory(), new SmartSearchFactory(),
                new SharedFolderFactory(), new ModelFinishedItemFactory()), new XmlDAOFactory(ServiceMain.GetLocationDefaultRoamingPath(), new PELRIMEXParser()));

            // A WinForms timer ticks through the message loop of the thread that made it. No
            // Application.Run is called, so it can only fire while the modal sign-in dialog runs
            // its loop inside DoLogin below. Until then it rechecks every 100 ms.
            Timer objTimer = new Timer { Interval = 100 };
            objTimer.Tick += delegate
            {
                // The newest open form is taken to be the sign-in dialog. Ticks do nothing until
                // it is shown.
                Form frmLogin = Application.OpenForms.Cast<Form>().LastOrDefault();
                if (frmLogin == null || !frmLogin.Visible)
                    return;
                // Stopped before answering, so the dialog is filled in only once even if the
                // clicks below pump more messages.
                objTimer.Stop();
                // Relies on the order of the dialog's direct child text boxes: the e-mail first,
                // then the password.
                TextBox[] arrBoxes = frmLogin.Controls.OfType<TextBox>().ToArray();
                arrBoxes[0].Text = sEmail;
                // A wrong password first, so the dialog's last label shows its refusal message.
                arrBoxes[1].Text = "not-" + sPassword;
                frmLogin.AcceptButton.PerformClick();
                Console.WriteLine("sign-in dialog, a wrong password: \"{0}\"", frmLogin.Controls.OfType<Label>().Last().Text);
                arrBoxes[1].Text = sPassword;
                frmLogin.AcceptButton.PerformClick();
                // If the real password also failed, the dialog is cancelled so that DoLogin
                // returns and the program exits with 1 instead of waiting forever.
                if (frmLogin.DialogResult != DialogResult.OK)
                    frmLogin.CancelButton.PerformClick();
            };
            objTimer.Start();
            DialogResult enumResult = NETInterfaceController.DoLogin(null, ServiceLogger.Logger);
            if (enumResult != DialogResult.OK)
            {
                Console.WriteLine("sign-in dialog: {0}", enumResult);
                return 1;
            }
            Console.WriteLine("sign-in dialog, the password: {0}, signed in as {1}, session {2}", enumResult, NETClientController.Current.SessionInfo.User.Name, ServiceMain.SessionKey);

            foreach (var objAuthor in ServiceWeb.GetAuthors())
            {
                Console.WriteLine("author {0} {1}:", objAuthor.Number, objAuthor.Name);
                foreach (var objOnline in ServiceWeb.GetLibraries(objAuthor.Number))
                    Console.WriteLine("  library {0} {1}, version {2}", objOnline.Number, objOnline.Name, objOnline.Version);
            }

            List<string> lstFound = new List<string>();
            foreach (SearchResult objResult in ServiceWeb.SearchAllLibrariesWithUser(sTerm, SearchGraphicFilter.Any))
                foreach (ContentCommunityResult objProduct in objResult.Products)
                    lstFound.Add(string.Format("{0}/{1} {2}: {3}", objResult.Author.Number, objResult.Library.Number, objProduct.PartNumber, objProduct.Description));
            Console.WriteLine("search \"{0}\": {1}", sTerm, string.Join("; ", lstFound));

            ILOCATION objLocation = GetLocation(Path.GetFullPath(asArgs[2]));
            LocationManager objManager = ServiceManager.Current.GetManager(objLocation);
            // Arguments are evaluated left to right, so each download is logged with the server
            // before it runs.
            Console.WriteLine("download {0}/{1} into {2}: logged {3}, downloaded {4}", sAuthor, sLibrary, objLocation.Path, ServiceWeb.LogDownloadLibrary(sAuthor, sLibrary),
                objManager.LibraryServices.DownloadLibrary(sAuthor, sLibrary, new LibraryDownloader(new LibraryDownloadInfo(objLocation, sAuthor, sLibrary))));
            Console.WriteLine("its prices: logged {0}, downloaded {1}", ServiceWeb.LogDownloadLibraryPrices(sAuthor, sLibrary),
                objManager.PricingServices.DownloadPricingMetadata(sAuthor, sLibrary, new PriceMetadataDownloader(new ExtendedMetadataDownloadInfo(objLocation, sAuthor, sLibrary), false)));

            // Read back from the local location the library was just downloaded into, not from the
            // server.
            ILIBRARY objLibrary = objManager.LibraryServices.GetLibrary(sLibrary, objManager.AuthorServices.GetAuthor(sAuthor));
            List<IEDITABLE_PRICE_ZONE> lstZones = new List<IEDITABLE_PRICE_ZONE>();
            objManager.PricingServices.LoadPriceZones(lstZones, objLibrary);
            List<IPRODUCT> lstProducts = new List<IPRODUCT>();
            objManager.ProductServices.LoadAllProducts(lstProducts, objLibrary);
            foreach (IPRODUCT objProduct in lstProducts)
                Console.WriteLine("  {0} {1}: {2}", objProduct.PartNumber, objProduct.Description, string.Join(", ", lstZones.Select(objZone => objZone.Name + " " + objManager.PricingServices.GetProductPrice(objProduct, objZone))));

            // First throws if no product has a 2D drawing, which ends the example with an
            // exception.
            IGRAPHIC_ANCESTOR objGraphic = (IGRAPHIC_ANCESTOR)lstProducts.First(objProduct => objProduct.DWG2D != null).DWG2D;
            string sGraphic = objManager.ProductServices.GetGraphicFileFullPath(objGraphic, new ProductDownloader(objGraphic, false));
            Console.WriteLine("graphic {0}: {1} bytes", sGraphic, new FileInfo(sGraphic).Length);

            Console.WriteLine("mail the search results to {0}: sent {1}", sEmail, ServiceWeb.SendMail(sEmail, "Search: " + sTerm, "<p>" + string.Join("<br/>", lstFound) + "</p>", true));
            return 0;
        }

        /// <summary>
        /// The user's content location in the folder, saved as a new (read-write) location the first time.
        /// </summary>
        private static ILOCATION GetLocation(string sFolder)
        {
            // Location paths are compared as exact strings, which is why the caller passes a full
            // path. The folder is created before it is saved as a location.
            Directory.CreateDirectory(sFolder);
            List<ILOCATION> lstLocations = new List<ILOCATION>();
            ServiceManager.Current.LocationServices.LoadLocations(lstLocations);
            if (!lstLocations.Any(objLocation => objLocation.Path == sFolder))
            {
                // The location is named after the folder's last part. The list is reloaded so that
                // the saved entry itself is returned.
                ServiceManager.Current.LocationServices.SaveNewLocation(Path.GetFileName(sFolder), sFolder, LocationAccess.ReadWrite);
                ServiceManager.Current.LocationServices.LoadLocations(lstLocations);
            }
            return lstLocations.First(objLocation => objLocation.Path == sFolder);
        }
    }
}
