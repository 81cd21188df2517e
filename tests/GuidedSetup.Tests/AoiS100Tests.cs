using System.Linq;
using System.Threading.Tasks;
using FenveZa.Connect.Extensions;
using FenveZa.Devices.Implementation;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using Moq;
using Ninject;
using RENLEZA.Aoi.Coordinators.ApplySetup;
using RENLEZA.Aoi.Coordinators.S100;
using RENLEZA.Aoi.Configuration.S100;
using RENLEZA.Aoi.Models;
using RENLEZA.Aoi.Repositories;
using RENLEZA.Aoi.Enums;
using RENLEZA.Aoi.GuidedSetup;
using RENLEZA.Aoi.GuidedSetup.S100;
using RENLEZA.Aoi.Ninject.Bootstrapper.S100;
using RENLEZA.Aoi.PageViewModels.Control.S100;
using RENLEZA.Aoi.PageViewModels.Speed.S100;
using RENLEZA.Aoi.PageViewModels.Welcome.S100;
using RENLEZA.Aoi.Services.TabNavigationService;
using Xunit;

// The S100 AOI setup as its Bootstrapper composes it, over a drive's cached parameters by name.
public class AoiS100Tests
{
    private readonly ParameterList _drive = new ParameterList();
    private readonly IKernel _kernel;

    public AoiS100Tests() => _kernel = Kernel();

    private IKernel Kernel()
    {
        var view = new Mock<IConnectView> { DefaultValue = DefaultValue.Mock };
        view.Setup(v => v.Parameters).Returns(_drive);
        if (_drive.Count == 0)
            foreach (var name in new[] { "EnableRunConfiguration", "ReferenceConfiguration" })
                _drive.Add(new Parameter(1, _drive.Count + 1, new PValue(0m)) { Name = name, Default = new PValue(0m), MnemonicCaptionList = Enumerable.Empty<IEnum>() });
        var bootstrapper = new Bootstrapper();
        bootstrapper.Initialize(view.Object);
        return bootstrapper.Kernel;
    }

    [Fact]
    public void Wizard_StartsOnWelcome_ThenShowsEveryPageInTheS100TabOrder()
    {
        var wizard = _kernel.Get<S100ViewModel>();
        wizard.Initialize(null);
        Assert.Equal(new[] { PageOrder.Welcome }, wizard.TabModels.Select(t => t.TabPageOrder).ToArray());

        // As the view does on opening a device whose wizard has run before (Next does it on leaving the welcome page).
        _kernel.Get<ITabNavigationService>().SetTabVisibility();
        Assert.Equal(new[] { PageOrder.Welcome, PageOrder.Motor, PageOrder.Control, PageOrder.Speed, PageOrder.Summary },
            wizard.TabModels.Select(t => t.TabPageOrder).ToArray());
        // Each page gets its S100 page (the motor page hosts the motor setup, the summary page loads images: not on Mono).
        Assert.Equal(new[] { typeof(WelcomePageViewModel), typeof(ControlPageViewModel), typeof(SpeedPageViewModel) },
            new[] { 0, 2, 3 }.Select(i => wizard.TabModels[i].ContentViewModel.GetType()).ToArray());
    }

    [Fact]
    public void StartStopChoice_AndEnableOptions_SetTheEnableRunConfiguration_WhichTheNextWizardReadsBack()
    {
        var control = _kernel.Get<IControlSetupCoordinator>();
        decimal Configuration() => _drive.Parameter("EnableRunConfiguration").GetValue().AsDecimal;

        control.SelectedMotorSpeedControlConfiguration = 1; // run + reverse inputs
        Assert.Equal(7m, Configuration());
        control.RunPermitEnabled = 1;
        Assert.Equal(4m, Configuration());
        control.SelectedMotorSpeedControlConfiguration = 3; // keypad: no run permit, hardware enable only
        Assert.True(control.HardwareEnableSetupApplicable && !control.RunPermitSetupApplicable && !control.JogSetupApplicable);
        Assert.Equal(8m, Configuration());
        control.HardwareEnableEnabled = 1;
        Assert.Equal(9m, Configuration());

        var restored = Kernel().Get<IControlSetupCoordinator>();
        Assert.Equal(new[] { 3L, 1L }, new[] { restored.SelectedMotorSpeedControlConfiguration, restored.HardwareEnableEnabled });
        Assert.Equal(9m, Configuration());
    }

    [Fact]
    public void SpeedLimits_AreAskedUnlessEveryPresetGivesTheReference()
    {
        var speed = _kernel.Get<ISpeedSetupCoordinator>();
        Assert.True(speed.SpeedLimitConfigurationApplicable);
        _drive.Parameter("ReferenceConfiguration").Value = 4;
        Assert.False(speed.SpeedLimitConfigurationApplicable);
    }

    // The S100 view on the sample drive: the welcome page's reset defaults the drive and changes the configuration, on
    // which the view (S100View.Reset) clears its parameter list and builds the wizard again over it; a value set after
    // that is saved to the project by the summary page.
    [Fact]
    public async Task WelcomeReset_ThenTheWizardWorksOnTheDrivesParametersAgain_AndTheSummarySavesThem()
    {
        var view = await SampleDriveView.Open();
        var bootstrapper = new Bootstrapper();
        void Open()
        {
            bootstrapper.Initialize(view);
            bootstrapper.Kernel.Get<S100ViewModel>().Initialize(view.CommandManager);
        }
        Open();
        bootstrapper.Kernel.Get<IHeliumConfiguration>().PropertyChanged += (s, e) =>
        {
            view.Parameters.Clear();
            view.Stored.Clear();
            Open();
        };
        bootstrapper.Kernel.Get<IWelcomePageSetupCoordinator>().ResetCommand.Execute(null);

        bootstrapper.Kernel.Get<ICachedParameterRepository>().Parameter("MaxSpeed").Value = new PValue(1200m);
        var saveToProject = ((CommandFlowItem)bootstrapper.Kernel.Get<IApplySetupCoordinator>().FlowItems[1]).Command;
        Assert.True(saveToProject.CanExecute(null));
        saveToProject.Execute(null);
        Assert.Equal(1200m, view.Drive.Parameter("MaxSpeed").Value.AsDecimal);
    }
}
