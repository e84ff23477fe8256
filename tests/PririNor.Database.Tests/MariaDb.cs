using System.Diagnostics;
using MySql.Data.MySqlClient;

namespace PririNor.Tests
{
    /// <summary>
    /// The test database on the local MariaDB (127.0.0.1:3306): the root account (a local root
    /// login through the mysql client) creates the database and its user once.
    /// </summary>
    internal static class MariaDb
    {
        internal const string CONNECTION = "Server=127.0.0.1;Database=pririnor_test;User Id=pririnor;Password=pririnor";
        /// <summary>
        /// Set once Create has run, so later calls skip the mysql client.
        /// </summary>
        private static bool _bCreated;

        internal static void Execute(params string[] asSql)
        {
            Create();
            using (MySqlConnection objConnection = new MySqlConnection(CONNECTION))
            {
                objConnection.Open();
                // Statements run one by one in the order given, so each DROP runs before the
                // CREATE that reuses the name.
                foreach (string sSql in asSql)
                    new MySqlCommand(sSql, objConnection).ExecuteNonQuery();
            }
        }

        private static void Create()
        {
            if (_bCreated)
                return;
            // No password is passed, so this relies on the local root account logging in through
            // the mysql client without one.
            ProcessStartInfo objStart = new ProcessStartInfo("mysql", "-uroot")
            {
                UseShellExecute = false,
                RedirectStandardInput = true
            };
            using (Process objProcess = Process.Start(objStart))
            {
                objProcess.StandardInput.Write(
                    "CREATE DATABASE IF NOT EXISTS pririnor_test;\n" +
                    "CREATE USER IF NOT EXISTS 'pririnor'@'localhost' IDENTIFIED BY 'pririnor';\n" +
                    "CREATE USER IF NOT EXISTS 'pririnor'@'127.0.0.1' IDENTIFIED BY 'pririnor';\n" +
                    "GRANT ALL ON pririnor_test.* TO 'pririnor'@'localhost';\n" +
                    "GRANT ALL ON pririnor_test.* TO 'pririnor'@'127.0.0.1';\n");
                // Closing standard input ends the script. Without it the client keeps waiting for
                // input and WaitForExit never returns.
                objProcess.StandardInput.Close();
                objProcess.WaitForExit();
            }
            _bCreated = true;
        }
    }
}
