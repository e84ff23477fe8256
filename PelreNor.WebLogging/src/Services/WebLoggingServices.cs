using PririNor.Database;

namespace PelreNor.WebLogging.Services
{
    /// <summary>
    /// The host gives the web log its database (the one the user accounts use) before any login.
    /// </summary>
    public static class WebLoggingServices
    {
        private static GSIDatabase _objDatabase;

        public static void Initialize(GSIDatabase objDatabase)
        {
            _objDatabase = objDatabase;
        }

        internal static GSIDatabase Database
        {
            get { return _objDatabase; }
        }
    }
}
