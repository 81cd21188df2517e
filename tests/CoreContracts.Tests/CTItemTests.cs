/*
 * Checks CTItem's tree: the lookups that walk up to parents or down to children, removing a child
 * and disposing down the tree. It also checks that a FilePath change is reported once, with both
 * the old and the new path.
 */
using System;
using FenveZa.Core.Data;
using Xunit;

namespace CoreContracts.Tests
{
    public class CTItemTests
    {
        /// <summary>
        /// A marker interface that the parent lookup searches for.
        /// </summary>
        private interface IDriveLike { }
        private sealed class DriveItem : CTItem, IDriveLike { }
        /// <summary>
        /// Records that Dispose reached it, so the test can see that disposing the root disposed
        /// this descendant.
        /// </summary>
        private sealed class TrackedItem : CTItem
        {
            public bool Disposed;
            public override void Dispose() { Disposed = true; base.Dispose(); }
        }

        [Fact]
        public void TreeLookupsWalkParentsAndChildren()
        {
            var project = new CTItem { ObjectGuid = CommonGuids.Project };
            var drive = new DriveItem();
            var leaf = new TrackedItem();
            project.AddChild(drive);
            drive.AddChild(leaf);

            // A child's ParentGuid is its parent's ObjectGuid.
            Assert.Equal(CommonGuids.Project, drive.ParentGuid);
            // Starting from the leaf, the lookup walks up and stops at the first parent that
            // implements IDriveLike.
            Assert.Same(drive, CTItem.RecursiveParentLookup<IDriveLike>(leaf));
            Assert.Null(CTItem.RecursiveParentLookup<IDriveLike>(project));
            Assert.Same(leaf, drive.GetChild<TrackedItem>());
            Assert.Same(leaf, drive.GetChild(leaf.ObjectGuid));
            // The GUID matches but the type does not, so the lookup returns null.
            Assert.Null(drive.GetChild<DriveItem>(leaf.ObjectGuid));

            drive.RemoveChild(leaf);
            Assert.Null(leaf.Parent);
            Assert.Empty(drive.Children);

            drive.AddChild(leaf);
            // Disposing the root disposes its descendants and leaves its Children empty.
            project.Dispose();
            Assert.True(leaf.Disposed);
            Assert.Empty(project.Children);
        }

        [Fact]
        public void FilePathChangeIsReportedOnceWithBothPaths()
        {
            var item = new CTItem { FilePath = @"c:\a" };
            FilePathChangedEventArgs seen = null;
            int count = 0;
            item.FilePathChanged += (s, e) => { seen = e; count++; };

            item.FilePath = @"c:\b";
            // Setting the same path a second time raises no event, so the count stays at 1.
            item.FilePath = @"c:\b";

            Assert.Equal(1, count);
            Assert.Equal(@"c:\a", seen.OldPath);
            Assert.Equal(@"c:\b", seen.NewPath);
        }
    }
}
