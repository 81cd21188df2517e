using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using FenveZa.Devices;
using FenveZa.Slots;
using FenveZa.Virgo.Drive.ShellToCTScope.DeviceCommandHandlers;
using FenveZa.Virgo.Views.Options.SIApplicationsViews.Commands;
using Moq;
using Xunit;

namespace Commands.Tests
{
    public class ExternalProgramCommandsTests
    {
        private static string Temp() => Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "commands-" + Guid.NewGuid().ToString("N"))).FullName;

        // Mono takes MONO_REGISTRY_PATH once, at the process's first registry use (other tests of this assembly use the
        // registry too): the whole assembly gets a fresh registry folder before any test runs.
        private static readonly string Registry = Temp();

        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void UseOwnRegistry() => Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Registry);

        // A program that leaves a mark beside itself when it is started.
        private static string Program(string path)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, "#!/bin/sh\ntouch \"$0.started\"\n");
            Process.Start("chmod", "+x \"" + path + "\"").WaitForExit();
            return path;
        }

        private static bool Started(string program)
        {
            for (int i = 0; i < 50 && !File.Exists(program + ".started"); i++) Thread.Sleep(100);
            return File.Exists(program + ".started");
        }

        // SYPT Pro is installed when its App Paths key names an existing program; the answer is kept for the process.
        [Fact]
        public void LaunchSypt_OnlyForSiAppsModulesWhenInstalled_StartsIt()
        {
            var registry = Registry;
            var key = Path.Combine(registry, "LocalMachine", "software", "microsoft", "windows", "currentversion", "app paths", "s2.exe");
            Directory.CreateDirectory(key);
            var sypt = Path.Combine(registry, "S2.exe");
            File.WriteAllText(Path.Combine(key, "values.xml"), "<values><value name=\"\" type=\"string\">" + sypt + "</value></values>");
            var launch = Shell.Command<LaunchSYPTProCommand>(Shell.Compose(typeof(LaunchSYPTProCommand)));
            var siApps = Shell.Device<IOption>(65840);
            var slot = new Mock<ISlot>();
            slot.Setup(s => s.Device).Returns(siApps.Object);

            Assert.False(Shell.Available(launch, siApps.Object)); // not there yet
            Assert.False(Shell.CanExecute(launch, siApps.Object));
            typeof(LaunchSYPTProCommand).GetField("_isSyptProInstalled", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).SetValue(null, null);
            Program(sypt);
            Assert.True(Shell.Available(launch, slot.Object));
            Assert.False(Shell.Available(launch, Shell.Device<IOption>(FenveZa.Devices.Products.Safety).Object));
            Shell.Execute(launch, siApps.Object);
            Assert.True(Started(sypt));
        }

        // CT-Scope sits under Program Files (the current folder on Mono, which maps no folder there).
        [Fact]
        public void CtScope_OfferedForDevicesWhenInstalled_StartedUnlessRunning()
        {
            var folder = Temp();
            var current = Environment.CurrentDirectory;
            Environment.CurrentDirectory = folder;
            try
            {
                // The one Mono starts (and, under MONO_IOMAP as in .ci/run, the one checked); it marks its start beside the folder.
                var scope = Path.Combine(folder, "scope");
                Program(Path.Combine(folder, "FenveZa", "CTScope", "CTScope.exe"));
                File.WriteAllText(Path.Combine(folder, "FenveZa", "CTScope", "CTScope.exe"), "#!/bin/sh\ntouch \"" + scope + ".started\"\n");
                // The path the command checks and starts, a file of that name on Linux (MONO_IOMAP keeps managed code from writing it).
                File.WriteAllText("copy.sh", "cp -p FenveZa/CTScope/CTScope.exe 'FenveZa\\CTScope\\CTScope.exe'\n");
                Process.Start("sh", "copy.sh").WaitForExit();
                var command = Shell.Command<ShellCTScopeCommand>(Shell.Compose(typeof(ShellCTScopeCommand)));

                Assert.True(Shell.Available(command, new Mock<IDevice>().Object));
                Assert.False(Shell.Available(command, "not a device"));
                Shell.Execute(command, null);
                Assert.True(Started(scope));

                File.Delete(scope + ".started");
                File.Copy("/bin/sleep", "CTScope");
                Process.Start("chmod", "+x CTScope").WaitForExit();
                using (var running = Process.Start(Path.Combine(folder, "CTScope"), "30"))
                {
                    // Listed by its name once it runs (a loaded machine can be a moment about it).
                    for (var waited = Stopwatch.StartNew(); Process.GetProcessesByName("CTScope").Length == 0 && waited.Elapsed < TimeSpan.FromSeconds(10);) Thread.Sleep(50);
                    Shell.Execute(command, null); // brings the running one forward (user32, a warning on Mono) instead
                    Thread.Sleep(1000);
                    running.Kill();
                }
                Assert.False(File.Exists(scope + ".started"));
            }
            finally
            {
                Environment.CurrentDirectory = current;
            }
        }
    }
}
