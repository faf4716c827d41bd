/*
 * Tests ProgramActionViewModel's dirty tracking and the message it sends when its action is
 * replaced. Also tests RecentFilesCollection's order, limit, duplicate and file-size rules. Each
 * recent-files test gets its own temporary directory, so no list file is shared.
 */
using System.IO;
using CalreTec.Actions;
using CalreTec.Collection;
using GalaSoft.MvvmLight.Messaging;
using MeldeDex.ViewModel;
using Xunit;

namespace CalreTec.Tests
{
    // ProgramConfigurationViewModel and ProgramElementViewModel build WPF ListCollectionViews, so
    // adding and removing elements and actions cannot run here (no PresentationFramework on Linux);
    // the action view model and the recent-files rules (RecentFilesCollection, kept outside the WPF
    // assembly) need no WPF.
    public class ProgramViewModelTests
    {
        [Fact]
        public void ActionViewModelTurnsDirtyOnChangeAndAnnouncesAReplacedAction()
        {
            var oldAction = new ArgumentActionNone();
            var newAction = new ArgumentActionNone();
            var vm = new ProgramActionViewModel(oldAction, null);
            Assert.False(vm.IsDirty);
            oldAction.Args = "changed";
            Assert.True(vm.IsDirty);

            PropertyChangedMessage<ArgumentsActionBase> message = null;
            var recipient = new object();
            Messenger.Default.Register<PropertyChangedMessage<ArgumentsActionBase>>(recipient, m => message = m);
            vm.Model = newAction;
            // Messenger.Default is process-wide, so the recipient is unregistered right after the
            // change; otherwise its handler could catch messages from other tests.
            Messenger.Default.Unregister(recipient);

            Assert.Same(vm, message.Sender);
            Assert.Same(oldAction, message.OldValue);
            Assert.Same(newAction, message.NewValue);
        }

        private static RecentFilesCollection NewRecentFiles(int max)
        {
            // The last argument limits the size of a list file that is read;
            // OversizedListFileIsNotRead shows the effect of a small limit.
            return new RecentFilesCollection(max, Path.Combine(Directory.CreateTempSubdirectory().FullName, "RecentFiles.xml"), 65536);
        }

        [Fact]
        public void RecentFilesKeepTheNewestUpToTheLimit()
        {
            var recent = NewRecentFiles(2);
            recent.Insert(@"C:\a.cfu");
            recent.Insert(@"C:\b.cfu");
            recent.Insert(@"C:\c.cfupkg");

            // Newest comes first; with room for two, the first file, a.cfu, drops out.
            Assert.Equal(new[] { @"C:\c.cfupkg", @"C:\b.cfu" }, recent.GetFiles());
        }

        [Fact]
        public void ReopenedFileMovesToTheTopOnceAndRemovedFileLeaves()
        {
            var recent = NewRecentFiles(5);
            recent.Insert(@"C:\a.cfu");
            recent.Insert(@"C:\b.cfu");
            // Differing only in case, this counts as a.cfu again: it moves to the top, appears
            // once, and keeps the new spelling.
            recent.Insert(@"C:\A.CFU");
            recent.Remove(@"C:\b.cfu");

            // After b.cfu is removed, only the reinserted file remains.
            Assert.Equal(new[] { @"C:\A.CFU" }, recent.GetFiles());
        }

        [Fact]
        public void OversizedListFileIsNotRead()
        {
            var path = Path.Combine(Directory.CreateTempSubdirectory().FullName, "RecentFiles.xml");
            new RecentFilesCollection(5, path, 65536).Insert(@"C:\a.cfu");

            // The file holding one entry is longer than 10 bytes, so the second collection does
            // not read it and lists nothing.
            Assert.Empty(new RecentFilesCollection(5, path, 10).GetFiles());
        }
    }
}
