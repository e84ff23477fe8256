/*
 * Tests the MySQL command wrapper against a live MariaDB, covering table-level insert, read, edit
 * and delete, stored procedures with input and output parameters, and parameterised text queries.
 * The constructor rebuilds the GS_CLIENT table and two of its procedures before each test, so
 * every test starts from an empty table. Each test gets a command from GSDatabaseFactory. It then
 * calls Start or StartCommand, adds parameters and calls Open before any Read. After a Read
 * returns true, the test reads the row's fields through FieldByName.
 */
using PririNor.Database;
using Xunit;

namespace PririNor.Database.Tests
{
    public class MySQLDatabaseTests
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so this runs before each one; dropping and
        /// recreating GS_CLIENT empties it and restarts its AUTO_INCREMENT ids.
        /// </summary>
        public MySQLDatabaseTests()
        {
            PririNor.Tests.MariaDb.Execute(
                "DROP TABLE IF EXISTS GS_CLIENT",
                "CREATE TABLE GS_CLIENT (ID INT AUTO_INCREMENT PRIMARY KEY, DS_NAME VARCHAR(50), NR_AGE INT)",
                "DROP PROCEDURE IF EXISTS GSSP_CLIENT_BY_ID",
                "CREATE PROCEDURE GSSP_CLIENT_BY_ID(IN iID INT) SELECT * FROM GS_CLIENT WHERE ID = iID",
                "DROP PROCEDURE IF EXISTS GSSP_CLIENT_BY_MIN_AGE",
                "CREATE PROCEDURE GSSP_CLIENT_BY_MIN_AGE(IN iMinAge INT) SELECT * FROM GS_CLIENT WHERE NR_AGE >= iMinAge ORDER BY NR_AGE");
        }

        /// <summary>
        /// Start takes the table name, while the other tests use StartCommand with a procedure name
        /// or SQL text; the returned command is already open, and the caller must call Read before
        /// touching fields.
        /// </summary>
        private static GSIDatabaseCommand OpenClient(int iID)
        {
            GSIDatabase objDatabase = GSDatabaseFactory.GetInstance("mysql", PririNor.Tests.MariaDb.CONNECTION);
            GSIDatabaseCommand objCommand = objDatabase.GetCommand();
            objCommand.Start("GS_CLIENT");
            objCommand.AddParameter("@iID", iID);
            objCommand.Open();
            return objCommand;
        }

        /// <summary>
        /// Inserts one row and returns its generated id.
        /// </summary>
        private static int InsertClient(string sName, int iAge)
        {
            // Asking for id 0 matches no row, because AUTO_INCREMENT ids start at 1, so the
            // command opens on an empty result that Insert can add to.
            GSIDatabaseCommand objCommand = OpenClient(0);
            Assert.False(objCommand.Read());
            objCommand.Insert();
            objCommand.FieldByName("DS_NAME").AsString = sName;
            objCommand.FieldByName("NR_AGE").AsInteger = iAge;
            // Post must succeed before GetIdentity can report the new row's id.
            Assert.True(objCommand.Post());
            // GetIdentity's result is converted with Convert.ToInt32 rather than cast, so any
            // numeric type it returns is accepted.
            return System.Convert.ToInt32(objCommand.GetIdentity());
        }

        [Fact]
        public void InsertsReadsEditsAndDeletesThroughTheTableProcedure()
        {
            // The table is fresh, so this is the first row and gets a positive id.
            int iID = InsertClient("Ana", 31);
            Assert.True(iID > 0);

            GSIDatabaseCommand objCommand = OpenClient(iID);
            Assert.True(objCommand.Read());
            Assert.Equal("Ana", objCommand.FieldByName("DS_NAME").AsString);
            Assert.Equal(31, objCommand.FieldByName("NR_AGE").AsInteger);
            // Edit followed by Post writes the change; the test reopens the row below to check the
            // database rather than the command's own copy.
            objCommand.Edit();
            objCommand.FieldByName("DS_NAME").AsString = "Ana Maria";
            objCommand.Post();

            objCommand = OpenClient(iID);
            Assert.True(objCommand.Read());
            Assert.Equal("Ana Maria", objCommand.FieldByName("DS_NAME").AsString);
            // Delete also needs Post, and the next reopen proves the row is gone.
            objCommand.Delete();
            objCommand.Post();

            objCommand = OpenClient(iID);
            Assert.False(objCommand.Read());
            objCommand.Close();
        }

        [Fact]
        public void RunsAStoredProcedureWithItsParameter()
        {
            // With these ages and a minimum of 30, the procedure returns only Davi (35) and then
            // Caio (40), ordered by NR_AGE; Bia (20) is filtered out.
            InsertClient("Bia", 20);
            InsertClient("Caio", 40);
            InsertClient("Davi", 35);

            // The factory accepts the GSDatabaseType enum here, as well as the "mysql" string used
            // in OpenClient.
            GSIDatabaseCommand objCommand = GSDatabaseFactory.GetInstance(GSDatabaseType.MySQL, PririNor.Tests.MariaDb.CONNECTION).GetCommand();
            objCommand.StartCommand("GSSP_CLIENT_BY_MIN_AGE");
            objCommand.AddParameter("@iMinAge", 30);
            objCommand.Open();
            Assert.True(objCommand.Read());
            Assert.Equal("Davi", objCommand.FieldByName("DS_NAME").AsString);
            Assert.True(objCommand.Read());
            Assert.Equal("Caio", objCommand.FieldByName("DS_NAME").AsString);
            Assert.False(objCommand.Read());
            // An unknown field name throws GSDatabaseInvalidFieldName, even after the rows are
            // exhausted.
            Assert.Throws<GSDatabaseInvalidFieldName>(() => objCommand.FieldByName("NO_FIELD"));
            objCommand.Close();
        }

        [Fact]
        public void ReturnsTheOutputParameterOfAStoredProcedureOnceClosed()
        {
            InsertClient("Bia", 20);
            InsertClient("Caio", 40);
            // The procedure first stores the row count in its OUT parameter and then returns the
            // rows, so the command still gets a result set to read.
            PririNor.Tests.MariaDb.Execute(
                "DROP PROCEDURE IF EXISTS GSSP_CLIENT_COUNT",
                "CREATE PROCEDURE GSSP_CLIENT_COUNT(OUT iCount INT) BEGIN SELECT COUNT(*) INTO iCount FROM GS_CLIENT; SELECT * FROM GS_CLIENT; END");

            GSIDatabaseCommand objCommand = GSDatabaseFactory.GetInstance(GSDatabaseType.MySQL, PririNor.Tests.MariaDb.CONNECTION).GetCommand();
            objCommand.StartCommand("GSSP_CLIENT_COUNT");
            // AddParameterOut and ParameterByName are looked up by name on the command's runtime
            // type through reflection.
            objCommand.GetType().GetMethod("AddParameterOut").Invoke(objCommand, new object[] { "@iCount" });
            objCommand.Open();
            Assert.True(objCommand.Read());
            objCommand.Close();
            // The output value is read after Close, as the test's name states. Convert.ToString
            // makes the check against "2" (two inserted rows) independent of the boxed numeric
            // type.
            Assert.Equal("2", System.Convert.ToString(objCommand.GetType().GetMethod("ParameterByName").Invoke(objCommand, new object[] { "@iCount" })));
        }

        [Fact]
        public void PassesALongParameterAndFillsTheParametersOfATextQuery()
        {
            InsertClient("Bia", 20);
            InsertClient("Caio", 40);

            GSIDatabase objDatabase = GSDatabaseFactory.GetInstance(GSDatabaseType.MySQL, PririNor.Tests.MariaDb.CONNECTION);
            GSIDatabaseCommand objCommand = objDatabase.GetCommand();
            objCommand.StartCommand("GSSP_CLIENT_BY_MIN_AGE");
            // A long value is accepted for an INT parameter; only Caio (40) meets the minimum of
            // 30.
            objCommand.AddParameter("@iMinAge", 30L);
            objCommand.Open();
            Assert.True(objCommand.Read());
            Assert.Equal("Caio", objCommand.FieldByName("DS_NAME").AsString);
            Assert.False(objCommand.Read());
            objCommand.Close();

            objCommand = objDatabase.GetCommand();
            // In plain SQL text, the named parameter @iMaxAge is filled in as well; only Bia (20)
            // is under 30.
            objCommand.StartCommand("SELECT DS_NAME FROM GS_CLIENT WHERE NR_AGE < @iMaxAge");
            objCommand.AddParameter("@iMaxAge", 30);
            objCommand.Open();
            Assert.True(objCommand.Read());
            Assert.Equal("Bia", objCommand.FieldByName("DS_NAME").AsString);
            Assert.False(objCommand.Read());
            objCommand.Close();
        }

        [Fact]
        public void PassesATextParameterOfATextQueryAsItsValue()
        {
            // The apostrophe in this name checks that the parameter is passed as a value and not
            // spliced into the SQL. The Caio row makes sure the filter has something to exclude.
            InsertClient("Joana D'Arc", 19);
            InsertClient("Caio", 40);

            GSIDatabaseCommand objCommand = GSDatabaseFactory.GetInstance(GSDatabaseType.MySQL, PririNor.Tests.MariaDb.CONNECTION).GetCommand();
            objCommand.StartCommand("SELECT NR_AGE FROM GS_CLIENT WHERE DS_NAME = @sName");
            objCommand.AddParameter("@sName", "Joana D'Arc");
            objCommand.Open();
            Assert.True(objCommand.Read());
            Assert.Equal(19, objCommand.FieldByName("NR_AGE").AsInteger);
            Assert.False(objCommand.Read());
            objCommand.Close();
        }
    }
}
