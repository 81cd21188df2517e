using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using FenveZa.Connect.Extensions;
using FenveZa.Devices;
using FenveZa.GuidedSetup.Shared.Helpers;
using FenveZa.GuidedSetup.Shared.Services.DocumenationService;
using FenveZa.GuidedSetup.SolarPump;
using FenveZa.GuidedSetup.SolarPump.Configuration;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Repositories;
using FenveZa.Parameters;
using FenveZa.GuidedSetup.SolarPump.Coordinators;
using FenveZa.GuidedSetup.SolarPump.Enums;
using FenveZa.GuidedSetup.SolarPump.Ninject;
using Moq;
using Ninject;
using Xunit;

// The solar pump's coordinators as its Bootstrapper composes them, over an open-loop drive with the parameters they write.
public class SolarPumpCoordinatorsTests
{
    private readonly HvacSolarPumpDrive _drive = new HvacSolarPumpDrive("PumpLeaderAssistMode", "SolarPumpingEnable", "RfcFbckMode", "DryWellMode",
        "DryWellThresholdNoFlow", "DryWellThresholdMaxFlow");
    private readonly IKernel _kernel;

    public SolarPumpCoordinatorsTests() => _kernel = _drive.Kernel(new SolarPumpModules());

    [Fact]
    public void PumpMotorAndSupplyChoices_AreWrittenToTheDrive()
    {
        var mode = _kernel.Get<ISolarPumpModeCoordinator>();

        // Nothing stored yet: a single pump, the drive's own open-loop motor control and a hybrid AC/DC supply.
        Assert.Equal(new[] { 0m, 2m, 0m }, _drive.Values("PumpLeaderAssistMode", "SolarPumpingEnable", "RfcFbckMode"));
        _drive.Device.Verify(d => d.GoOffline(OfflineAction.DisableBroadcasting));

        mode.SolarPumpControlTypeDataModels.Single(m => m.SelectionControlType == SolarPumpControlType.CascadeLeader).CommandChecked.Execute(null);
        mode.PowerSupplyTypeDataModels.Single(m => m.SelectionControlType == PowerSupplyType.DC).CommandChecked.Execute(null);
        mode.MotorControlTypeDataModels.Single(m => m.SelectionControlType == MotorControlType.PermanentMagnetSensorless).CommandChecked.Execute(null);
        Assert.Equal(new[] { 1m, 1m, 1m }, _drive.Values("PumpLeaderAssistMode", "SolarPumpingEnable", "RfcFbckMode"));
        _drive.Device.Verify(d => d.SetMode(It.Is<IEnum>(m => m.Value == 3), It.IsAny<IEnum>(), DefaultScope.Drive), Times.Once);
    }

    [Fact]
    public void DryWellDetection_SetsItsThresholds_AndADisabledDryWellSwitchesItOff()
    {
        var dryWell = _kernel.Get<IDryWellCoordinator>();

        dryWell.IsDryWellLoadDetectionRequired = 1;
        Assert.Equal(new[] { 9m, 90m }, _drive.Values("DryWellThresholdNoFlow", "DryWellThresholdMaxFlow"));
        dryWell.IsDryWellSwitchDetectionRequired = 1;
        Assert.True(dryWell.DryWellFeatureApplicable && dryWell.DryWellDelayFeatureApplicable);

        _drive.Parameters.Parameter("DryWellMode").Value = 0;
        Assert.False(dryWell.DryWellFeatureApplicable || dryWell.DryWellDelayFeatureApplicable);
        Assert.Equal(new[] { 100m, 100m }, _drive.Values("DryWellThresholdNoFlow", "DryWellThresholdMaxFlow"));
        // Both detection choices are stored as off for the device.
        Assert.Equal(new[] { "0", "0" }, _drive.Settings.Values);
    }

    // The solar pump view on the sample drive: opening it applies the solution's custom menu (the drive has no
    // ControlInputMode); a pump choice changes the configuration, on which the view (SolarPump.Reset) clears its
    // parameter list and builds the setup again over it. The summary's steps then open the autotune view and the solar
    // pump's documents folder.
    [Fact]
    public async Task OnTheSampleDrive_APumpChoiceResetsTheSetup_WhoseSummaryOpensTheAutotuneAndTheDocuments()
    {
        var view = await SampleDriveView.Open();
        var bootstrapper = new Bootstrapper();
        bootstrapper.Initialize(view);
        typeof(SolarPump).GetMethod("ApplyCustomMenu", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, new object[] { view.Device });
        bootstrapper.Kernel.Get<SolarPumpViewModel>().Initialize(view.CommandManager);
        bootstrapper.Kernel.Get<ISolarPumpConfiguration>().PropertyChanged += (s, e) =>
        {
            view.Parameters.Clear();
            view.Stored.Clear();
            bootstrapper.Initialize(view);
            bootstrapper.Kernel.Get<SolarPumpViewModel>().Initialize(view.CommandManager);
        };
        bootstrapper.Kernel.Get<ISolarPumpConfiguration>().CurrentSolarPumpControlType = SolarPumpControlType.CascadeLeader;
        Assert.NotNull(bootstrapper.Kernel.Get<ICachedParameterRepository>().Parameter("MaxSpeed"));

        bootstrapper.Kernel.Get<IApplySetupCoordinatorHelper>().OpenAutotune();
        Assert.Equal(new[] { "Virgo.UI.Views.GT8.Autotune" }, view.Opened);
        Assert.False(bootstrapper.Kernel.Get<IDocumentationService>().TryLoadPath(out var missing));
        Assert.EndsWith(System.IO.Path.Combine("FenveZa", "Solar Pump Solution"), missing);
    }
}
