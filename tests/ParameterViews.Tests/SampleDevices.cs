using System;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using FenveZa.Devices;
using FenveZa.DeviceSupport;
using FenveZa.DeviceSupport.Devices;
using Xunit;

namespace ParameterViews.Tests
{
    // DeviceSupportProvider is static: built once, as the program builds it, over a folder holding the sample
    // device-data plug-in (drive family 5: 1 = SD100, 2 = SD200; GT8, family 0: 1 = M700, 10 = H300, 23 = F600;
    // Helium, family 2: 1 = S100; the SafetyIO option module) and, where the test assembly has them beside it, the
    // safety, GT8 and Helium device-support plug-ins.
    internal static class SampleDevices
    {
        private static readonly string Folder = Path.Combine(Path.GetTempPath(), Assembly.GetExecutingAssembly().GetName().Name);

        private static readonly Lazy<Task<bool>> Build = new Lazy<Task<bool>>(() =>
        {
            var folder = Directory.CreateDirectory(Path.Combine(Folder, "DeviceSupport")).FullName;
            foreach (var dll in new[] { "FenveZa.DeviceSupport.SampleDevices.dll", "FenveZa.DeviceSupport.Safety.dll", "FenveZa.DeviceSupport.GT8Plugins.dll", "FenveZa.DeviceSupport.HeliumPlugins.dll" })
            {
                var built = Path.Combine(Path.GetDirectoryName(new Uri(typeof(SampleDevices).Assembly.CodeBase).LocalPath), dll);
                if (File.Exists(built)) File.Copy(built, Path.Combine(folder, dll), true);
            }
            var options = BuildOptions.DefaultSecurity;
            options.ScanPaths.Add(folder);
            return DeviceSupportProvider.BuildAsync(options);
        });

        internal static Task<bool> Built => Build.Value;

        internal static async Task<DeviceProvider> Catalogue()
        {
            Assert.True(await Built);
            return DeviceSupportProvider.DeviceProvider;
        }

        /// <summary>
        /// A project drive as 043's MarvinDeviceDatabase.CreateFullDrive makes it (that class names WPF image types
        /// Mono cannot load, so its drive class is made and initialised directly).
        /// </summary>
        internal static IDrive ProjectDrive(IClassifier classifier)
        {
            var drive = (IDrive)Activator.CreateInstance(Type.GetType("FenveZa.Services.Database.MarvinDeviceData.Drive, FenveZa.Services.Database.MarvinDeviceData", true));
            drive.GetType().GetMethod("Initialise", BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(IClassifier) }, null)
                .Invoke(drive, new object[] { classifier });
            return drive;
        }

        internal static string TempFile(string name) => Path.Combine(Directory.CreateDirectory(Folder).FullName, name);
    }
}
