using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using FenveZa.DeviceSupport;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using Xunit;

namespace DeviceSupportPlugins.Tests
{
    public class OlympianPluginTests
    {
        // Values of menu 1 as a drive would give them; plain (not comms, not file) provider.
        private sealed class Values : Dictionary<int, decimal>, IValueProvider
        {
            public bool State => true;
            public PValue GetValue(int menuNumber, int parameterNumber) => new PValue(TryGetValue(menuNumber * 1000 + parameterNumber, out var v) ? v : 0m);
            public ValueList GetValues(IEnumerable<ParameterNumber> parameters) => throw new NotSupportedException();
            public bool RequestValue(int menuNumber, int parameterNumber) => true;
            public bool RequestValues(IEnumerable<ParameterNumber> parameters) => true;
            public ValueStatus SetValue(int menuNumber, int parameterNumber, PValue value) { this[menuNumber * 1000 + parameterNumber] = value.AsDecimal; return ValueStatus.Ok; }
            public ValueStatusList SetValues(IDictionary<ParameterNumber, PValue> parametersAndValues) => throw new NotSupportedException();
            public IValueProvider GetSlotValueProvider(int slotNumber) => null;
            public event ParameterValueRequest ParameterValueReturn { add { } remove { } }
            public event ParameterValuesRequest ParameterValuesReturn { add { } remove { } }
        }

        // Every plug-in assembly of the newer generation (all unsigned here); TestData/olympian.xdb is an Olympian (family 1) drive.
        private static BuildOptions Options(bool allowUnsigned)
        {
            var options = new BuildOptions { AllowScanningForXdbs = true, AllowUnsignedAssemblies = allowUnsigned };
            options.ScanPaths.Add(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TestData"));
            options.Assemblies.Add(FenveZa.DeviceSupport.Olympian.AssemblyLookup.Assembly);
            options.Assemblies.Add(FenveZa.DeviceSupport.Helium.AssemblyLookup.Assembly);
            options.Assemblies.Add(FenveZa.DeviceSupport.Options.AssemblyLookup.Assembly);
            options.Assemblies.Add(FenveZa.DeviceSupport.GT8.AssemblyLookup.Assembly);
            options.Assemblies.Add(FenveZa.DeviceSupport.OlympianRefresh.AssemblyLookup.Assembly);
            return options;
        }

        [Fact]
        public async Task SpeedReferenceRange_IsSetByTheReferenceClampsThroughThePlugIn()
        {
            Assert.True(await DeviceSupportProvider.BuildAsync(Options(allowUnsigned: true)));
            var device = DeviceSupportProvider.DeviceProvider.GetDevice(DeviceSupportProvider.DeviceProvider.GetClassifier(1, 3));
            var values = new Values { [1006] = 300, [1007] = -400, [1008] = 1 };
            device.OpenValueProvider(values);
            IParameter preset = device.Parameter("Preset1");

            // Negative clamp enabled: the larger clamp magnitude bounds both ends.
            Assert.Equal(400m, preset.Maximum.AsDecimal);
            Assert.Equal(-400m, preset.Minimum.AsDecimal);

            // Disabled: the maximum clamp alone, held within the drive's 550.
            values[1008] = 0;
            values[1006] = 1200;
            Assert.Equal(550m, preset.Maximum.AsDecimal);
        }

        // With unsigned assemblies disallowed, the unsigned plug-ins are not composed: the clamps leave the range at the drive's 550.
        [Fact]
        public async Task SpeedReferenceRange_IgnoresTheUnsignedPlugIn_WhenUnsignedAssembliesAreDisallowed()
        {
            Assert.True(await DeviceSupportProvider.BuildAsync(Options(allowUnsigned: false)));
            var device = DeviceSupportProvider.DeviceProvider.GetDevice(DeviceSupportProvider.DeviceProvider.GetClassifier(1, 3));
            device.OpenValueProvider(new Values { [1006] = 300, [1007] = -400, [1008] = 1 });

            Assert.Equal(550m, device.Parameter("Preset1").Maximum.AsDecimal);
        }

        // TestData/gt8.xdb is a GT8 (family 0) drive in open loop: with negative clamp off, the maximum clamp is the range.
        [Fact]
        public async Task GT8SpeedReferenceRange_IsTheMaximumClampInOpenLoop()
        {
            Assert.True(await DeviceSupportProvider.BuildAsync(Options(allowUnsigned: true)));
            var device = DeviceSupportProvider.DeviceProvider.GetDevice(DeviceSupportProvider.DeviceProvider.GetClassifier(0, 1));
            device.OpenValueProvider(new Values { [1006] = 50, [1007] = 0, [1008] = 0, [1009] = 0 });
            IParameter preset = device.Parameter("Preset1");

            Assert.Equal(50m, preset.Maximum.AsDecimal);
            Assert.Equal(-50m, preset.Minimum.AsDecimal);
        }

        // TestData/ethercat.xdb is an EtherCAT option (65971) at 03.00.00.00: below V2 (20.00.00.00) for help as for diagnostics.
        [Fact]
        public async Task EtherCatHelpIdentifier_IsNotV2BelowVersion20()
        {
            Assert.True(await DeviceSupportProvider.BuildAsync(Options(allowUnsigned: true)));
            var device = DeviceSupportProvider.DeviceProvider.GetDevice(DeviceSupportProvider.DeviceProvider.GetClassifier(400, 435));

            Assert.Equal("EtherCat", device.GetDiagnosticsIdentifier());
            Assert.Equal("EtherCAT", new FenveZa.DeviceSupport.Options.Plugins.EtherCAT.Method.GetHelpIdentifier().Method(device, null, null));
        }
    }
}
