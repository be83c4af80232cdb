using System;
using System.IO;
using Xunit;

// Die Datenpfade und der Arbeitsordner gelten für den ganzen Prozess.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace obmeno.VersionControl.Tests
{
    /// <summary>
    /// Jeder Test läuft in einem eigenen temporären Arbeitsordner, unter dem die Windows-Datenpfade liegen.
    /// </summary>
    public abstract class DataFolderTest : IDisposable
    {
        protected const string DataFolder = @"C:\obmeno-pilot-data\OBMENO-VersionControl\";
        readonly string m_csOldDirectory = Directory.GetCurrentDirectory();
        readonly string m_csTempDirectory = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        protected DataFolderTest()
        {
            Directory.CreateDirectory(m_csTempDirectory);
            Directory.SetCurrentDirectory(m_csTempDirectory);
            Directory.CreateDirectory(DataFolder);
        }

        public virtual void Dispose()
        {
            Directory.SetCurrentDirectory(m_csOldDirectory);
            Directory.Delete(m_csTempDirectory, true);
        }

        /// <summary>
        /// Liste mit einem Produkt; jede Version hat den Downloadlink "link-" + Version.
        /// </summary>
        protected static VersionControl_XML List(string csProdukt, params string[] versions)
        {
            var list = new VersionControl_XML();
            var produkt = new Produkt() { Name = csProdukt };
            foreach (var version in versions)
                produkt.ListVersions.Add(new ProduktVersion() { VersionProdukt = version, downloadLink = "link-" + version });
            list.ListProdukts.Add(produkt);
            return list;
        }

        protected static void ServerList(string csProdukt, params string[] versions)
        {
            var list = List(csProdukt, versions);
            Assert.True(list.SerializeXML(list.FullFileNameServer));
        }

        protected static string LogText => File.ReadAllText(Path.Combine(@"C:\obmeno-pilot-data\", "obmeno-log.txt"));
    }
}
