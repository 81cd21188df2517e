using System;
using System.IO;
using System.Threading.Tasks;
using FenveZa.DeviceSupport;

namespace ParameterViews.Tests
{
    // DeviceSupportProvider is static: built once, as the program builds it, over a folder holding the sample
    // device-data plug-in.
    internal static class SampleDevices
    {
        private static readonly Lazy<Task<bool>> Build = new Lazy<Task<bool>>(() =>
        {
            var folder = Path.Combine(Path.GetTempPath(), "ParameterViews.Tests", "DeviceSupport");
            Directory.CreateDirectory(folder);
            const string dll = "FenveZa.DeviceSupport.SampleDevices.dll";
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, dll), Path.Combine(folder, dll), true);
            var options = BuildOptions.DefaultSecurity;
            options.ScanPaths.Add(folder);
            return DeviceSupportProvider.BuildAsync(options);
        });

        internal static Task<bool> Built => Build.Value;

        internal static string TempFile(string name) => Path.Combine(Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "ParameterViews.Tests")).FullName, name);
    }
}
