using System;
using System.IO;
using PELRIMEX.Common.Interface.Services;
using PELRIMEX.IO.File.Data;
using PELRIMEX.IO.File.Parser;
using PELRIMEX.Warehouse.Client;
using PELRIMEX.Warehouse.Core;

namespace Warehouse
{
    /// <summary>
    /// Does what the add-in would do with the document warehouse (nothing in it calls the client):
    /// signs in from the user settings, sends a .pelrimex project and a file to another user (and once
    /// to a user the server doesn't know), then, as that user, lets the automatic check fetch the new
    /// messages and download both documents, reporting to the example's IAutoCheckerOwner.
    /// Arguments: sender e-mail, sender password, recipient e-mail, recipient password, file to send.
    /// </summary>
    internal static class Program
    {
        private static int Main(string[] asArgs)
        {
            if (asArgs.Length != 5)
            {
                Console.Error.WriteLine("usage: Warehouse.exe SENDER PASSWORD RECIPIENT PASSWORD FILE");
                return 2;
            }
            ServiceMain.UserSettings.Warehouse_WarehouseUser = asArgs[0];
            ServiceMain.UserSettings.Warehouse_WarehousePassword = asArgs[1];
            LoginSession objLogin = ServiceWarehouse.WarehouseLoginFromSettings();
            if (objLogin == null)
            {
                Console.WriteLine("signed in from the settings: no session");
                return 1;
            }
            Console.WriteLine("signed in from the settings: {0} <{1}>, session {2}", objLogin.User.Name, objLogin.User.Email, objLogin.Key);

            ServiceWarehouse.Initialize();
            WarehouseOwner objOwner = new WarehouseOwner();
            ServiceWarehouse.SetAutoCheckOwner(objOwner);
            ServiceWarehouse.WarehouseClient.AddListener((ISendMessageListener)objOwner);

            string sProject = Path.Combine(Path.GetTempPath(), "Plan.pelrimex");
            PELRIMEXParser.Write(new PELRIMEXProject { Name = "Plan" }, sProject);
            Send(objOwner, asArgs[2], sProject, DocumentType.PELRIMEX);
            Send(objOwner, asArgs[2], asArgs[4], DocumentType.OTHER);
            Send(objOwner, "nobody@example.com", sProject, DocumentType.PELRIMEX);

            // The recipient's settings, with the automatic check on (every minute).
            ServiceMain.UserSettings.Warehouse_WarehouseUser = asArgs[2];
            ServiceMain.UserSettings.Warehouse_WarehousePassword = asArgs[3];
            ServiceMain.UserSettings.Warehouse_CheckMessagesInterval = 1;
            Console.WriteLine("automatic check as {0} (it waits half the interval, 30 s)", asArgs[2]);
            ServiceWarehouse.StartWarehouseAutoChecker();
            objOwner.WaitForEnd();

            foreach (Message objMessage in objOwner.NewMessages)
                foreach (Document objDocument in objMessage.Attachments)
                    Console.WriteLine("inbox: \"{0}\" from {1}: {2} {3}{4}", objMessage.Title, objMessage.Sender.Email, objDocument.Type, ServiceWarehouse.WarehouseClient.HasInboxProjectFile(objDocument) ? "downloaded" : "missing",
                        objDocument.Type == DocumentType.PELRIMEX ? ", project " + ServiceWarehouse.WarehouseClient.GetInboxPELRIMEXProject(objDocument).Name : "");
            return 0;
        }

        private static void Send(WarehouseOwner objOwner, string sTo, string sFile, DocumentType enumType)
        {
            Console.WriteLine("send {0} to {1}", Path.GetFileName(sFile), sTo);
            ServiceWarehouse.WarehouseClient.SendToWarehouse(ServiceMain.WebServiceKey, objOwner, sTo, Path.GetFileName(sFile), "Please check", sFile, enumType);
            objOwner.WaitForEnd();
        }
    }
}
