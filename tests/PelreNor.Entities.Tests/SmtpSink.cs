using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace PelreNor.Entities.Tests
{
    /// <summary>
    /// A local SMTP sink for the mail tests: accepts every login and message on 127.0.0.1 and keeps each message's
    /// recipients and raw data.
    /// </summary>
    internal class SmtpSink : IDisposable
    {
        /// <summary>
        /// Each Message holds one DATA command's content, with the RCPT TO addresses gathered since
        /// the previous message.
        /// </summary>
        internal class Message
        {
            public List<string> Recipients = new List<string>();
            public string Data;

            /// <summary>
            /// The text of the base64 parts, decoded.
            /// </summary>
            public string DecodedText
            {
                get
                {
                    StringBuilder objText = new StringBuilder();
                    string[] asLines = Data.Split(new string[] { "\r\n" }, StringSplitOptions.None);
                    for (int i = 0; i < asLines.Length; i++)
                    {
                        // For each base64 part, skip its headers up to the blank line. Then join
                        // lines until a blank line, a boundary starting with "--", or the end of
                        // the data, and decode them as UTF-8. Parts in any other encoding are left
                        // out.
                        if (!asLines[i].Equals("Content-Transfer-Encoding: base64", StringComparison.OrdinalIgnoreCase))
                            continue;
                        while (asLines[i] != "")
                            i++;
                        StringBuilder objBase64 = new StringBuilder();
                        while (++i < asLines.Length && asLines[i] != "" && !asLines[i].StartsWith("--"))
                            objBase64.Append(asLines[i]);
                        objText.Append(Encoding.UTF8.GetString(Convert.FromBase64String(objBase64.ToString())));
                    }
                    return objText.ToString();
                }
            }
        }

        /// <summary>
        /// Port 0 lets the system choose a free port, which Port reads back once the listener has
        /// started.
        /// </summary>
        private readonly TcpListener _objListener = new TcpListener(IPAddress.Loopback, 0);
        public readonly List<Message> Messages = new List<Message>();

        public SmtpSink()
        {
            _objListener.Start();
            // A background thread keeps the test run from waiting on AcceptTcpClient. Clients are
            // served one at a time.
            new Thread(Listen) { IsBackground = true }.Start();
        }

        public int Port
        {
            get { return ((IPEndPoint)_objListener.LocalEndpoint).Port; }
        }

        public void Dispose()
        {
            // Stopping the listener makes AcceptTcpClient throw, which ends Listen through its
            // empty catch.
            _objListener.Stop();
        }

        private void Listen()
        {
            try
            {
                while (true)
                {
                    using (TcpClient objClient = _objListener.AcceptTcpClient())
                        Talk(objClient.GetStream());
                }
            }
            catch (System.Exception)
            {
            }
        }

        private void Talk(Stream objStream)
        {
            StreamReader objReader = new StreamReader(objStream);
            StreamWriter objWriter = new StreamWriter(objStream) { NewLine = "\r\n", AutoFlush = true };
            objWriter.WriteLine("220 localhost SMTP sink");
            Message objMessage = new Message();
            string sLine;
            while ((sLine = objReader.ReadLine()) != null)
            {
                string sCommand = sLine.ToUpperInvariant();
                if (sCommand.StartsWith("EHLO"))
                {
                    objWriter.WriteLine("250-localhost");
                    objWriter.WriteLine("250 AUTH LOGIN PLAIN");
                    continue;
                }
                // AUTH LOGIN reads the two reply lines without checking them, then falls through
                // to the 235 below like any other AUTH.
                if (sCommand == "AUTH LOGIN")
                {
                    objWriter.WriteLine("334 VXNlcm5hbWU6");
                    objReader.ReadLine();
                    objWriter.WriteLine("334 UGFzc3dvcmQ6");
                    objReader.ReadLine();
                }
                if (sCommand.StartsWith("AUTH"))
                {
                    objWriter.WriteLine("235 accepted");
                    continue;
                }
                if (sCommand.StartsWith("RCPT TO:"))
                    objMessage.Recipients.Add(sLine.Substring(8).Trim().Trim('<', '>'));
                if (sCommand == "DATA")
                {
                    objWriter.WriteLine("354 end with .");
                    List<string> lstData = new List<string>();
                    // A line starting with two dots had one dot added by the sender, so one is
                    // removed here.
                    while ((sLine = objReader.ReadLine()) != ".")
                        lstData.Add(sLine.StartsWith("..") ? sLine.Substring(1) : sLine);
                    objMessage.Data = string.Join("\r\n", lstData);
                    // Messages is filled on the listener thread while the tests read it from their
                    // own thread.
                    lock (Messages)
                        Messages.Add(objMessage);
                    objMessage = new Message();
                }
                if (sCommand == "QUIT")
                {
                    objWriter.WriteLine("221 bye");
                    return;
                }
                // Every other command gets a 250, and so does the end of DATA.
                objWriter.WriteLine("250 OK");
            }
        }
    }
}
