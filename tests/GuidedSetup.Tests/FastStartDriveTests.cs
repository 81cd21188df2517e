/*
 * Resolves FastStart's welcome page coordinator and its drive reset service from a Ninject kernel
 * over a mocked device. It checks what the reset command and the save-and-reset service do to that
 * device. The constructor builds the kernel, and each test sets up the device members it needs
 * before resolving anything.
 */
using System.ComponentModel;
using FenveZa.Connect.Extensions;
using FenveZa.Devices;
using FenveZa.Devices.Implementation;
using FenveZa.GuidedSetup.FastStart.Configuration;
using FenveZa.GuidedSetup.FastStart.Coordinators;
using FenveZa.GuidedSetup.FastStart.Ninject;
using FenveZa.GuidedSetup.Shared.GuidedSetup;
using FenveZa.GuidedSetup.Shared.Ninject.Modules;
using FenveZa.GuidedSetup.Shared.Services.DriveResetService;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using Moq;
using Ninject;
using Ninject.Extensions.Factory;
using Xunit;

// FastStart's drive-bound jobs (welcome page reset, save and reset) as its kernel joins them for a device.
public class FastStartDriveTests
{
    /// <summary>
    /// DefaultValue.Mock makes unset members such as UnderlyingDevice return mocks, which Mock.Get
    /// later retrieves for verification.
    /// </summary>
    private readonly Mock<IConnectDevice> _device = new Mock<IConnectDevice> { DefaultValue = DefaultValue.Mock };
    private readonly IKernel _kernel;

    public FastStartDriveTests()
    {
        var view = new Mock<IConnectView> { DefaultValue = DefaultValue.Mock };
        view.Setup(v => v.Device).Returns(_device.Object);
        // The view exposes the mocked device and an empty cached parameter list.
        view.Setup(v => v.CachedParameters).Returns(new ParameterList());
        // Without AutoMapperModule: its profile maps WPF types, and no page view model is resolved here.
        _kernel = new StandardKernel(new FuncModule(), new ConnectModules(view.Object), new CommonModules(), new FastStartModules());
    }

    [Fact]
    public void WelcomeReset_IsOfferedOnlyWhenAVisibleParameterIsOffDefault_AndDefaultsTheDriveForItsRegion()
    {
        // One visible parameter whose value equals its default of 0 leaves nothing to reset.
        var parameter = new Mock<IParameter>();
        parameter.Setup(p => p.Visible).Returns(true);
        parameter.Setup(p => p.Default).Returns(new PValue(0));
        parameter.Setup(p => p.Value).Returns(new PValue(0));
        _device.Setup(d => d.Parameters).Returns(new[] { parameter.Object });
        var region = new Mock<IRegion>().Object;
        _device.Setup(d => d.UnderlyingDevice.Region).Returns(region);
        var reset = _kernel.Get<IWelcomePageSetupCoordinator>().ResetCommand;

        Assert.False(reset.CanExecute(null));
        // CanExecute reads the parameter again, so a value of 7 against a default of 0 now allows
        // the reset.
        parameter.Setup(p => p.Value).Returns(new PValue(7));
        Assert.True(reset.CanExecute(null));

        string changed = null;
        // The handler records the name from the last property change the configuration raises.
        _kernel.Get<IHeliumConfiguration>().PropertyChanged += (s, e) => changed = e.PropertyName;
        reset.Execute(null);
        // The drive is defaulted for the region its underlying device reports, with drive scope.
        Mock.Get(_device.Object.UnderlyingDevice).Verify(d => d.Default(region, DefaultScope.Drive));
        // By the INotifyPropertyChanged convention, an empty property name marks every property as
        // changed.
        Assert.Equal(string.Empty, changed);
    }

    [Fact]
    public void SaveAndReset_SavesTheParametersThenResetsTheDriveThenGoesOffline()
    {
        // A real parameter at menu 4 holding 0, so its value can be read back at the moment of the
        // reset.
        var save = new Parameter(4, 1, new PValue(0)) { Name = "SaveParameters" };
        var order = new MockSequence();
        _device.Setup(d => d.IsOnline).Returns(true);
        _device.Setup(d => d.Menu(4).Parameter("SaveParameters")).Returns(save);
        // The callback checks that SaveParameters already holds 1 when Reset is called, which pins
        // saving before resetting.
        _device.InSequence(order).Setup(d => d.Reset()).Callback(() => Assert.Equal(1m, save.GetValue().AsDecimal)).Returns(true);
        // The sequence requires going offline, with the file cleared, only after the reset.
        _device.InSequence(order).Setup(d => d.GoOffline(OfflineAction.ClearFile)).Returns(true);

        _kernel.Get<IDriveResetService>().SaveAndResetDriveAndOptionModules();

        _device.Verify(d => d.Reset(), Times.Once);
        _device.Verify(d => d.GoOffline(OfflineAction.ClearFile), Times.Once);
    }
}
