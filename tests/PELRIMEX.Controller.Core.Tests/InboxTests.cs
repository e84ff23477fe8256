using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PELRIMEX.Controller.Core.Entities;
using PELRIMEX.Controller.Core.Services;
using PELRIMEX.Core.DAO.XmlDAO.Tests;
using PELRIMEX.Core.Entities;
using PELRIMEX.Core.Factories;
using PELRIMEX.Core.Services;
using Xunit;

namespace PELRIMEX.Controller.Core.Tests
{
    public class InboxTests
    {
        [Fact]
        public void TypicalSentToTheInboxIsImportedIntoALibrary()
        {
            PELRIMEX_LIBRARY objLibrary = Controller.NewLibrary();
            ILocalTypicalFactory objFactory = ServiceManager.Current.EntitiesFactory.LocalTypicalFactory;
            ALocalTypicalGroup objGroup = objFactory.CreateGroupInstance("G" + Guid.NewGuid().ToString("N"), "Offices");
            IThumbnail objThumbnail = Fake.Of<IThumbnail>("GetNewImageStreamInstance", (Func<object[], object>)(a => new MemoryStream(new byte[] { 1, 2, 3 })));
            ALocalTypical objTypical = objFactory.CreateTypicalInstance(objGroup, "T" + Guid.NewGuid().ToString("N"), "Office set", "Two chairs", Controller.Project(), objThumbnail);
            // Sending creates one package in the inbox that the editing side reads below.
            ServiceManager.Current.LocalTypicalServices.SendToContentControllerInbox(new List<ALocalTypical> { objTypical });

            ITypicalInboxServices objInbox = AuthorControllerManager.Current.TypicalInboxServices;
            List<ATypicalInboxPackage> lstPackages = new List<ATypicalInboxPackage>();
            objInbox.ReadTypicalInboxPackages(lstPackages);
            List<ALocalTypicalGroup> lstGroups = new List<ALocalTypicalGroup>();
            // Single: exactly one package is expected, and it is removed at the end so no other
            // test finds it.
            objInbox.ReadPackageTypicalGroups(lstGroups, lstPackages.Single());
            // Importing the group with no classification returns a new classification. The reading
            // side finds it below under the group's number and name.
            IEDITABLE_PRODUCT_CLASSIFICATION objClass = objInbox.ImportToLibrary(lstGroups.Single(), null, objLibrary);
            // The group's only typical goes into the classification just made.
            IEDITABLE_TYPICAL objImported = objInbox.ImportToLibrary(lstGroups[0].Single(), objClass, objLibrary);
            // Removing the package deletes its folder, which is checked at the end.
            objInbox.RemovePackage(lstPackages[0]);

            Assert.Equal(objTypical.Number, objImported.Number);
            ILIBRARY_TYPICAL objRead = Controller.Reader.LibraryTypicalServices.GetTypical(objTypical.Number, objLibrary.Number, objLibrary.Author.Number);
            Assert.Equal("Office set", objRead.Name);
            Assert.Equal("Two chairs", ((ITypical)objRead).Description);
            // The thumbnail's stream bytes 1, 2, 3 end up in Typicals/<number>.typ.img under the
            // library's common path.
            Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(Path.Combine(ServiceManager.GetCurrentLocationLibraryCommonPath(objLibrary), "Typicals", objTypical.Number + ".typ.img")));
            IAUTHOR objAuthor = Controller.Reader.AuthorServices.GetAuthor(objLibrary.Author.Number);
            IPRODUCT_CLASSIFICATION objReadClass = Controller.Reader.ProductServices.GetClassification(objGroup.Number, Controller.Reader.LibraryServices.GetLibrary(objLibrary.Number, objAuthor));
            Assert.Equal("Offices", objReadClass.Name);
            Assert.Equal(objTypical.Number, objReadClass.Typicals.Single().Number);
            Assert.False(Directory.Exists(lstPackages[0].Path));
        }
    }
}
