using System.Linq;
using System.Threading.Tasks;
using FenveZa.Devices.Implementation;
using FenveZa.DeviceSupport;
using FenveZa.PRG_Viewer;
using FenveZa.PRG_Viewer.Objects;
using Xunit;

namespace ParameterViews.Tests
{
    // The viewer's menu fills its categories on the WPF dispatcher once the catalogue is built (Mono has no WPF);
    // each entry goes into the category of its PRGViewerDevice, which is what is checked here.
    public class PrgViewerTests
    {
        [Fact]
        public async Task MenuEntries_OfTheDeviceData_FallIntoTheirCategories()
        {
            Assert.True(await SampleDevices.Built);
            var provider = DeviceSupportProvider.DeviceProvider;

            var entries = provider.Products().Select(p => new PRGViewerDevice(p)).ToDictionary(d => d.Classifier.Product.Name);
            Assert.Equal(DeviceType.Other, entries["SD100"].Type);
            Assert.Equal("Sample drive", entries["SD100"].Name);
            Assert.Equal(DeviceType.Safety, entries["SafetyIO"].Type);
            Assert.Equal("Other", new DeviceCategory(entries["SD100"].Type).Name);

            DeviceType TypeOf(int family, string product) => DeviceHelper.GetDeviceType(new Classifier(family, 1) { Product = new Product(product, 1) });
            Assert.Equal(DeviceType.Digitax, TypeOf(0, "Digitax HD M753"));
            Assert.Equal(DeviceType.HighPerformance, TypeOf(0, "Unidrive M700"));
            Assert.Equal(DeviceType.EVC, TypeOf(0, "EVC M700"));
            Assert.Equal(DeviceType.HighSpeed, TypeOf(0, "HS70"));
            Assert.Equal(DeviceType.PumpDrive, TypeOf(0, "F600 Pump"));
            Assert.Equal(DeviceType.CommanderIntegrated, TypeOf(2, "Commander ID300"));
            Assert.Equal(DeviceType.GeneralPurpose, TypeOf(2, "Commander C200"));
            Assert.Equal(DeviceType.OptionModule, TypeOf(300, "SI-IO"));
        }
    }
}
