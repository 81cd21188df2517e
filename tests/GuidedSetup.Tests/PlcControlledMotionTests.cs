using System.Linq;
using FenveZa.GuidedSetup.PlcControlledMotion.Configuration;
using FenveZa.GuidedSetup.PlcControlledMotion.Enums;
using FenveZa.GuidedSetup.PlcControlledMotion.Ninject;
using FenveZa.GuidedSetup.PlcControlledMotion.Services.OptionModulesService;
using FenveZa.GuidedSetup.Shared.PageDescriptor;
using FenveZa.GuidedSetup.Shared.Services.OptionModuleService;
using Ninject;
using Xunit;

// The PLC controlled motion setup as its Bootstrapper builds it (the kernel scans the part's assembly for its pages).
public class PlcControlledMotionTests
{
    private readonly Bootstrapper _bootstrapper = new Bootstrapper();
    private readonly IAxisConfiguration _axis;

    public PlcControlledMotionTests()
    {
        _bootstrapper.InitializeAll(new HvacSolarPumpDrive().View.Object);
        _axis = _bootstrapper.Kernel.Get<IAxisConfiguration>();
    }

    private string[] Pages() => _bootstrapper.Kernel.GetAll<IPageDescriptor>().Where(p => p.IsPageApplicable()).OrderBy(p => p.Index).Select(p => p.Identifier).ToArray();

    [Fact]
    public void Pages_FollowThePlcControlTypeAndMachine()
    {
        _axis.CurrentPlcType = PlcType.Rockwell;
        _axis.CurrentControlType = ControlType.PositionShaftControl;
        _axis.CurrentMachineType = MachineType.RackAndPinion;
        Assert.Equal(new[] { "HardwareSelection", "Motor", "OptionModule", "Encoder", "RackAndPinion", "HardLimits", "MechanicalBrake", "CyclicDataInputs",
            "CyclicDataOutputs", "Units", "Rtmoe", "Homing", "Summary" }, Pages());

        // An EtherCAT PLC has no cyclic data or real-time motion pages.
        _axis.CurrentPlcType = PlcType.CodesysEcat;
        _axis.CurrentControlType = ControlType.ElectronicGearBox;
        _axis.CurrentMachineType = MachineType.Conveyor;
        Assert.Equal(new[] { "HardwareSelection", "Motor", "OptionModule", "Encoder", "Conveyor", "HardLimits", "MechanicalBrake", "Units", "Egb", "Homing",
            "Summary" }, Pages());
    }

    [Fact]
    public void ChosenPlc_RebindsItsOptionModuleService()
    {
        Assert.IsType<OptionModuleServiceRockwell>(_bootstrapper.Kernel.Get<IOptionModuleService>());
        _axis.CurrentPlcType = PlcType.Siemens;
        _bootstrapper.LoadConfigurationDependentModules();
        Assert.IsType<OptionModuleServiceSiemens>(_bootstrapper.Kernel.Get<IOptionModuleService>());
    }
}
