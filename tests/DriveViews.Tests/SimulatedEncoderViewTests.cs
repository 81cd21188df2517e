/*
 * Checks which drives the simulated encoder view info, taken from its own MEF catalogue, applies
 * to. The sample drive from M700() is accepted. A drive of another product, a drive whose
 * FullCobaltSupport reads 1 and the catalogue's family 5 sample are all refused.
 */
using System.ComponentModel.Composition.Hosting;
using System.Threading.Tasks;
using ConnectExtensions.Tests;
using FenveZa.Devices;
using FenveZa.Devices.Implementation;
using FenveZa.Parameters.Values;
using FenveZa.Properties;
using FenveZa.Services.UI.Views;
using FenveZa.Virgo.UI.Views.GT8.SimulatedEncoderOutputSetup.ViewInfo;
using Moq;
using ParameterViews.Tests;
using Xunit;

namespace DriveViews.Tests
{
    // The GT8 simulated encoder output view (140): the view info the project offers for a drive (its view model is in
    // Autotune.Tests, on the sample M700).
    public partial class ToolViewTests
    {
        [Fact]
        public async Task SimulatedEncoderViewInfo_IsOfferedForGT8DrivesOnly_NotLanterixOrFullCobalt()
        {
            Wpf.RegisterPackScheme();
            var info = new CompositionContainer(new TypeCatalog(typeof(SimulatedEncoderViewInfo))).GetExportedValue<IDeviceViewInfo>();
            // Mocks a drive whose classifier has the given family and product and whose
            // FullCobaltSupport property holds the given value, 0 unless stated.
            IDevice Drive(int family, int product, decimal cobalt = 0m)
            {
                var drive = new Mock<IDevice>();
                drive.Setup(d => d.Classifier).Returns(new Classifier(family, product) { DeviceType = DeviceType.Drive });
                drive.Setup(d => d.Property("FullCobaltSupport")).Returns(Mock.Of<IConstantValueProperty>(p => p.Value == new PValue(cobalt)));
                return drive.Object;
            }

            Assert.True(info.IsViewApplicableForDevice(await M700()));
            Assert.False(info.IsViewApplicableForDevice(Drive(0, Products.Lanterix1)));
            // The product constant the sample drive uses is still refused once the cobalt property
            // reads 1.
            Assert.False(info.IsViewApplicableForDevice(Drive(0, Products.UnidriveM700, 1m)));
            var provider = await SampleDevices.Catalogue();
            Assert.False(info.IsViewApplicableForDevice(provider.GetDevice(provider.GetClassifier(5, 2))));
        }
    }
}
