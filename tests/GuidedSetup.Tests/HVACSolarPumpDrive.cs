using System.Collections.Generic;
using System.Linq;
using FenveZa.Connect.Extensions;
using FenveZa.Devices;
using FenveZa.Devices.Implementation;
using FenveZa.GuidedSetup.Shared.GuidedSetup;
using FenveZa.GuidedSetup.Shared.Ninject.Modules;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using Moq;
using Ninject;
using Ninject.Extensions.Factory;
using Ninject.Modules;

// The Connect view the HVAC and solar pump setups are hosted in: a drive (open loop unless set up otherwise) whose
// cached and monitored parameters are one list named as the setups' fields (value 5, default 9), and the view's
// per-device settings. The kernel holds the modules a setup's Bootstrapper loads, without AutoMapperModule (its
// profile maps WPF types).
internal sealed class HvacSolarPumpDrive
{
    internal readonly ParameterList Parameters = new ParameterList();
    internal readonly Dictionary<string, string> Settings = new Dictionary<string, string>();
    internal readonly Mock<IConnectDevice> Device = new Mock<IConnectDevice> { DefaultValue = DefaultValue.Mock };
    internal readonly Mock<IConnectView> View = new Mock<IConnectView> { DefaultValue = DefaultValue.Mock };

    internal HvacSolarPumpDrive(params string[] parameters)
    {
        foreach (var name in parameters)
            Parameters.Add(new Parameter(1, Parameters.Count + 1, new PValue(5m)) { Name = name, Default = new PValue(9m), MnemonicCaptionList = Enumerable.Empty<IEnum>() });
        var settings = new Mock<ISettingsProvider>();
        settings.Setup(s => s.ReadSetting(It.IsAny<string>(), It.IsAny<string>(), SettingContext.Device))
            .Returns((string n, string d, SettingContext c) => Settings.TryGetValue(n, out var v) ? v : d);
        settings.Setup(s => s.WriteSetting(It.IsAny<string>(), It.IsAny<string>(), SettingContext.Device))
            .Callback((string n, string v, SettingContext c) => Settings[n] = v).Returns(true);
        Device.Setup(d => d.Mode).Returns(new Mode("Open loop", 1));
        // Firmware 37.02 (pump and flow binds its unit settings and flow compensation page by it).
        Device.Setup(d => d.Version).Returns(new Version("37.02.00.00", 37020000));
        Device.Setup(d => d.UnderlyingDevice.Modes).Returns(new IMode[] { new Mode("Open loop", 1), new Mode("RFC-A", 2), new Mode("RFC-S", 3) });
        var monitored = new Mock<IDeviceParameterAccessor>();
        monitored.Setup(m => m.Parameter(It.IsAny<string>())).Returns<string>(Parameters.Parameter);
        View.Setup(v => v.Device).Returns(Device.Object);
        View.Setup(v => v.CachedParameters).Returns(Parameters);
        View.Setup(v => v.MonitoredParameters).Returns(monitored.Object);
        View.Setup(v => v.Settings).Returns(settings.Object);
    }

    internal IKernel Kernel(INinjectModule setup) => new StandardKernel(new FuncModule(), new ConnectModules(View.Object), new CommonModules(), setup);

    internal decimal Value(string name) => Parameters.Parameter(name).Value.AsDecimal;

    internal IEnumerable<decimal> Values(params string[] names) => names.Select(Value);
}
