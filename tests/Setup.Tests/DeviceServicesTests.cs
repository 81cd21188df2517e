using System;
using System.IO;
using System.Threading.Tasks;
using FenveZa.Common.Devices;
using FenveZa.Devices;
using FenveZa.DeviceSupport;
using FenveZa.Parameters;
using FenveZa.Setup;
using FenveZa.Setup.Services.Devices;
using FenveZa.Setup.Services.Instances;
using ParameterViews.Tests;
using Xunit;

namespace Setup.Tests
{
    // Device services over the sample device catalogue (SD200 with the SafetyIO module for slot 1), registered in
    // Core as the Connect start-up does: an offline drive is made, given an option, and cloned offline (as the
    // EtherCAT start-up list export does before it reads the drive's settings).
    public class DeviceServicesTests
    {
        [Fact]
        public async Task OfflineDrive_TakesAnOption_AndItsOfflineCloneKeepsAddressNameAndOptionButNotSettings()
        {
            await SampleDevices.Catalogue();
            var instances = new InstanceManager();
            instances.RegisterInstance<IDeviceServices>(new DeviceServices());
            Core.Initialise(instances, "Setup", "inst", "data", "devices", "progdata", "user", new System.Version(1, 0));
            var services = Core.DeviceServices;
            var safety = DeviceSupportProvider.DeviceProvider.GetClassifier(Products.SafetyFamily, 502);

            var drive = services.CreateOfflineDevice(5, 2, DriveModes.OpenLoop);
            var option = services.SetSlotDevice(drive, 1, safety);
            drive.DisplayName = "Conveyor";
            drive.Parameter("MaxSpeed").Value = new FenveZa.Parameters.Values.PValue(1200m);
            var clone = services.CreateOfflineClone(drive);

            Assert.Same(option, drive.Slot(1).Device);
            Assert.Null(services.SetSlotDevice(drive, 1, safety));
            Assert.NotSame(drive, clone);
            Assert.Equal(((IParameterFile)drive.ValueProvider).CommsAddress, ((IParameterFile)clone.ValueProvider).CommsAddress);
            Assert.Equal("Conveyor", clone.DisplayName);
            Assert.Equal(502, clone.Slot(1).Device.Classifier.Product.Value);
            Assert.Equal(1500, clone.Parameter("MaxSpeed").Value.AsInt);
            Assert.False(clone.Parameter("MaxSpeed").ModifiedByUser);
        }
    }
}
