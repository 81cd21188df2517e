/*
 * Drives HVAC's hand-off-auto, PID, BACnet and pumping mode coordinators through a kernel built
 * from HVACModules, and reads back what each choice writes. The kernel sits over a helper drive
 * holding the named parameters. Coordinators from one kernel share their configuration, so a
 * choice on one changes which steps the others report as applicable. Choices are also kept in the
 * settings provider, which lets a fresh coordinator or an import restore them.
 */
using System.Linq;
using FenveZa.Connect.Extensions;
using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.GuidedSetup.HVAC.Configuration;
using FenveZa.GuidedSetup.HVAC.Coordinators;
using FenveZa.GuidedSetup.HVAC.Coordinators.HandOffAuto;
using FenveZa.GuidedSetup.HVAC.Enums;
using FenveZa.GuidedSetup.HVAC.Functions.HandOffAuto;
using FenveZa.GuidedSetup.HVAC.Ninject;
using FenveZa.GuidedSetup.Shared.Configuration;
using Moq;
using Ninject;
using Xunit;

// HVAC's coordinators as its Bootstrapper composes them, over an open-loop drive with the parameters they write.
public class HVACCoordinatorsTests
{
    /// <summary>
    /// Every parameter a test reads back has to be listed here.
    /// </summary>
    private readonly HvacSolarPumpDrive _drive = new HvacSolarPumpDrive("ReferenceSelector", "AnalogueInput1Mode", "Pid1FbkSource", "Pid1Destination", "AccelRate1",
        "DecelRate1", "NetworkProtocol", "Pid1Enable", "Pid1OutputLowerLimit", "Pid1OutputUpperLimit", "Pid1DifferentialGain", "Pid1RefSource", "Pid1DigitalRef",
        "Pid1RefInvert", "Pid1FbkInvert", "UserParameter1");
    private readonly IKernel _kernel;

    public HVACCoordinatorsTests() => _kernel = _drive.Kernel(new HVACModules());

    [Fact]
    public void AutoReferenceChoice_WritesTheDriveParameters_AndOffersThePidOrBacNetStep()
    {
        var handOffAuto = _kernel.Get<IHandOffAutoSetupCoordinator>();
        var pid = _kernel.Get<IPidSetupCoordinator>();
        var bacNet = _kernel.Get<IBacNetSetupCoordinator>();

        // Closed-loop PID writes: reference selector 3, analogue input 1 mode 4, PID feedback
        // source 7001, PID destination 1021, accel and decel rate 1, network protocol 0, PID
        // enable 1 and lower limit 0.
        handOffAuto.SelectedAutoReference = AutoModeReferenceType.ClosedLoopPID;
        Assert.Equal(new[] { 3m, 4m, 7001m, 1021m, 1m, 1m, 0m, 1m, 0m },
            _drive.Values("ReferenceSelector", "AnalogueInput1Mode", "Pid1FbkSource", "Pid1Destination", "AccelRate1", "DecelRate1", "NetworkProtocol", "Pid1Enable", "Pid1OutputLowerLimit"));
        // The PID step becomes applicable and the BACnet step does not.
        Assert.True(pid.PidSetupApplicable);
        Assert.False(bacNet.BacNetSetupApplicable);

        handOffAuto.SelectedAutoReference = AutoModeReferenceType.BACnet;
        // BACnet sets the network protocol to 1, switches PID off and sets accel rate 1 to 20.
        Assert.Equal(new[] { 1m, 0m, 20m }, _drive.Values("NetworkProtocol", "Pid1Enable", "AccelRate1"));
        Assert.True(bacNet.BacNetSetupApplicable);
        Assert.False(pid.PidSetupApplicable);
        // The choice is kept for the device, so the setup reopens on it.
        Assert.Equal(AutoModeReferenceType.BACnet, new HandOffAutoSetupCoordinator(null, _kernel.Get<ISettingsProvider>(), _kernel.Get<IHandOffAutoFunctions>()).SelectedAutoReference);
    }

    [Fact]
    public void PidChoices_WriteReferenceSourceAndInverts_AndSwitchingOffRestoresDefaults()
    {
        var pid = _kernel.Get<IPidSetupCoordinator>();

        pid.PidReferenceSource = PidReferenceType.AnalogReference;
        // An analog reference sets the reference source to 7.002 and clears the digital reference;
        // a fixed reference puts the source back to 0.
        Assert.Equal(new[] { 7.002m, 0m }, _drive.Values("Pid1RefSource", "Pid1DigitalRef"));
        pid.PidReferenceSource = PidReferenceType.FixedReference;
        Assert.Equal(0m, _drive.Value("Pid1RefSource"));

        pid.PidErrorResponseInverted = 1;
        // Inverting the error response sets both the reference invert and the feedback invert.
        Assert.Equal(new[] { 1m, 1m }, _drive.Values("Pid1RefInvert", "Pid1FbkInvert"));

        // Limiting and differential gain switched off: lower limit 0, upper limit and gain back to default.
        pid.PidOutputLimitingRequired = 1;
        pid.IsDifferentialGainRequired = 1;
        pid.PidOutputLimitingRequired = 0;
        pid.IsDifferentialGainRequired = 0;
        // Once both answers go back to no, the lower limit is 0 and the upper limit and the gain
        // hold 9.
        Assert.Equal(new[] { 0m, 9m, 9m }, _drive.Values("Pid1OutputLowerLimit", "Pid1OutputUpperLimit", "Pid1DifferentialGain"));
        Assert.False(pid.PidOutputLimitingSetupApplicable || pid.DiffGainSetupApplicable);
    }

    [Fact]
    public void BacNetUserParametersSwitchedOff_GoBackToDefault()
    {
        var bacNet = _kernel.Get<IBacNetSetupCoordinator>();
        // A yes opens the user parameter step; a later no restores UserParameter1 to 9 and closes
        // the step.
        bacNet.BacNetUserParameterSetupRequired = 1;
        Assert.True(bacNet.BacNetUserParameterSetupApplicable);
        bacNet.BacNetUserParameterSetupRequired = 0;
        Assert.Equal(9m, _drive.Value("UserParameter1"));
        Assert.False(bacNet.BacNetUserParameterSetupApplicable);
    }

    [Fact]
    public void MotorControlType_ChangesTheDriveMode_AlsoWhenImported()
    {
        var pumpingMode = _kernel.Get<IPumpingModeCoordinator>();
        var configuration = _kernel.Get<IPumpConfiguration>();
        // The configuration starts on induction open loop.
        Assert.Equal(MotorControlType.InductionOpenLoop, configuration.CurrentMotorControlType);

        pumpingMode.MotorControlTypeDataModels.Single(m => m.SelectionControlType == MotorControlType.PermanentMagnetSensorless).CommandChecked.Execute(null);
        // Choosing permanent magnet sensorless sets the drive mode once, to the enum value 3 with
        // drive scope.
        _drive.Device.Verify(d => d.SetMode(It.Is<IEnum>(m => m.Value == 3), It.IsAny<IEnum>(), DefaultScope.Drive), Times.Once);

        // Settings imported from a file select the stored type again.
        var exported = ((ISettingsProviderImportExport)configuration).Export();
        pumpingMode.MotorControlTypeDataModels.Single(m => m.SelectionControlType == MotorControlType.InductionOpenLoop).CommandChecked.Execute(null);
        _kernel.Get<ISettingsProviderImportExport>().Import(exported);
        Assert.Equal(MotorControlType.PermanentMagnetSensorless, configuration.CurrentMotorControlType);
        // The checked data model follows the imported type.
        Assert.Equal(MotorControlType.PermanentMagnetSensorless, pumpingMode.MotorControlTypeDataModels.Single(m => m.IsChecked).SelectionControlType);
    }
}
