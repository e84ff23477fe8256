/*
 * Abstract base for database tests: its constructor loads the schema scripts, creates one database
 * object and passes it to each initialiser in turn, then points the mail defaults at the SMTP sink
 * the instance owns. Dispose shuts only that sink, and Register posts a user through the services
 * set up here.
 */
using System;
using System.IO;
using MelnoNia.Core;
using MelnoNia.Core.Entities;
using PelreNor.Basics.Entities;
using PelreNor.Basics.SettingsManager;
using PelreNor.Entities.Mail;
using PelreNor.Entities.Tests;
using PelreNor.Tests;
using PelreNor.WebLogging.Services;
using PririNor.Database;
using PririNor.Tests;

namespace MelnoNia.Core.Tests
{
    /// <summary>
    /// What the web application does before it serves: a fresh database from the shipped scripts, the
    /// services initialised on it, and the welcome mail sent to a local SMTP sink.
    /// </summary>
    public abstract class Host : IDisposable
    {
        internal readonly SmtpSink _objSink = new SmtpSink();

        protected Host()
        {
            // The scripts run first; every initialiser below then works on the same database
            // object made from MariaDb.CONNECTION.
            Schema.Load("PelreNor.Basics.sql", "MelnoNia.sql", "PelreNor.WebLogging.sql");
            GSIDatabase objDatabase = GSDatabaseFactory.GetInstance(GSDatabaseType.MySQL, MariaDb.CONNECTION);
            SetupServices.Initialize(objDatabase);
            OFCGeneralResourceManager.InitializeResourceDatabase(objDatabase);
            OFCSettingsManager.InitializeDatabase(objDatabase);
            WebLoggingServices.Initialize(objDatabase);
            // The last argument is the sink's own port, so mail sent after this goes to _objSink.
            BRAVAFEN_MAIL.SetDefaultValues("noreply@melnonia.example", "127.0.0.1", "mailer", "secret", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "mail"), false, _objSink.Port);
        }

        public void Dispose()
        {
            _objSink.Dispose();
        }

        internal static OFC_USER Register(string sName, string sEmail, string sCulture)
        {
            OFC_USER objUser = new OFC_USER { Name = sName, Email = sEmail, Password = "secret1" };
            // The country is set from the culture before Post, so the stored user carries it.
            objUser.Country.LoadByCulture(sCulture);
            objUser.Post();
            return objUser;
        }
    }
}
