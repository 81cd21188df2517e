/*
 * Saves a recent-file list, reloads it into a fresh manager, and checks which entries survive and
 * which one counts as last.
 */
using System;
using System.IO;
using FenveZa.ActivityShell.Application.Files;
using Xunit;

namespace Shell.Tests
{
    [Collection("UserFolder")]
    public class RecentFilesTests
    {
        [Fact]
        public void RecentFilesAreSavedAndMissingFilesDroppedOnLoad()
        {
            UserFolder.Clear();
            string older = Path.Combine(UserFolder.Path, "a.proj"), newer = Path.Combine(UserFolder.Path, "b.proj");
            File.WriteAllText(older, "");
            File.WriteAllText(newer, "");

            var manager = new RecentFileManager();
            // gone.proj is never written to disk, so Load drops it and two documents remain.
            manager.NotifyDocumentOpened(new Uri(Path.Combine(UserFolder.Path, "gone.proj")), "gone");
            // Setting a back by an hour makes b the latest opened; removing b later leaves a as
            // last, and removing an empty path throws.
            manager.NotifyDocumentOpened(new Uri(older), "a").LastOpenedDateTime = DateTime.Now.AddHours(-1);
            manager.NotifyDocumentOpened(new Uri(newer), "b");
            Assert.Equal(newer, manager.GetLastPath());
            manager.Save();

            var loaded = new RecentFileManager();
            loaded.Load();
            Assert.Equal(2, loaded.Documents.Count);
            Assert.Equal(newer, loaded.GetLastPath());
            loaded.Remove(newer);
            Assert.Equal(older, loaded.GetLastPath());
            Assert.Throws<ArgumentException>(() => loaded.Remove(""));
        }
    }
}
