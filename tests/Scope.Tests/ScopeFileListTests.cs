/*
 * Builds a folder holding a scope file, a text file and a link to a scope file kept in another
 * folder, then lists it through FolderFiles with only the scope file type. The listing should show
 * both scope files, with the linked one under its real path, and should leave out the text file.
 */
using System.IO;
using System.Linq;
using FenveZa.Setup.Workspaces.DriveSetup.Tools.Scope.Files;
using Xunit;

namespace Scope.Tests
{
    /// <summary>Listing a project's scope files as 069's scope tool does: a link file stands for the file it points at.</summary>
    public class ScopeFileListTests
    {
        [Fact]
        public void Initialise_ListsScopeFilesAndFollowsLinks()
        {
            string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
            string outside = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
            File.WriteAllText(Path.Combine(folder, "a.scp"), "<ScopeData />");
            File.WriteAllText(Path.Combine(folder, "notes.txt"), "");
            string external = Path.Combine(outside, "b.scp");
            File.WriteAllText(external, "<ScopeData />");
            // LinkFileNameForFile gives the name the link takes inside the listed folder, and the
            // link stores the absolute path of the outside file.
            LinkFile.Write(Path.Combine(folder, LinkFile.LinkFileNameForFile(external)), external);

            var files = new FolderFiles();
            Assert.True(files.Initialise(folder, new System.Collections.Generic.List<IFolderFile> { new FolderFileScope() }, ListFilesInFolder.T_ORDER.Modification, true));

            // OrderBy keeps this check independent of the modification order requested above.
            Assert.Equal(new[] { "a.scp", "b.scp" }, files.Files.Select(f => f.FileInfo.Name).OrderBy(n => n));
            Assert.Equal(external, files.Files.Single(f => f.FileInfo.Name == "b.scp").FileInfo.FullName);
        }
    }
}
