using PelreNor.Basics.Entities;
using PelreNor.Basics.SettingsManager;
using PelreNor.Basics.Validator;
using PelreNor.Exception;
using PelreNor.Tests;
using PririNor.Database;
using PririNor.Tests;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PelreNor.Basics.Tests
{
    /// <summary>
    /// The namespace and main node name decide where the entity's XML mapping is looked up and how
    /// its XML is written.
    /// </summary>
    internal class ContactXMLManager : OFCXMLManager
    {
        public override string GetXMLNamespace() { return "PelreNor.Basics.Tests.XmlEntities"; }
        public override string GetXMLMainNodeName() { return "Contacts"; }
    }

    /// <summary>
    /// An entity as a host writes one: mapped by XmlEntities/OFC_CONTACT.xml, checked by its validators.
    /// </summary>
    public class OFC_CONTACT : OFCBasicEntity
    {
        /// <summary>
        /// Names of 1 to 20 characters fit the VARCHAR(20) column. Each failure has its own message
        /// key.
        /// </summary>
        [OFCStringRequiredFieldValidator(1, 20, "NameNull", "NameEmpty", "NameLong")]
        private string _sName;
        /// <summary>
        /// Both bounds are inclusive: 150 posts, 151 is refused with AgeHigh.
        /// </summary>
        [OFCIntegerRequiredFieldValidator(0, 150, "AgeLow", "AgeHigh")]
        private int _iAge;

        public OFC_CONTACT() { }
        public OFC_CONTACT(int iID) : base(iID) { }

        /// <summary>
        /// Setting the value it already holds leaves the entity original, as the load test checks.
        /// </summary>
        public string Name { get { return _sName; } set { _sName = ChangedProperty(_sName, value); } }
        public int Age { get { return _iAge; } set { _iAge = ChangedProperty(_iAge, value); } }

        protected override void InitializeObjects() { }
        /// <summary>
        /// Clear leaves the name empty and not null, so a contact without a name fails with
        /// NameEmpty.
        /// </summary>
        protected override void Clear() { _sName = ""; _iAge = 0; }
        protected override void CheckForLoad(OFCSessionKey objKey) { }
        /// <summary>
        /// Validators run only on post, never on load.
        /// </summary>
        protected override void CheckForPost(OFCSessionKey objKey) { CheckRequiredFields(); }
        protected override GSIDatabase GetDatabase() { return BasicsTests.Database; }
        protected override OFCXMLManager GetXMLManager() { return new ContactXMLManager(); }
    }

    public class BasicsTests
    {
        internal static readonly GSIDatabase Database = GSDatabaseFactory.GetInstance(GSDatabaseType.MySQL, MariaDb.CONNECTION);

        /// <summary>
        /// Every test rebuilds the table, so IDs start again at 1. The assembly runs its tests one
        /// at a time because they share this database.
        /// </summary>
        public BasicsTests()
        {
            Schema.Load("PelreNor.Basics.sql");
            MariaDb.Execute(
                "DROP TABLE IF EXISTS OFC_CONTACT",
                "CREATE TABLE OFC_CONTACT (ID INT AUTO_INCREMENT PRIMARY KEY, NM_CONTACT VARCHAR(20), NR_AGE INT, FL_ACTIVE BOOLEAN)",
                "DROP PROCEDURE IF EXISTS OFCSP_CONTACT_BY_ID",
                "CREATE PROCEDURE OFCSP_CONTACT_BY_ID(IN iID INT) SELECT * FROM OFC_CONTACT WHERE ID = iID");
        }

        [Fact]
        public void PostsLoadsAndTracksChangesThroughTheMapping()
        {
            OFC_CONTACT objContact = new OFC_CONTACT { Name = "Ana", Age = 30 };
            Assert.True(objContact.IsNew());
            objContact.Post();
            Assert.False(objContact.IsNew());

            OFC_CONTACT objLoaded = new OFC_CONTACT(objContact.ID);
            Assert.Equal("Ana", objLoaded.Name);
            Assert.Equal(30, objLoaded.Age);
            Assert.True(objLoaded.IsOriginal());
            objLoaded.Age = 30;
            Assert.True(objLoaded.IsOriginal());
            objLoaded.Age = 31;
            Assert.False(objLoaded.IsOriginal());
            objLoaded.Post();

            Assert.Equal(31, new OFC_CONTACT(objContact.ID).Age);
            // An ID that was never posted makes loading throw.
            Assert.Throws<OFCItemDoesNotExistsException>(() => new OFC_CONTACT(objContact.ID + 100));
        }

        [Fact]
        public void RequiredFieldValidatorsRefuseThePost()
        {
            Assert.Equal("NameEmpty", Assert.Throws<OFCFieldRequiredException>(() => new OFC_CONTACT { Age = 30 }.Post()).Message);
            Assert.Equal("NameNull", Assert.Throws<OFCFieldRequiredException>(() => new OFC_CONTACT { Name = null }.Post()).Message);
            Assert.Equal("NameLong", Assert.Throws<OFCFieldRequiredException>(() => new OFC_CONTACT { Name = new string('a', 21) }.Post()).Message);
            Assert.Equal("AgeHigh", Assert.Throws<OFCFieldRequiredException>(() => new OFC_CONTACT { Name = "Rui", Age = 151 }.Post()).Message);
            OFC_CONTACT objValid = new OFC_CONTACT { Name = "Rui", Age = 150 };
            objValid.Post();
            // The refused posts inserted nothing, so the first row stored gets ID 1.
            Assert.Equal(1, objValid.ID);
        }

        [Fact]
        public void WritesAndReadsItselfAsXml()
        {
            OFC_CONTACT objContact = new OFC_CONTACT { Name = "Bia", Age = 25 };
            objContact.Post();

            OFC_CONTACT objRead = new OFC_CONTACT();
            objRead.LoadFromXML(objContact.WriteToXML());

            Assert.Equal("Bia", objRead.Name);
            Assert.Equal(25, objRead.Age);
            // The XML carries the ID only as XMLID; the entity read from it is still new.
            Assert.Equal(objContact.ID.ToString(), objRead.XMLID);
            Assert.True(objRead.IsNew());
        }

        [Fact]
        public void WritesANullStringPropertyAsAnEmptyColumn()
        {
            Assert.Equal("", new OFC_CONTACT { Name = null }.WriteToXML().GetElementsByTagName("NM_CONTACT")[0].InnerText);
        }

        [Fact]
        public void SettingsAreStoredAndReadByKey()
        {
            OFCSettingsManager.InitializeDatabase(Database);
            OFCSettingsManager.SetResourceValue("SMTP_PORT", "25");
            // Setting a key that already exists overwrites its value.
            OFCSettingsManager.SetResourceValue("SMTP_PORT", "2525");
            Assert.Equal("2525", OFCSettingsManager.GetResourceValue("SMTP_PORT"));
            Assert.Throws<OFCItemDoesNotExistsException>(() => OFCSettingsManager.GetResourceValue("NO_SUCH_KEY"));

            // A bad password surfaces as a connection error when reading, not as a missing key.
            OFCSettingsManager.InitializeDatabase(GSDatabaseFactory.GetInstance(GSDatabaseType.MySQL, MariaDb.CONNECTION.Replace("Password=pririnor", "Password=wrong")));
            Assert.Throws<OFCDatabaseConnectionErrorException>(() => OFCSettingsManager.GetResourceValue("SMTP_PORT"));
        }

        [Fact]
        public void ResourcesAreReadByKeyAndCulture()
        {
            MariaDb.Execute("INSERT INTO OFC_GENERAL_RESOURCE (CD_KEY, CD_CULTURE, DS_VALUE) VALUES ('GREETING', 'en-US', 'Hello'), ('GREETING', 'pt-BR', 'Olá')");
            OFCGeneralResourceManager.InitializeResourceDatabase(Database);

            Assert.Equal("Olá", OFCGeneralResourceManager.GetResourceValue("GREETING", "pt-BR"));
            Assert.Equal("Hello", OFCGeneralResourceManager.GetResourceValue("GREETING", "en-US"));
            // There is no fallback to another culture for a missing one.
            Assert.Throws<OFCItemDoesNotExistsException>(() => OFCGeneralResourceManager.GetResourceValue("GREETING", "es-ES"));
        }
    }
}
