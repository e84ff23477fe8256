using System;
using System.IO;
using MySql.Data.MySqlClient;
using PririNor.Tests;

namespace PelreNor.Tests
{
    /// <summary>
    /// Loads the parts' SQL scripts (copied beside the test assembly, under sql/) into the test
    /// database; each script drops and recreates its own objects.
    /// </summary>
    internal static class Schema
    {
        internal static void Load(params string[] asScripts)
        {
            MariaDb.Execute();
            using (MySqlConnection objConnection = new MySqlConnection(MariaDb.CONNECTION))
            {
                objConnection.Open();
                foreach (string sScript in asScripts)
                    new MySqlScript(objConnection, File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "sql", sScript))).Execute();
            }
        }
    }
}
