using System;
using PelreNor.Utilities.IO;
using PririNor.Collections;
using PririNor.Database;
using PririNor.Utilities;
using Xunit;

namespace PririNor.Tests
{
    [Serializable]
    public class GSContact : GSAItem
    {
        public string Name { get; set; }
        public int Age { get; set; }
    }

    /// <summary>
    /// LoadAll fills this list, and the type reported here is the type of each item in it.
    /// </summary>
    public class GSContactList : GSList
    {
        public override Type GetElementType()
        {
            return typeof(GSContact);
        }
    }

    public class DatabaseManagerTests
    {
        /// <summary>
        /// The mapping entities are looked up under this namespace in the assembly passed with it.
        /// </summary>
        private const string CONST_S_XML_NAMESPACE = "PririNor.Tests.XmlEntities";
        private readonly GSIDatabase _objDatabase = GSDatabaseFactory.GetInstance(GSDatabaseType.MySQL, MariaDb.CONNECTION);

        /// <summary>
        /// The table is recreated for every test. DS_NOTE is nullable, so a null Note can be saved.
        /// </summary>
        public DatabaseManagerTests()
        {
            MariaDb.Execute(
                "DROP TABLE IF EXISTS GS_CONTACT",
                "CREATE TABLE GS_CONTACT (ID INT AUTO_INCREMENT PRIMARY KEY, DS_NAME VARCHAR(50) NOT NULL, NR_AGE INT, DS_NOTE VARCHAR(50))",
                "DROP PROCEDURE IF EXISTS GSSP_CONTACT_BY_ID",
                "CREATE PROCEDURE GSSP_CONTACT_BY_ID(IN iID INT) SELECT * FROM GS_CONTACT WHERE ID = iID",
                "DROP PROCEDURE IF EXISTS GSSP_CONTACT_ALL",
                "CREATE PROCEDURE GSSP_CONTACT_ALL() SELECT * FROM GS_CONTACT ORDER BY DS_NAME");
        }

        private GSContact Save(string sName, int iAge, string sNote)
        {
            GSContact objContact = new GSContact { Name = sName, Age = iAge };
            // Note has no property on GSContact, so it is held as an optional property. The second
            // Save in the first test passes null for it.
            objContact.SetOptionalProperty("Note", sNote);
            Assert.True(GSDatabaseManager.Save(objContact, _objDatabase, CONST_S_XML_NAMESPACE, typeof(GSContact).Assembly));
            return objContact;
        }

        [Fact]
        public void SavesLoadsListsAndDeletesAnItemThroughItsMapping()
        {
            GSContact objSaved = Save("Rui", 40, "first");
            // Save writes the new ID back into the item.
            Assert.True(objSaved.ID > 0);
            Save("Ana", 30, null);

            GSContact objLoaded = new GSContact { ID = objSaved.ID };
            GSDatabaseManager.Load(objLoaded, _objDatabase, CONST_S_XML_NAMESPACE, typeof(GSContact).Assembly);
            Assert.Equal("Rui", objLoaded.Name);
            Assert.Equal(40, objLoaded.Age);
            Assert.Equal("first", objLoaded.GetOptionalProperty("Note"));

            objLoaded.Age = 41;
            // Saving an item that already has an ID updates that row, and the ID stays the same.
            GSDatabaseManager.Save(objLoaded, _objDatabase, CONST_S_XML_NAMESPACE, typeof(GSContact).Assembly);
            Assert.Equal(objSaved.ID, objLoaded.ID);

            GSContactList objList = new GSContactList();
            LoadAll(objList);
            // GSSP_CONTACT_ALL orders by DS_NAME, so Ana comes before Rui.
            Assert.Equal(2, objList.Count);
            Assert.Equal("Ana", ((GSContact)objList[0]).Name);
            Assert.Equal(41, ((GSContact)objList[1]).Age);
            Assert.Equal("first", objList[1].GetOptionalProperty("Note"));

            // Once the row is deleted, Load throws BRAVAFENEntityNotFoundInDatabaseException
            // instead of leaving the item empty.
            Assert.True(GSDatabaseManager.Delete(objLoaded, _objDatabase, CONST_S_XML_NAMESPACE, typeof(GSContact).Assembly));
            Assert.Throws<BRAVAFENEntityNotFoundInDatabaseException>(() =>
                GSDatabaseManager.Load(new GSContact { ID = objSaved.ID }, _objDatabase, CONST_S_XML_NAMESPACE, typeof(GSContact).Assembly));
        }

        [Fact]
        public void SaveDataInsertsThroughTheNamedCommand()
        {
            GSContact objContact = new GSContact { Name = "Eva", Age = 22 };
            // With ID 0 the named procedure finds no row, so SaveData inserts.
            Assert.True(GSDatabaseManager.SaveData(objContact, _objDatabase, "GSSP_CONTACT_BY_ID", new[] { "@iID" }, new object[] { 0 }, CONST_S_XML_NAMESPACE, typeof(GSContact).Assembly));

            GSContactList objList = new GSContactList();
            LoadAll(objList);
            // The table is new for this test, so Eva is the only row.
            Assert.Equal("Eva", ((GSContact)objList[0]).Name);
            Assert.Equal(22, ((GSContact)objList[0]).Age);
        }

        private void LoadAll(GSContactList objList)
        {
            GSIDatabaseCommand objCommand = _objDatabase.GetCommand();
            objCommand.StartCommand("GSSP_CONTACT_ALL");
            GSDatabaseManager.LoadList(objList, objCommand, _objDatabase, CONST_S_XML_NAMESPACE, typeof(GSContact).Assembly);
        }

        [Fact]
        public void SerializerCloneCopiesTheItemDeeply()
        {
            GSContact objContact = new GSContact { ID = 7, Name = "Rui", Age = 40 };
            objContact.SetOptionalProperty("Note", "first");

            GSContact objClone = (GSContact)OFCSerializer.Clone(objContact);
            // Changing the source after cloning must leave the clone's optional property as it
            // was.
            objContact.SetOptionalProperty("Note", "changed");

            Assert.NotSame(objContact, objClone);
            Assert.Equal(7, objClone.ID);
            Assert.Equal("Rui", objClone.Name);
            Assert.Equal("first", objClone.GetOptionalProperty("Note"));
        }
    }
}
