// Replacement for the document warehouse service: the HTTP file transfer of the documents' files,
// at <prefix>warehousefiles/<file name>: GET (with a byte range from a start, "bytes=N-") and PUT.
using System;
using System.IO;
using System.Net;
using System.Threading;

namespace WarehouseServer
{
    public class FileServer
    {
        private readonly HttpListener _objListener = new HttpListener();
        private readonly string _sFolder;

        public FileServer(string sPrefix, string sFolder)
        {
            _objListener.Prefixes.Add(sPrefix);
            _sFolder = sFolder;
        }

        public void Start()
        {
            _objListener.Start();
            Thread objThread = new Thread(Listen);
            objThread.IsBackground = true;
            objThread.Start();
        }

        public void Stop()
        {
            _objListener.Close();
        }

        private void Listen()
        {
            while (_objListener.IsListening)
            {
                HttpListenerContext objContext;
                try
                {
                    objContext = _objListener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                try
                {
                    Answer(objContext.Request, objContext.Response);
                }
                catch (Exception)
                {
                    objContext.Response.StatusCode = 500;
                }
                objContext.Response.Close();
            }
        }

        private void Answer(HttpListenerRequest objRequest, HttpListenerResponse objResponse)
        {
            string sName = Uri.UnescapeDataString(objRequest.Url.Segments[objRequest.Url.Segments.Length - 1]);
            string sFile = Path.Combine(_sFolder, sName);
            if (sName.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0 || sName.StartsWith("."))
            {
                objResponse.StatusCode = 400;
            }
            else if (objRequest.HttpMethod == "PUT")
            {
                using (FileStream objFile = File.Create(sFile))
                    objRequest.InputStream.CopyTo(objFile);
                objResponse.StatusCode = 201;
            }
            else if (objRequest.HttpMethod != "GET")
            {
                objResponse.StatusCode = 405;
            }
            else if (!File.Exists(sFile))
            {
                objResponse.StatusCode = 404;
            }
            else
            {
                using (FileStream objFile = File.OpenRead(sFile))
                {
                    long lStart = 0;
                    string sRange = objRequest.Headers["Range"];
                    if (sRange != null && sRange.StartsWith("bytes=") && sRange.EndsWith("-") && long.TryParse(sRange.Substring(6, sRange.Length - 7), out lStart) && lStart < objFile.Length)
                    {
                        objResponse.StatusCode = 206;
                        objResponse.Headers["Content-Range"] = "bytes " + lStart + "-" + (objFile.Length - 1) + "/" + objFile.Length;
                        objFile.Position = lStart;
                    }
                    objResponse.ContentLength64 = objFile.Length - objFile.Position;
                    objFile.CopyTo(objResponse.OutputStream);
                }
            }
        }
    }
}
