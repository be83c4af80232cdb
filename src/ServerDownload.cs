/*
 * Fetches a zip from the URL in the VERSIONCONTROL_URL environment variable, or from a built-in
 * default, saves it into the version-control folder and unpacks it there, replacing
 * SaveFromServer.xml. Failures are rethrown to the caller.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using System.IO.Compression;

namespace obmeno.VersionControl
{
    /// <summary>
    /// In dieser Klasse werden alle Downloads des VersionControl.xml vom Server
    /// gemanaged.
    /// </summary>
    public class ServerDownload
    {
        /// <summary>
        /// Static, so repeated downloads reuse one client.
        /// </summary>
        private static readonly HttpClient client = new HttpClient();

        public static async Task DownloadXmlFromServer()
        {
            try
            {
                using (var response = await client.GetAsync(Environment.GetEnvironmentVariable("VERSIONCONTROL_URL") ?? "https://files.example/Files/PILOT/OBMENO-PILOT/Version-Control/SaveFromServer.zip"))
                {
                    // A non-success status throws here, before the zip file is created or
                    // overwritten.
                    response.EnsureSuccessStatusCode();


                    using (var responseStream = await response.Content.ReadAsStreamAsync())
                    using (var fileStream = System.IO.File.Create(@"C:\obmeno-pilot-data\OBMENO-VersionControl\SaveFromServer.zip"))
                        await responseStream.CopyToAsync(fileStream);
                }

                // The zip opened here is the file just written.
                using (ZipArchive zip = ZipFile.Open(@"C:\obmeno-pilot-data\OBMENO-VersionControl\SaveFromServer.zip", ZipArchiveMode.Update))
                {
                    // Extracting without an overwrite option throws if a target file already
                    // exists, so the old XML is deleted first.
                    if (System.IO.File.Exists(Path.Combine(@"C:\obmeno-pilot-data\OBMENO-VersionControl\", "SaveFromServer.xml")))
                        System.IO.File.Delete(Path.Combine(@"C:\obmeno-pilot-data\OBMENO-VersionControl\", "SaveFromServer.xml"));
                    zip.ExtractToDirectory(@"C:\obmeno-pilot-data\OBMENO-VersionControl\");
                }

            }
            catch { throw; } // Der Aufrufer protokolliert "VersionControl: Download fail".


        }
    }

}
