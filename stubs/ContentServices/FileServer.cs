// Replacement for the content library's online servers: the HTTP side of the file servers, which
// hands out the files of a folder (GET, HEAD, and byte ranges for resumed downloads).
using System;
using System.IO;
using System.Net;
using System.Threading;

namespace ContentServices
{
    public class FileServer
    {
        private readonly HttpListener _objListener = new HttpListener();
        private readonly string _sFolder;

        public FileServer(string sPrefix, string sFolder)
        {
            _sFolder = Path.GetFullPath(sFolder);
            _objListener.Prefixes.Add(sPrefix);
        }

        public void Start()
        {
            _objListener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            _objListener.Close();
        }

        private void Serve()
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
                ThreadPool.QueueUserWorkItem(delegate { Answer(objContext); });
            }
        }

        private void Answer(HttpListenerContext objContext)
        {
            HttpListenerResponse objResponse = objContext.Response;
            try
            {
                string sPath = Path.GetFullPath(Path.Combine(_sFolder, Uri.UnescapeDataString(objContext.Request.Url.AbsolutePath).TrimStart('/')));
                if (!sPath.StartsWith(_sFolder + Path.DirectorySeparatorChar, StringComparison.Ordinal) || !File.Exists(sPath))
                {
                    objResponse.StatusCode = 404;
                    return;
                }

                using (FileStream objFile = File.OpenRead(sPath))
                {
                    long lStart = 0;
                    string sRange = objContext.Request.Headers["Range"];
                    if (sRange != null && sRange.StartsWith("bytes=", StringComparison.Ordinal))
                    {
                        lStart = long.Parse(sRange.Substring(6).Split('-')[0]);
                        if (lStart >= objFile.Length)
                        {
                            objResponse.StatusCode = 416;
                            return;
                        }
                        objResponse.StatusCode = 206;
                        objResponse.AddHeader("Content-Range", string.Format("bytes {0}-{1}/{2}", lStart, objFile.Length - 1, objFile.Length));
                    }
                    objResponse.ContentLength64 = objFile.Length - lStart;
                    if (objContext.Request.HttpMethod == "HEAD")
                        return;
                    objFile.Seek(lStart, SeekOrigin.Begin);
                    objFile.CopyTo(objResponse.OutputStream);
                }
            }
            catch (Exception)
            {
                objResponse.StatusCode = 500;
            }
            finally
            {
                try { objResponse.Close(); } catch (Exception) { }
            }
        }
    }
}
