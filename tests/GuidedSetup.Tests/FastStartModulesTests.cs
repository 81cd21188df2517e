using System.ComponentModel;
using System.Linq;
using FenveZa.Connect.Extensions;
using FenveZa.GuidedSetup.FastStart.Coordinators;
using FenveZa.GuidedSetup.FastStart.Ninject;
using FenveZa.GuidedSetup.Shared.GuidedSetup;
using FenveZa.GuidedSetup.Shared.Ninject.Modules;
using FenveZa.GuidedSetup.Shared.PageDescriptor;
using FenveZa.Parameters;
using Moq;
using Ninject;
using Ninject.Extensions.Factory;
using Xunit;

public class FastStartModulesTests
{
    private readonly Mock<IParameter> _referenceConfiguration = Parameter("ReferenceConfiguration", 4m);
    private readonly Mock<IParameter> _enableRunConfiguration = Parameter("EnableRunConfiguration", 4m);
    private readonly IKernel _kernel;

    public FastStartModulesTests()
    {
        // Test double of the Connect host view with the cached parameters the coordinators read.
        // No device: IConnectDevice carries a WPF ImageSource, which Mono cannot load, so the
        // device-bound part of the graph (page view models, apply coordinator) is not resolved.
        var view = new Mock<IConnectView> { DefaultValue = DefaultValue.Mock };
        view.Setup(v => v.Device).Returns((IConnectDevice)null);
        view.Setup(v => v.CachedParameters).Returns(new ParameterList(new[] { _referenceConfiguration.Object, _enableRunConfiguration.Object }));
        // The modules Bootstrapper.Initialize loads, without AutoMapperModule: its CommonProfile maps
        // WPF view models (ImageSource) at load, which Mono cannot do. Only page view models take IMapper.
        _kernel = new StandardKernel(new FuncModule(), new ConnectModules(view.Object), new CommonModules(), new FastStartModules());
    }

    private static Mock<IParameter> Parameter(string name, decimal value)
    {
        var parameter = new Mock<IParameter> { DefaultValue = DefaultValue.Mock };
        parameter.Setup(p => p.Name).Returns(name);
        parameter.SetupProperty(p => p.Value, value);
        return parameter;
    }

    [Fact]
    public void Kernel_ReturnsPageDescriptorsInIndexOrder()
    {
        // FastStartViewModel itself is not resolved: its error display view model has a WPF Brush.
        Assert.Equal(new[] { "Welcome", "Motor", "Control", "Speed", "Summary" },
            _kernel.GetAll<IPageDescriptor>().OrderBy(d => d.Index).Select(d => d.Identifier));
    }

    [Fact]
    public void Coordinators_FollowReferenceAndEnableRunConfiguration()
    {
        var speed = _kernel.Get<ISpeedSetupCoordinator>();
        var control = _kernel.Get<IControlSetupCoordinator>();

        // Reference configuration 4 hides the speed limits; a new value shows them again.
        Assert.False(speed.SpeedLimitConfigurationApplicable);
        _referenceConfiguration.Object.Value = 1m;
        string raised = null;
        speed.PropertyChanged += (s, e) => raised = e.PropertyName;
        _referenceConfiguration.Raise(p => p.PropertyChanged += null, new PropertyChangedEventArgs(nameof(IParameter.Value)));
        Assert.Equal(nameof(ISpeedSetupCoordinator.SpeedLimitConfigurationApplicable), raised);
        Assert.True(speed.SpeedLimitConfigurationApplicable);

        // Stored enable/run 4 = Run + Reverse with run permit; hardware enable takes precedence (3).
        Assert.Equal(1, control.SelectedMotorSpeedControlConfiguration);
        Assert.Equal(1, control.RunPermitEnabled);
        control.HardwareEnableEnabled = 1;
        Assert.Equal(3, _enableRunConfiguration.Object.Value.AsInt);
        Assert.False(control.RunPermitSetupApplicable);
    }
}
