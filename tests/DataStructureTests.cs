/*
 * Round-trip tests for VersionControl_XML and its parts. The sample data, written and read back
 * through each save path, must give the same text. Changes masks user names, ProduktVersion splits
 * its version string into four numbers, and Clone copies every field.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace obmeno.VersionControl.Tests
{
    public class DataStructureTests : DataFolderTest
    {
        /// <summary>
        /// Flattens every version and every change into one string. The "O" format keeps dates to
        /// the tick, so a lost time part shows up as a difference.
        /// </summary>
        static string Text(VersionControl_XML list) => string.Join("|",
            list.ListProdukts.SelectMany(p => p.ListVersions.Select(v =>
                $"{p.Name} {v.VersionProdukt} {v.SetupFile} {v.downloadLink} {v.releaseDate:O} {v.PayVersion}"))
            .Concat(list.ListChanges.Select(c => $"{c.Username} {c.ChangeTime:O}")));

        [Fact]
        public void WrittenList_ReadsBackTheSame()
        {
            var list = new VersionControl_XML();
            list.CreateMusterDaten();
            // Needs at least two products, the second with at least two versions; the count check
            // below also requires four versions in total.
            var version = list.ListProdukts[1].ListVersions[1];
            version.downloadLink = "https://download/OBMENO-Geo_Setup_2.0.0.1";
            version.releaseDate = new DateTime(2026, 5, 1, 8, 30, 0);
            version.PayVersion = true;
            list.ListChanges.Add(new Changes() { Username = "Maximilian.Mustermann", ChangeTime = new DateTime(2026, 5, 2) });
            string csExpected = Text(list);
            Assert.Equal(4, list.ListProdukts.Sum(p => p.ListVersions.Count));

            Assert.True(list.SerializeXML("liste.xml"));
            Assert.Equal(csExpected, Text(list.DeserializeXML("liste.xml")));
            // Without a file name the list goes to FullFileNameLokal, which Load then reads.
            Assert.True(list.SerializeXML());
            Assert.Equal(csExpected, Text(list.Load(list.FullFileNameLokal)));
            // The local file is removed first so that SaveXmlLokal has to create it itself.
            File.Delete(list.FullFileNameLokal);
            list.SaveXmlLokal();
            Assert.Equal(csExpected, Text(list.Load(list.FullFileNameLokal)));

            // No folder "fehlt" exists in the temporary working folder, so the write fails and
            // false is returned instead of an exception.
            Assert.False(list.SerializeXML(Path.Combine("fehlt", "liste.xml")));
        }

        [Fact]
        public void Username_KeepsThreeLetters_OrGivesErr()
        {
            // Each dotted part keeps its first three letters followed by asterisks. A part shorter
            // than three letters becomes ERR in first place and ERROR in second place.
            Assert.Equal("Max*******.Mus*******", new Changes() { Username = "Maximilian.Mustermann" }.Username);
            Assert.Equal("ERR.Mus*******", new Changes() { Username = "Al.Mustermann" }.Username);
            Assert.Equal("Max*******.ERROR", new Changes() { Username = "Maximilian.Li" }.Username);
        }

        [Fact]
        public void ProduktVersion_SplitsVersion_AndCloneKeepsAll()
        {
            var version = new ProduktVersion()
            {
                VersionProdukt = "2.1.3.4", SetupFile = "Setup_2.1.3.4", downloadLink = "link",
                releaseDate = new DateTime(2026, 1, 2), PayVersion = true
            };
            // Both original and clone are checked, so the clone's clVersion must be filled too,
            // not only its version string.
            var clone = version.Clone();
            foreach (var v in new[] { version, clone })
            {
                Assert.Equal(new[] { 2, 1, 3, 4 },
                    new[] { v.clVersion.MainVersion, v.clVersion.EpicVersion, v.clVersion.FeatureVersion, v.clVersion.BugfixVersion });
            }
            Assert.Equal(("2.1.3.4", "Setup_2.1.3.4", "link", new DateTime(2026, 1, 2), true),
                (clone.VersionProdukt, clone.SetupFile, clone.downloadLink, clone.releaseDate, clone.PayVersion));
        }
    }
}
