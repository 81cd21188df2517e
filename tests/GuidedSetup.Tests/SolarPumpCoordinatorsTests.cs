using System.Linq;
using FenveZa.Connect.Extensions;
using FenveZa.Devices;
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
}
