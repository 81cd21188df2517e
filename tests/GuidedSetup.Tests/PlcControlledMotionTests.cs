using System.Linq;
using System.Threading.Tasks;
using FenveZa.GuidedSetup.PlcControlledMotion;
using FenveZa.GuidedSetup.PlcControlledMotion.Configuration;
using FenveZa.GuidedSetup.PlcControlledMotion.Enums;
using FenveZa.GuidedSetup.PlcControlledMotion.Ninject;
using FenveZa.GuidedSetup.PlcControlledMotion.PageViewModels;
using FenveZa.GuidedSetup.PlcControlledMotion.Services.OptionModulesService;
using FenveZa.GuidedSetup.Shared.Helpers;
using FenveZa.GuidedSetup.Shared.PageDescriptor;
using FenveZa.GuidedSetup.Shared.Services.OptionModuleService;
using FenveZa.GuidedSetup.Shared.Services.TabNavigationService;
using FenveZa.Parameters.Values;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Repositories;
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

    // The PLC controlled motion view on the sample drive (open loop): its start page offers the control types of the
    // drive's mode; a PLC chosen there changes the configuration, on which the view (PlcCmView.Reset) clears its
    // parameter list and builds the setup again over it. The motor page then offers the mode's motor type, and the
    // summary steps download a value set after that and open the autotune view.
    [Fact]
    public async Task OnTheSampleDrive_APlcChoiceResetsTheSetup_WhichThenDownloadsAndOpensTheAutotune()
    {
        var view = await SampleDriveView.Open();
        var bootstrapper = new Bootstrapper();
        bootstrapper.InitializeAll(view);
        bootstrapper.Kernel.Get<PlcCmViewModel>().Initialize(view.CommandManager);
        var axis = bootstrapper.Kernel.Get<IAxisConfiguration>();
        Assert.Equal(ControlType.FrequencyShaftControl, axis.CurrentControlType);
        axis.PropertyChanged += (s, e) =>
        {
            view.Parameters.Clear();
            view.Stored.Clear();
            bootstrapper.InitializeExcConfig(view);
            bootstrapper.LoadConfigurationDependentModules();
            bootstrapper.Kernel.Get<PlcCmViewModel>().Initialize(view.CommandManager);
        };
        axis.CurrentPlcType = PlcType.Siemens;

        var tabs = bootstrapper.Kernel.Get<ITabNavigationService>();
        tabs.SetTabVisibility();
        var motor = (MotorPageViewModel)tabs.TabModels.Single(t => t.TabPageOrder.Identifier == "Motor").ContentViewModel;
        Assert.Equal(RENLEZA.Motors.MotorType.Asynchronous, motor.ItemsMotorTypes.Single().Item);
        bootstrapper.Kernel.Get<ICachedParameterRepository>().Parameter("MaxSpeed").Value = new PValue(1200m);
        var summary = bootstrapper.Kernel.Get<IApplySetupCoordinatorHelper>();
        summary.DownloadToDrive();
        Assert.Equal(1200m, view.Drive.Parameter("MaxSpeed").Value.AsDecimal);
        summary.OpenAutotune();
        Assert.Equal(new[] { "Virgo.UI.Views.GT8.Autotune" }, view.Opened);
    }
}
