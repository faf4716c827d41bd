using System.IO;
using CalreTec.WPF;
using Xunit;

namespace CalreTec.Tests
{
    // The configuration editor's view models (ProgramConfigurationViewModel, ProgramElementViewModel)
    // build WPF ListCollectionViews, so they cannot run here; the recent-files list keeps its rules
    // in RecentFilesCollection, which needs no WPF.
    public class ProgramViewModelTests
    {
        private static RecentFilesCollection NewRecentFiles(int max)
        {
            return new RecentFilesCollection(max, Path.Combine(Directory.CreateTempSubdirectory().FullName, "RecentFiles.xml"), 65536);
        }

        [Fact]
        public void RecentFilesKeepTheNewestUpToTheLimit()
        {
            var recent = NewRecentFiles(2);
            recent.Insert(@"C:\a.cfu");
            recent.Insert(@"C:\b.cfu");
            recent.Insert(@"C:\c.cfupkg");

            Assert.Equal(new[] { @"C:\c.cfupkg", @"C:\b.cfu" }, recent.GetFiles());
        }

        [Fact]
        public void ReopenedFileMovesToTheTopOnceAndRemovedFileLeaves()
        {
            var recent = NewRecentFiles(5);
            recent.Insert(@"C:\a.cfu");
            recent.Insert(@"C:\b.cfu");
            recent.Insert(@"C:\A.CFU");
            recent.Remove(@"C:\b.cfu");

            Assert.Equal(new[] { @"C:\A.CFU" }, recent.GetFiles());
        }

        [Fact]
        public void OversizedListFileIsNotRead()
        {
            var path = Path.Combine(Directory.CreateTempSubdirectory().FullName, "RecentFiles.xml");
            new RecentFilesCollection(5, path, 65536).Insert(@"C:\a.cfu");

            Assert.Empty(new RecentFilesCollection(5, path, 10).GetFiles());
        }
    }
}
