using System;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using FenveZa.Devices;
using FenveZa.Identification;
using FenveZa.DeviceSupport;
using FenveZa.DeviceSupport.Devices;
using FenveZa.Services.Database.MarvinDeviceData;
using FenveZa.Virgo.Views.Options.MCiViews.ViewModels;
using Xunit;

namespace OptionViews.Tests
{
    public class OptionStatusTests
    {
        // The device catalogue is built the way the program builds it, over the sample device data (a drive with
        // the SafetyIO module for slot 1) and the safety plug-ins.
        private static async Task<DeviceProvider> Provider()
        {
            var folder = Path.Combine(Path.GetTempPath(), "OptionViews.Tests", "DeviceSupport");
            Directory.CreateDirectory(folder);
            foreach (var dll in new[] { "FenveZa.DeviceSupport.SampleDevices.dll", "FenveZa.DeviceSupport.Safety.dll" })
            {
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, dll), Path.Combine(folder, dll), true);
            }
            var options = BuildOptions.DefaultSecurity;
            options.ScanPaths.Add(folder);
            Assert.True(await DeviceSupportProvider.BuildAsync(options));
            return DeviceSupportProvider.DeviceProvider;
        }

        // The option's status panel reads the module's software version from the drive's status (module) menu
        // of the option's slot.
        [Fact]
        public async Task StatusOfOptionInSlot_ReadsSoftwareVersionFromDriveMenuOfItsSlot()
        {
            var provider = await Provider();
            // As MarvinDeviceDatabase.CreateFullDrive builds it (that class names WPF image types Mono cannot load).
            var drive = (IDrive)Activator.CreateInstance(typeof(MarvinDeviceDatabase).Assembly.GetType("FenveZa.Services.Database.MarvinDeviceData.Drive"));
            drive.GetType().GetMethod("Initialise", BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(IClassifier) }, null)
                .Invoke(drive, new object[] { provider.GetClassifier(5, 1, 0) });
            var option = drive.SetOption(1, provider.GetClassifier(Products.SafetyFamily, 502, 0));

            var status = new EthernetStatusViewModel(option);

            Assert.Same(drive, option.ParentDrive);
            Assert.Equal(1020300, status.SoftwareVersionParameter.Value.AsInt);
            Assert.False(status.IsOnline);
        }
    }
}
