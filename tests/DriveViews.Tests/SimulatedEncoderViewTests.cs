using System.ComponentModel.Composition.Hosting;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using ConnectExtensions.Tests;
using FenveZa.Devices;
using FenveZa.Devices.Implementation;
using FenveZa.Parameters.Values;
using FenveZa.Properties;
using FenveZa.Services.UI.Views;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Main.ViewModels;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.Contracts;
using FenveZa.Virgo.UI.Views.GT8.SimulatedEncoderOutputSetup.ViewInfo;
using Moq;
using ParameterViews.Tests;
using Xunit;

namespace DriveViews.Tests
{
    // The GT8 simulated encoder output view (140): the view info the project offers for a drive, and its view model
    // (internal; reached through its view id and its properties) over the sample M700, offline.
    public partial class ToolViewTests
    {
        private static async Task<CachedMainViewModel> OpenEncoderView(decimal encoderType, decimal status = 1m, decimal mode = 0m)
        {
            Wpf.RegisterPackScheme();
            var drive = await M700();
            drive.Parameter("P1DeviceType").Value = new PValue(encoderType);
            drive.Parameter("EncSimulationStatus").Value = new PValue(status);
            drive.Parameter("EncSimulationMode").Value = new PValue(mode);
            drive.Parameter("EncSimulationOutputMode").Value = new PValue(1m);
            var view = Open<CachedMainViewModel>(new SimulatedEncoderViewInfo().ViewId, drive, null,
                typeof(SimulatedEncoderViewInfo).Assembly.GetType("FenveZa.Virgo.UI.Views.GT8.SimulatedEncoderOutputSetup.ViewModels.EncoderMainViewModel"));
            drive.RequestValues(view.ViewParameters);
            return view;
        }

        private static object Of(object o, string path)
        {
            foreach (var name in path.Split('.')) o = o.GetType().GetProperty(name).GetValue(o);
            return o;
        }

        private static void CheckOutputOn(CachedMainViewModel view) =>
            Of(view, "BasicSetup").GetType().GetProperty("EncoderSimulationOutputOnCheckedState").SetValue(Of(view, "BasicSetup"), true);

        [Fact]
        public async Task SimulatedEncoderViewInfo_IsOfferedForGT8DrivesOnly_NotLanterixOrFullCobalt()
        {
            Wpf.RegisterPackScheme();
            var info = new CompositionContainer(new TypeCatalog(typeof(SimulatedEncoderViewInfo))).GetExportedValue<IDeviceViewInfo>();
            IDevice Drive(int family, int product, decimal cobalt = 0m)
            {
                var drive = new Mock<IDevice>();
                drive.Setup(d => d.Classifier).Returns(new Classifier(family, product) { DeviceType = DeviceType.Drive });
                drive.Setup(d => d.Property("FullCobaltSupport")).Returns(Mock.Of<IConstantValueProperty>(p => p.Value == new PValue(cobalt)));
                return drive.Object;
            }

            Assert.True(info.IsViewApplicableForDevice(await M700()));
            Assert.False(info.IsViewApplicableForDevice(Drive(0, Products.Lanterix1)));
            Assert.False(info.IsViewApplicableForDevice(Drive(0, Products.UnidriveM700, 1m)));
            var provider = await SampleDevices.Catalogue();
            Assert.False(info.IsViewApplicableForDevice(provider.GetDevice(provider.GetClassifier(5, 2))));
        }

        [Fact]
        public async Task SimulatedEncoder_OutputOnSourcesP1_ChosenModeShowsItsArea_AndReachesDriveOnCommit()
        {
            var view = await OpenEncoderView(encoderType: 0m);
            var basic = Of(view, "BasicSetup");
            Assert.Equal(Visibility.Collapsed, Of(view, "HardwareSimulation.HardwareVisibility"));

            CheckOutputOn(view);
            Assert.Equal((Visibility.Visible, Visibility.Visible), (Of(basic, "OutputAreaVisibility"), Of(view, "HardwareSimulation.HardwareVisibility")));
            ((ICachedToolParameter)Of(basic, "SimulationModeParameter")).Value = new PValue(2m);
            ((ICommand)Of(basic, "SimulationModesSelectionChangedCommand")).Execute(null);
            Assert.Equal((Visibility.Collapsed, Visibility.Visible), (Of(view, "HardwareSimulation.HardwareVisibility"), Of(view, "RatioSimulation.RatioVisibility")));

            view.CommitData();
            Assert.Equal((3.029m, 2m, 0m), (Value(view.ViewDevice, "EncSimulationSource"), Value(view.ViewDevice, "EncSimulationMode"), Value(view.ViewDevice, "EncSimulationOutputMode")));
        }

        // Encoder types with no hardware output (3, 4, 5, 12...) cannot simulate one: the output is switched off again
        // and its settings zeroed.
        [Fact]
        public async Task SimulatedEncoder_EncoderWithoutHardwareOutput_TurnsOutputOffAndZeroesIt()
        {
            var view = await OpenEncoderView(encoderType: 3m, mode: 1m);
            CheckOutputOn(view);

            var basic = Of(view, "BasicSetup");
            Assert.Equal((false, false, Visibility.Collapsed), (Of(basic, "EncoderSimulationOutputOnCheckedState"), Of(basic, "EncoderSimulationOutputOnEnabledState"), Of(basic, "OutputAreaVisibility")));
            Assert.Equal((0m, 0m), (((ICachedToolParameter)Of(basic, "SimulationModeParameter")).Value.AsDecimal, ((ICachedToolParameter)Of(basic, "SimulationOutputModeParameter")).Value.AsDecimal));
        }

        // The drive's simulation status, read each time the view's values come in, gives the reason the output is unavailable.
        [Fact]
        public async Task SimulatedEncoder_StatusFromDrive_GivesAvailabilityText()
        {
            var view = await OpenEncoderView(encoderType: 0m, status: 0m);
            Assert.StartsWith("Encoder Unavailable - No Encoder source", (string)Of(view, "OutputAvailability.AvailabilityMessage"));

            view.ViewDevice.Parameter("EncSimulationStatus").Value = new PValue(2m);
            view.ViewDevice.RequestValues(view.ViewParameters);
            Assert.Equal("Encoder not available; has an ABx source but NO marker", Of(view, "OutputAvailability.AvailabilityMessage"));
        }

        // Encoder types 8, 10, 13, 14, 21 give no hardware simulation (mode 0): a red warning until a calculated mode is chosen.
        [Fact]
        public async Task SimulatedEncoder_HardwareModeWithoutHardwareOutput_WarnsInRedUntilAnotherModeIsChosen()
        {
            var view = await OpenEncoderView(encoderType: 8m);
            CheckOutputOn(view);
            Assert.Equal(("Encoder Unavailable - Calculated speed expected  (as Encoder Source Channels selection is HW ABZ as either an A,B or a Z)", Brushes.Red),
                ((string)Of(view, "OutputAvailability.AvailabilityMessage"), Of(view, "OutputAvailability.AvailabilityTextForeground")));

            var basic = Of(view, "BasicSetup");
            ((ICachedToolParameter)Of(basic, "SimulationModeParameter")).Value = new PValue(2m);
            ((ICommand)Of(basic, "SimulationModesSelectionChangedCommand")).Execute(null);
            Assert.Equal(("", Brushes.Black), ((string)Of(view, "OutputAvailability.AvailabilityMessage"), Of(view, "OutputAvailability.AvailabilityTextForeground")));
        }
    }
}
