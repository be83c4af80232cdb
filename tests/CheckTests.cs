/*
 * Tests the CL_Check queries against a one-product server list that ServerList writes into the
 * data folder. The cases cover newer-version checks with and without the same-major restriction,
 * download links, the highest major, an unknown product, saving a local copy and a missing server
 * list.
 */
using Xunit;

namespace obmeno.VersionControl.Tests
{
    public class CheckTests : DataFolderTest
    {
        [Fact]
        public void CheckForNewVersion_FindsHigherVersion_WithinMajorWhenAsked_AndLogsUnreadableVersion()
        {
            ServerList("OBMENO-Navi", "1.0.0.1", "2.0.0.1");
            // Product names match regardless of case: "obmeno-navi" finds "OBMENO-Navi".
            Assert.True(CL_Check.CheckForNewVersion("obmeno-navi", "1.0.0.1", false));
            Assert.False(CL_Check.CheckForNewVersion("OBMENO-Navi", "1.0.0.1", true));
            Assert.True(CL_Check.CheckForNewVersion("OBMENO-Navi", "2.0.0.0", true));
            Assert.False(CL_Check.CheckForNewVersion("OBMENO-Navi", "2.0.0.1", false));

            // A version that cannot be read as numbers gives false and writes both product and
            // version into the log file.
            Assert.False(CL_Check.CheckForNewVersion("OBMENO-Navi", "zwei", false));
            Assert.Contains("OBMENO-Navi", LogText);
            Assert.Contains("zwei", LogText);
        }

        [Fact]
        public void GetDownloadLinkForHighestVersion_TakesHighestWhereverListed()
        {
            ServerList("OBMENO-Navi", "1.0.0.1", "2.1.0.0", "2.0.0.5");
            Assert.Equal("link-2.1.0.0", CL_Check.GetDownloadLinkForHighestVersion("OBMENO-NAVI"));
        }

        [Fact]
        public void GetDownloadLink_GivesLinkOfThatVersion_OrEmptyWhenNotListed()
        {
            ServerList("OBMENO-Navi", "1.0.0.1", "2.0.0.1");
            Assert.Equal("link-1.0.0.1", CL_Check.GetDownloadLink("OBMENO-Navi", "1.0.0.1"));
            // A version missing from the list gives an empty string, not null.
            Assert.Equal("", CL_Check.GetDownloadLink("OBMENO-Navi", "3.0.0.1"));
        }

        [Fact]
        public void GetHighestMajorVersion_GivesHighestMajor()
        {
            ServerList("OBMENO-Navi", "2.5.0.0", "3.0.0.1", "1.9.9.9");
            Assert.Equal(3, CL_Check.GetHighestMajorVersion("obmeno-navi"));
        }

        [Fact]
        public void UnknownProduct_GivesNoAnswer()
        {
            ServerList("OBMENO-Navi", "1.0.0.1", "2.0.0.1");
            Assert.False(CL_Check.CheckForNewVersion("OBMENO-Geo", "1.0.0.0", false));
            Assert.Equal("", CL_Check.GetDownloadLinkForHighestVersion("OBMENO-Geo"));
            Assert.Equal("", CL_Check.GetDownloadLink("OBMENO-Geo", "1.0.0.1"));
            Assert.Equal(0, CL_Check.GetHighestMajorVersion("OBMENO-Geo"));
        }

        [Fact]
        public void GetVersionControl_SavesServerListAsLocalCopy()
        {
            ServerList("OBMENO-Navi", "1.0.0.1");
            var list = CL_Check.GetVersionControl();
            Assert.Equal("OBMENO-Navi", Assert.Single(list.ListProdukts).Name);
            // The returned list is also written to FullFileNameLokal; reading that file back must
            // give the same product.
            Assert.Equal("OBMENO-Navi", Assert.Single(list.Load(list.FullFileNameLokal).ListProdukts).Name);
        }

        [Fact]
        public void NoServerList_GivesEmptyList_AndNoAnswers()
        {
            // No server file is written here, so the list is empty and every query gives its empty
            // answer: false, "" or 0.
            Assert.Empty(CL_Check.GetVersionControl().ListProdukts);
            Assert.False(CL_Check.CheckForNewVersion("OBMENO-Navi", "1.0.0.0", false));
            Assert.Equal("", CL_Check.GetDownloadLinkForHighestVersion("OBMENO-Navi"));
            Assert.Equal("", CL_Check.GetDownloadLink("OBMENO-Navi", "1.0.0.1"));
            Assert.Equal(0, CL_Check.GetHighestMajorVersion("OBMENO-Navi"));
        }
    }
}
