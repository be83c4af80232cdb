/*
 * Tests how CL_Check downloads the zipped server list from a local HttpListener. The constructor
 * picks a free port and points VERSIONCONTROL_URL at it. Serve counts every request and answers
 * with the current zip or 404, and Publish builds that zip from a one-product list. The tests
 * check when CheckForUpdates downloads and that DownloadXML replaces the list.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Xunit;

namespace obmeno.VersionControl.Tests
{
    /// <summary>
    /// Ein HttpListener auf 127.0.0.1 stellt SaveFromServer.zip bereit; VERSIONCONTROL_URL zeigt darauf.
    /// </summary>
    public class DownloadTests : DataFolderTest
    {
        readonly HttpListener m_listener = new HttpListener();
        byte[] m_zip;
        int m_nDownloads;

        public DownloadTests()
        {
            // Port 0 lets the system pick a free port; it is released at once so that HttpListener
            // can bind it.
            var freePort = new TcpListener(IPAddress.Loopback, 0);
            freePort.Start();
            int nPort = ((IPEndPoint)freePort.LocalEndpoint).Port;
            freePort.Stop();
            m_listener.Prefixes.Add($"http://127.0.0.1:{nPort}/");
            m_listener.Start();
            Environment.SetEnvironmentVariable("VERSIONCONTROL_URL", $"http://127.0.0.1:{nPort}/SaveFromServer.zip");
            // Started without awaiting; the loop runs until Dispose closes the listener.
            _ = Serve();
        }

        async Task Serve()
        {
            try
            {
                while (true)
                {
                    // Once the listener is closed this call throws, and the filter below swallows
                    // only that case.
                    var context = await m_listener.GetContextAsync();
                    m_nDownloads++;
                    // Until Publish runs, m_zip is null and the client gets 404 with an empty
                    // body.
                    context.Response.StatusCode = m_zip == null ? 404 : 200;
                    context.Response.Close(m_zip ?? new byte[0], false);
                }
            }
            catch (Exception) when (!m_listener.IsListening)
            {
            }
        }

        void Publish(params string[] versions)
        {
            Assert.True(List("OBMENO-Navi", versions).SerializeXML("served.xml"));
            using (var stream = new MemoryStream())
            {
                using (var zip = new ZipArchive(stream, ZipArchiveMode.Create))
                    zip.CreateEntryFromFile("served.xml", "SaveFromServer.xml");
                // Read only after the archive is disposed, because the zip's closing directory is
                // written then.
                m_zip = stream.ToArray();
            }
        }

        public override void Dispose()
        {
            // Cleared before closing so that later tests in the process do not reach a port nobody
            // serves.
            Environment.SetEnvironmentVariable("VERSIONCONTROL_URL", null);
            m_listener.Close();
            base.Dispose();
        }

        [Fact]
        public async Task CheckForUpdates_DownloadsWhenLocalCopyMissingOrOld_AndLogsFailedDownload()
        {
            // There is no local copy and nothing is published yet, so a download is tried, fails
            // and is logged.
            await CL_Check.CheckForUpdates();
            Assert.Contains("VersionControl: Download fail", LogText);
            Assert.DoesNotContain("VersionControl: Download OK", LogText);

            Publish("2.0.0.1");
            await CL_Check.CheckForUpdates();
            // The failed first call left no local copy, so this call downloads again: two requests
            // in all.
            Assert.Equal(2, m_nDownloads);
            Assert.Contains("VersionControl: Download OK", LogText);
            Assert.Equal(2, CL_Check.GetHighestMajorVersion("OBMENO-Navi"));

            await CL_Check.CheckForUpdates();
            // A fresh local copy means no request is made.
            Assert.Equal(2, m_nDownloads);

            // Backdating the local copy by two days makes it old enough to trigger another
            // download.
            File.SetLastWriteTime(new VersionControl_XML().FullFileNameLokal, DateTime.Now.AddDays(-2));
            await CL_Check.CheckForUpdates();
            Assert.Equal(3, m_nDownloads);
        }

        [Fact]
        public async Task DownloadXML_SecondDownloadGivesChangedList()
        {
            Publish("2.0.0.1");
            await CL_Check.DownloadXML();
            Assert.Equal(2, CL_Check.GetHighestMajorVersion("OBMENO-Navi"));

            // DownloadXML downloads even though the local copy is fresh, and the queries then see
            // major 3.
            Publish("3.0.0.1");
            await CL_Check.DownloadXML();
            Assert.Equal(3, CL_Check.GetHighestMajorVersion("OBMENO-Navi"));
        }
    }
}
