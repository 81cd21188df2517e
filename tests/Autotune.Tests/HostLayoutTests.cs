using System;
using System.ComponentModel.Composition.ReflectionModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using FenveZa.Connect.Extensions.Impl;
using FenveZa.DeviceSupport;
using FenveZa.MotorSetup.ViewModels;
using FenveZa.Services.Database.MarvinDeviceData;
using FenveZa.Services.Devices;
using Xunit;

namespace Autotune.Tests
{
    [CollectionDefinition("Host layout", DisableParallelization = true)]
    public class HostLayoutCollection
    {
    }

    /// <summary>
    /// What the program reads from the host's output folder as the build lays it out: the device data and device-support
    /// plug-ins (data\DeviceSupport), the drive groups (data\DeviceManager), the motor lists and the guided setups'
    /// shared templates (a plug-in). The device catalogue is built as the program's start task builds it; that rebuilds the
    /// static catalogue the other tests take the sample drives from, so these tests run on their own.
    /// </summary>
    [Collection("Host layout")]
    public class HostLayoutTests
    {
        private static async Task<IDeviceManager> Devices()
        {
            var container = HostComposition.Start();
            Assert.True(await MarvinDeviceDatabase.BuildDeviceSupportProvider());
            return container.GetExportedValue<IDeviceManager>();
        }

        [Fact]
        public async Task DeviceManager_ListsTheSampleDrivesInTheirGroupAndTheSafetyModule()
        {
            var manager = await Devices();

            var drives = manager.SupportedDrives.Where(c => c.Family.Value == 5).ToList();
            Assert.Equal(new[] { 1, 2 }, drives.Select(c => c.Product.Value).OrderBy(p => p));
            Assert.All(drives, c => Assert.True(manager.IsClassifierSupportedByOEM(c)));
            Assert.Equal("Sample drives", manager.GroupedDrives.Single(g => g.Value.Any(c => c.Family.Value == 5)).Key.Name);
            Assert.Contains(manager.SupportedOptions, c => c.Product.Value == 502); // SafetyIO
        }

        [Fact]
        public async Task MotorSelection_ListsTheStockMotors()
        {
            var database = (await Devices()).DeviceDatabases.OfType<MarvinDeviceDatabase>().Single();
            var drive = ConnectDeviceImpl.Create(database.CreateFullDrive(DeviceSupportProvider.DeviceProvider.GetClassifier(5, 2)));

            var selection = new MotorSelectionViewModel { ConnectDevice = drive, IsStock = true };

            Assert.Contains("AM 4P 1.5kW", selection.DoSearch("", 100, null).Cast<MotorViewModel>().Select(m => m.Motor.Model));
        }

        [Fact]
        public void InductionMotorPage_ListsTheInductionMotors()
        {
            // 097 reads its lists beside the program: the page runs in a domain based on the host's output folder, probing
            // its folders as the program does (its configuration).
            string host = HostComposition.HostFolder;
            // (Mono's domain unload can crash the test host: the domain ends with the run.)
            var domain = AppDomain.CreateDomain("Host", null, new AppDomainSetup { ApplicationBase = host, ConfigurationFile = Path.Combine(host, "FenveZa.Core.Host.exe.config") });
            var page = (InductionMotorPage)domain.CreateInstanceFromAndUnwrap(typeof(InductionMotorPage).Assembly.Location, typeof(InductionMotorPage).FullName);
            Assert.Contains("IM 4P 1.5kW 400V", page.Motors());
        }

        [Fact]
        public void GuidedSetupTemplates_AreAmongTheComposedResourceDictionaries()
        {
            var dictionaries = HostComposition.Start().Catalog.Parts
                .Where(p => p.ExportDefinitions.Any(e => e.ContractName == "System.Windows.ResourceDictionary"))
                .Select(p => ReflectionModelServices.GetPartType(p).Value.FullName);

            Assert.Contains("FenveZa.GuidedSetup.Shared.ExportedResources", dictionaries);
        }

        /// <summary>The motors 145's induction motor page lists (its source list), in the domain it is made in.</summary>
        public class InductionMotorPage : MarshalByRefObject
        {
            public string[] Motors()
            {
                var page = Assembly.Load("RENLEZA.Aoi").GetType("RENLEZA.Aoi.ViewModels.Motor.MotorInductionSetupViewModel", true);
                var motors = (System.Collections.IEnumerable)page.GetMethod("GetSourceMotors", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
                return motors.Cast<object>().Select(m => (string)m.GetType().GetProperty("Model").GetValue(m)).ToArray();
            }
        }
    }
}
