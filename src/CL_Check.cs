/*
 * Answers version questions for a named product from a version-control XML file: whether a newer
 * version exists, which download link belongs to a given or the highest version, and the highest
 * major number. Each query first calls GetVersionControl, which copies the server copy over the
 * local file, then reads the local file and matches product names without regard to case.
 * CheckForUpdates and DownloadXML fetch the server copy through ServerDownload and log download
 * failures instead of throwing.
 */
using obmeno.Util;
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace obmeno.VersionControl
{
    public static class CL_Check
    {
        static public bool CheckForNewVersion(string produktName, string toCheckVersion, bool onlySubeversions)
        {
            VersionControl_XML version_XML = GetVersionControl();
            if (File.Exists(version_XML.FullFileNameLokal))
            {
                var produkts = version_XML.DeserializeXML(version_XML.FullFileNameLokal)
                                .ListProdukts.Where(item => item.Name.ToLower() == produktName.ToLower());
                foreach (var produkt in produkts)
                {
                    foreach (var version in produkt.ListVersions)
                    {
                        try
                        {
                            // Both strings are parsed inside the try for every entry, so a
                            // malformed toCheckVersion or entry ends the whole search with false,
                            // even if later entries are newer.
                            Version clVerToCheck = new Version(toCheckVersion);
                            Version clVerInXML = new Version(version.VersionProdukt);
                            if (onlySubeversions)
                            {
                                if (clVerToCheck.Major == clVerInXML.Major)
                                {
                                    if (clVerToCheck.CompareTo(clVerInXML) < 0)
                                        return true;
                                }
                            }
                            else
                            {
                                if (clVerToCheck.CompareTo(clVerInXML) < 0)
                                    return true;
                            }
                        }
                        catch
                        {
                            Logger.writeToLogFile("Programm" + produktName + "Version" + toCheckVersion);
                            return false;
                        }
                    }
                }
            }
            return false;
        }

        static public string GetDownloadLinkForHighestVersion(string produktName)
        {
            Int32 nHighestIndex = 0;
            VersionControl_XML version_XML = GetVersionControl();
            if (File.Exists(version_XML.FullFileNameLokal))
            {
                var produkts = version_XML.DeserializeXML(version_XML.FullFileNameLokal).ListProdukts.Where(item => item.Name.ToLower() == produktName.ToLower());
                foreach (var produkt in produkts)
                {
                    for (int i = 0; i < produkt.ListVersions.Count; i++)
                    {
                        Version clHighestVersion = new Version(produkt.ListVersions[nHighestIndex].VersionProdukt);
                        Version clVersion = new Version(produkt.ListVersions[i].VersionProdukt);
                        if (clHighestVersion.CompareTo(clVersion) < 0)
                        {
                            nHighestIndex = i;
                        }
                    }
                    // Guards the index access, so an empty list falls through to the next matching
                    // product or to the empty string.
                    if (produkt.ListVersions.Count > 0)
                        return produkt.ListVersions[nHighestIndex].downloadLink;
                }
            }
            return "";
        }

        static public string GetDownloadLink(string produktName, string version)
        {
            VersionControl_XML version_XML = GetVersionControl();
            if (File.Exists(version_XML.FullFileNameLokal))
            {
                var produkts = version_XML.DeserializeXML(version_XML.FullFileNameLokal)
                                        .ListProdukts.Where(item => item.Name.ToLower() == produktName.ToLower());
                foreach (var produkt in produkts)
                {
                    foreach (var produktversion in produkt.ListVersions)
                    {
                        Version clVerGiven = new Version(version);
                        Version clVerInXML = new Version(produktversion.VersionProdukt);

                        if (clVerGiven == clVerInXML)
                        {
                            return produktversion.downloadLink;
                        }
                    }
                }
            }
            return "";
        }

        public static int GetHighestMajorVersion(string produktName)
        {
            VersionControl_XML version_XML = GetVersionControl();
            int nHighestMajorVersion = 0;
            if (File.Exists(version_XML.FullFileNameLokal))
            {
                var produkts = version_XML.DeserializeXML(version_XML.FullFileNameLokal)
                                        .ListProdukts.Where(item => item.Name.ToLower() == produktName.ToLower());
                foreach (var produkt in produkts)
                {
                    foreach (var produktversion in produkt.ListVersions)
                    {
                        Version clVer = new Version(produktversion.VersionProdukt);
                        if (clVer.Major > nHighestMajorVersion)
                        {
                            nHighestMajorVersion = clVer.Major;
                        }
                    }

                }
            }
            return nHighestMajorVersion;
        }

        /// <summary>
        /// If deserializing throws, the empty instance made here is returned and the local file
        /// stays unchanged. The paths are static fields of VersionControl_XML, so callers'
        /// File.Exists checks still target the local file.
        /// </summary>
        static public VersionControl_XML GetVersionControl()
        {
            VersionControl_XML versions_XML = new VersionControl_XML();
            try
            {
                versions_XML = versions_XML.DeserializeXML(versions_XML.FullFileNameServer);
                versions_XML.SaveXmlLokal();
            }
            catch
            {
            }
            return versions_XML;
        }

        /// <summary>
        /// Diese Methode prüft, ob die Datei VersionControl.xml vorhanden ist und wie alt sie ist.
        /// Falls sie älter als einen Tag ist, wird eine neue vom Server heruntergeladen.
        /// </summary>
        static public async Task CheckForUpdates()
        {
            // The download writes its zip into this folder, so the folder is created first.
            if (!System.IO.Directory.Exists(@"C:\obmeno-pilot-data\OBMENO-VersionControl\"))
            {
                System.IO.Directory.CreateDirectory(@"C:\obmeno-pilot-data\OBMENO-VersionControl\");
            }
            VersionControl_XML VersionControlXml = new VersionControl_XML();
            try
            {
                FileInfo FI = new FileInfo(VersionControlXml.FullFileNameLokal);
                // Downloads when the last write is more than a day old, for example 30 hours. For
                // a missing file FileInfo reports a time far in the past, so that case also
                // downloads. Every query rewrites the local file through GetVersionControl, which
                // resets this age.
                if (FI.LastWriteTime < System.DateTime.Now.AddDays(-1))
                {
                    try
                    {
                        await ServerDownload.DownloadXmlFromServer();
                        Logger.writeToLogFile("VersionControl: Download OK");
                    }
                    catch
                    {
                        Logger.writeToLogFile("VersionControl: Download fail");
                    }
                }
            }
            catch
            {
                // Reached only if reading the file info throws, and a download is then attempted
                // anyway.
                Logger.writeToLogFile("VersionControl: FileNotFound");
                try
                {
                    await ServerDownload.DownloadXmlFromServer();
                    Logger.writeToLogFile("VersionControl: Download OK");
                }
                catch
                {
                    Logger.writeToLogFile("VersionControl: Download fail");
                }
            }
        }

        /// <summary>
        /// Same steps as CheckForUpdates, but it downloads whatever the file's age.
        /// </summary>
        static public async Task DownloadXML()
        {
            if (!System.IO.Directory.Exists(@"C:\obmeno-pilot-data\OBMENO-VersionControl\"))
            {
                System.IO.Directory.CreateDirectory(@"C:\obmeno-pilot-data\OBMENO-VersionControl\");
            }
            VersionControl_XML VersionControlXml = new VersionControl_XML();
            try
            {
                FileInfo FI = new FileInfo(VersionControlXml.FullFileNameLokal);
                try
                {
                    await ServerDownload.DownloadXmlFromServer();
                    Logger.writeToLogFile("VersionControl: Download OK");
                }
                catch
                {
                    Logger.writeToLogFile("VersionControl: Download fail");
                }
            }
            catch
            {
                Logger.writeToLogFile("VersionControl: FileNotFound");
                try
                {
                    await ServerDownload.DownloadXmlFromServer();
                    Logger.writeToLogFile("VersionControl: Download OK");
                }
                catch
                {
                    Logger.writeToLogFile("VersionControl: Download fail");
                }
            }
        }
    }
}
