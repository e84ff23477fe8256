using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using ICSharpCode.SharpZipLib.GZip;
using ICSharpCode.SharpZipLib.Tar;
using Xunit;

namespace PELRIMEX.Common.Interface.Tests
{
    public class FilesTests
    {
        public FilesTests()
        {
            // xUnit builds a new instance of the class for every test, so this runs before each
            // one.
            Content.Start();
        }

        [Fact]
        public void FolderIsPackedAndUnpackedAsTarGz()
        {
            string sSource = Content.Copy("Library"), sTarget = Content.NewFolder();
            string sArchive = Path.Combine(Content.NewFolder(), "Common.tar.gz");
            Compressor objCompressor = new Compressor();
            List<string> lstEvents = new List<string>();
            objCompressor.ProgressFinished += objSender => lstEvents.Add("finished");
            objCompressor.ProgressFailed += (objSender, excError) => lstEvents.Add("failed");

            // Only the contents of A1 are packed, not the folder itself. The checks below find L1
            // and author.xml directly under the target, not under target/A1.
            objCompressor.CompressFolder(sArchive, Path.Combine(sSource, "A1"), null);
            objCompressor.DecompressFile(sArchive, sTarget);

            // Each call raises finished exactly once and neither raises failed. The list must be
            // exactly these two entries in this order.
            Assert.Equal(new[] { "finished", "finished" }, lstEvents);
            // The drawing is compared byte for byte, so a binary file must come out of the round
            // trip unchanged.
            Assert.Equal(File.ReadAllBytes(Path.Combine(sSource, "A1", "L1", "Graphics", "ch100.dwg")), File.ReadAllBytes(Path.Combine(sTarget, "L1", "Graphics", "ch100.dwg")));
            Assert.Equal(File.ReadAllText(Path.Combine(sSource, "A1", "author.xml")), File.ReadAllText(Path.Combine(sTarget, "author.xml")));
        }

        [Fact]
        public void ArchiveOpenInAnotherReaderIsUnpacked()
        {
            string sSource = Content.Copy("Library"), sTarget = Content.NewFolder();
            string sArchive = Path.Combine(Content.NewFolder(), "Common.tar.gz");
            Compressor objCompressor = new Compressor();
            List<string> lstEvents = new List<string>();
            objCompressor.ProgressFinished += objSender => lstEvents.Add("finished");
            objCompressor.ProgressFailed += (objSender, excError) => lstEvents.Add("failed");
            objCompressor.CompressFolder(sArchive, Path.Combine(sSource, "A1"), null);

            // A read handle stays open on the archive while it is unpacked. The unpacking must
            // therefore open the file in a way that tolerates another reader.
            using (File.OpenRead(sArchive))
            {
                objCompressor.DecompressFile(sArchive, sTarget);
            }

            Assert.Equal(new[] { "finished", "finished" }, lstEvents);
            Assert.Equal(File.ReadAllText(Path.Combine(sSource, "A1", "author.xml")), File.ReadAllText(Path.Combine(sTarget, "author.xml")));
        }

        [Fact]
        public void ArchiveEntryOutsideTheTargetFolderStopsTheUnpacking()
        {
            // The target is a subfolder of sFolder, so an entry named "../evil.txt" would land in
            // sFolder, which is where the last check looks.
            string sFolder = Content.NewFolder(), sTarget = Path.Combine(sFolder, "out");
            string sArchive = Path.Combine(sFolder, "evil.tar.gz");
            // The archive is written directly with SharpZipLib so that it can carry an entry whose
            // name climbs out of the target folder.
            using (TarOutputStream objTar = new TarOutputStream(new GZipOutputStream(File.Create(sArchive)), Encoding.UTF8))
            {
                byte[] arrData = Encoding.ASCII.GetBytes("x");
                TarEntry objEntry = TarEntry.CreateTarEntry("../evil.txt");
                objEntry.Size = arrData.Length;
                objTar.PutNextEntry(objEntry);
                objTar.Write(arrData, 0, arrData.Length);
                objTar.CloseEntry();
            }
            Compressor objCompressor = new Compressor();
            Exception excFailure = null;
            bool bFinished = false;
            objCompressor.ProgressFailed += (objSender, excError) => excFailure = excError;
            objCompressor.ProgressFinished += objSender => bFinished = true;

            // The failure comes back through ProgressFailed as an InvalidDataException, not as a
            // thrown exception. Finished is never raised, and nothing is written outside the
            // target.
            objCompressor.DecompressFile(sArchive, sTarget);

            Assert.IsType<InvalidDataException>(excFailure);
            Assert.False(bFinished);
            Assert.False(File.Exists(Path.Combine(sFolder, "evil.txt")));
        }

        [Fact]
        public void DownloadFallsBackFromFTPToHTTP()
        {
            using (FileServer objServer = new FileServer())
            {
                // With 5000 bytes and a known length, the progress can be followed up to 100.
                objServer.Files["A1/L1/Common.tar.gz"] = Encoding.ASCII.GetBytes(new string('z', 5000));
                Listener objListener = new Listener();
                string sTarget = Path.Combine(Content.NewFolder(), "Common.tar.gz");
                Downloader<string> objDownloader = new Downloader<string>("ftp://127.0.0.1:1/", "u", "p", objServer.Address, "u", "p", true, objListener);

                bool bResult = objDownloader.Download(new DownloadInfo<string>("L1", "A1/L1/Common.tar.gz", sTarget));

                Assert.True(bResult);
                // The FTP failure reaches the listener through LogPossibleExpectedError rather
                // than DownloadFailed. Then the download finishes with the tag "L1".
                Assert.Equal(new[] { "FTPDownloadFailedException", "finished L1" }, objListener.Events);
                Assert.Equal(100, objListener.LastPct);
                Assert.Equal(5000, new FileInfo(sTarget).Length);
            }
        }

        [Fact]
        public void LockedFileIsNotDownloaded()
        {
            using (FileServer objServer = new FileServer())
            {
                objServer.Files["A1/L1/Common.tar.gz"] = new byte[10];
                // A "Common.tar.lck" beside the archive marks it as locked. The download must fail
                // with DownloadFileLockedException and must not create the target file.
                objServer.Files["A1/L1/Common.tar.lck"] = new byte[1];
                Listener objListener = new Listener();
                string sTarget = Path.Combine(Content.NewFolder(), "Common.tar.gz");

                // With no FTP address, only the HTTP server is used.
                bool bResult = new Downloader<string>(null, null, null, objServer.Address, null, null, true, objListener)
                    .Download(new DownloadInfo<string>("L1", "A1/L1/Common.tar.gz", sTarget));

                Assert.False(bResult);
                Assert.Equal(new[] { "failed DownloadFileLockedException" }, objListener.Events);
                Assert.False(File.Exists(sTarget));
            }
        }

        private class Listener : IDownloadListener<string>
        {
            public readonly List<string> Events = new List<string>();
            /// <summary>
            /// -1 means no progress has been reported yet.
            /// </summary>
            public int LastPct = -1;

            public void DownloadFinished(DownloadInfo<string> objInfo) { Events.Add("finished " + objInfo.Tag); }
            public void DownloadFailed(DownloadInfo<string> objInfo, Exception excError) { Events.Add("failed " + excError.GetType().Name); }
            public void DownloadProgressChanged(DownloadInfo<string> objInfo, int iPctRead) { LastPct = iPctRead; }
            public void LogPossibleExpectedError(Exception excError) { Events.Add(excError.GetType().Name); }
        }

        /// <summary>
        /// A file server on 127.0.0.1 for the HTTP downloads: GET and HEAD of the files given.
        /// </summary>
        private class FileServer : IDisposable
        {
            public readonly Dictionary<string, byte[]> Files = new Dictionary<string, byte[]>();
            private readonly HttpListener _objListener = new HttpListener();
            public readonly string Address;

            public FileServer()
            {
                // The port is chosen between 18000 and 19999.
                int iPort = 18000 + new Random().Next(2000);
                Address = "http://127.0.0.1:" + iPort + "/";
                _objListener.Prefixes.Add(Address);
                _objListener.Start();
                // A background thread does not keep the test process alive after the tests end.
                new Thread(Serve) { IsBackground = true }.Start();
            }

            private void Serve()
            {
                // Once Dispose closes the listener, GetContext throws; the catch ends the loop and
                // the thread.
                try
                {
                    while (true)
                    {
                        HttpListenerContext objContext = _objListener.GetContext();
                        byte[] arrData;
                        // The key is the URL path without its leading slash, e.g.
                        // "/A1/L1/Common.tar.gz" looks up "A1/L1/Common.tar.gz".
                        if (Files.TryGetValue(objContext.Request.Url.AbsolutePath.TrimStart('/'), out arrData))
                        {
                            // HEAD gets the length too, but only GET gets the bytes.
                            objContext.Response.ContentLength64 = arrData.Length;
                            if (objContext.Request.HttpMethod == "GET")
                                objContext.Response.OutputStream.Write(arrData, 0, arrData.Length);
                        }
                        else
                        {
                            // Any path not in Files answers 404, so only the files put there
                            // exist.
                            objContext.Response.StatusCode = 404;
                        }
                        objContext.Response.Close();
                    }
                }
                catch (Exception)
                {
                    // Stopped.
                }
            }

            public void Dispose()
            {
                _objListener.Close();
            }
        }
    }
}
