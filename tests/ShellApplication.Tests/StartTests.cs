/*
 * Sets the shell's system paths from a parsed command line, then loads copies of this test
 * assembly, which marks itself as an extension, through catalogs that differ in API range, safe
 * mode, host name and host version, and checks the status each catalog gives it.
 */
using System;
using System.IO;
using System.Reflection;
using FenveZa.ActivityShell.Application.Extensions;
using FenveZa.ActivityShell.Application.Systems;
using FenveZa.Common.CommandLine;
using FenveZa.Connect.Extensions;
using FenveZa.Connect.Extensions.Internal;
using Xunit;

// This test assembly is itself an extension (id, API version 3), blocked for the host "Blocked" and limited to
// versions up to 5.2 of the host "Limited".
[assembly: ConnectExtension("6f1d2a8e-4b57-4c1e-9a0b-2f3c5d7e9a11", ExtensionName = "Test extension", ApiVersion = 3)]
[assembly: ConnectExtensionHostConstraint("Blocked", Blocked = true)]
[assembly: ConnectExtensionHostConstraint("Limited", MaxVersion = "5.2")]

namespace ShellApplication.Tests
{
    public class StartTests
    {
        /// <summary>
        /// Same id as the ConnectExtension attribute, so each catalog's entry for this assembly can
        /// be found.
        /// </summary>
        private static readonly Guid ExtensionId = new Guid("6f1d2a8e-4b57-4c1e-9a0b-2f3c5d7e9a11");

        [Fact]
        public void CommandLineSetsTestAutomationAndCarriesOemAndMutex()
        {
            // As the shell reads the process command line at startup (InitialiseSystemInfo).
            var args = CommandLineArgs.Parse(new[] { "/oem:Acme", "/mutex:Connect", "/testautomation", "project.prj" }, false);
            string path = Path.GetTempPath();
            SystemInfo.SetPaths(path, path, path, path, path, path, path, path, args);

            // The /testautomation switch turns test automation on; OEM is found under an
            // upper-case key, so option names match regardless of case, and the bare project.prj
            // is the only positional argument.
            Assert.True(SystemInfo.IsTestAutomationModeActive);
            Assert.Equal("Acme", SystemInfo.CommandLine.Options.Get("OEM"));
            Assert.Equal("Connect", SystemInfo.CommandLine.Options["mutex"]);
            Assert.Equal(new[] { "project.prj" }, SystemInfo.CommandLine);
            // Paths can be set only once per process, so a second call throws.
            Assert.Throws<InvalidOperationException>(() => SystemInfo.SetPaths(path, path, path, path, path, path, path, path, args));
        }

        private static string ExtensionFolder()
        {
            // An extension folder with the extension one level down (folders are searched recursively).
            string dir = Path.Combine(Path.GetTempPath(), "ShellExt-" + Guid.NewGuid(), "sub");
            Directory.CreateDirectory(dir);
            string asm = Assembly.GetExecutingAssembly().Location;
            File.Copy(asm, Path.Combine(dir, Path.GetFileName(asm)));
            // The parent of sub is returned, so only a recursive search reaches the copy.
            return Path.GetDirectoryName(dir);
        }

        [Fact]
        public void ExtensionFolderLoadsOrIsRefused()
        {
            string folder = ExtensionFolder();

            // Here 2 and 4 accept the extension's declared API version 3, and the host Connect has
            // no constraint on it.
            var normal = new ExtensionsDirectoryCatalog(2, 4, false, "Connect", new Version(1, 0));
            normal.LoadFromDirectory(folder, recursive: true);
            Assert.True(normal.HasAny);
            Assert.Equal(ExtensionStatus.Loaded, normal.Extensions[ExtensionId].Status);
            Assert.Equal("Test extension", normal.Extensions[ExtensionId].Name);

            // Safe mode takes signed extensions only.
            var safe = new ExtensionsDirectoryCatalog(2, 4, true, "Connect", new Version(1, 0));
            // The copied test assembly is unsigned, so safe mode records it as Unsigned and loads
            // nothing.
            safe.LoadFromDirectory(folder, recursive: true);
            Assert.False(safe.HasAny);
            Assert.Equal(ExtensionStatus.Unsigned, safe.Extensions[ExtensionId].Status);

            // With 4 and 4, API version 3 is refused as Incompatible; the non-recursive load finds
            // no file at all, so not even an entry appears.
            var tooNew = new ExtensionsDirectoryCatalog(4, 4, false, "Connect", new Version(1, 0));
            tooNew.LoadFromDirectory(folder, recursive: false);
            Assert.Empty(tooNew.Extensions);
            tooNew.LoadFromDirectory(folder, recursive: true);
            Assert.Equal(ExtensionStatus.Incompatible, tooNew.Extensions[ExtensionId].Status);

            // The host name blocked matches the Blocked constraint despite the difference in case,
            // so the extension is refused.
            var blocked = new ExtensionsDirectoryCatalog(2, 4, false, "blocked", new Version(1, 0));
            blocked.LoadFromDirectory(folder, recursive: true);
            Assert.Equal(ExtensionStatus.Incompatible, blocked.Extensions[ExtensionId].Status);

            // The same extension found twice (two extension folders) is withdrawn.
            var twice = new ExtensionsDirectoryCatalog(2, 4, false, "Connect", new Version(1, 0));
            twice.LoadFromDirectory(folder, recursive: true);
            twice.LoadFromDirectory(folder, recursive: true);
            Assert.False(twice.HasAny);
            // A second sighting of the same id marks its single entry DuplicateId, and HasAny
            // turns false.
            Assert.Equal(ExtensionStatus.DuplicateId, twice.Extensions[ExtensionId].Status);
        }

        [Fact]
        public void ExtensionWithATwoPartMaximumLoadsInAnyBuildOfThatVersion()
        {
            var host = new ExtensionsDirectoryCatalog(2, 4, false, "Limited", new Version(5, 2, 1, 3));
            host.LoadFromDirectory(ExtensionFolder(), recursive: true);
            Assert.Equal(ExtensionStatus.Loaded, host.Extensions[ExtensionId].Status);
        }
    }
}
