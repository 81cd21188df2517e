/*
 * Provides offline test doubles for drives and for a device provider. TestDevice builds its
 * parameters from (menu, parameter, value, default) tuples on top of DeviceXmlSerializer. Its
 * IDevice members return null, empty, false or do nothing, so it has no slots, models or online
 * state. TestDeviceProvider hands out TestDevices, either a fixed drive at known defaults or one
 * holding a file's parameters. Both paths end with SetEmptyLists so devices match the parameter
 * files they are compared with.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FenveZa.Common.Devices;
using FenveZa.Devices;
using FenveZa.Devices.Implementation;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Properties;
using FenveZa.Slots;

namespace Parameters.Tests
{
    // Test double: an offline drive with no option slots, whose parameters live in the
    // DeviceXmlSerializer it derives from.
    internal class TestDevice : DeviceXmlSerializer, IDevice
    {
        /// <summary>
        /// Each tuple becomes a parameter named P{menu}_{param}; for example, (1, 1, 50m, 0m) gives
        /// P1_1 with value 50 and default 0. Every instance gets the classifier (1, 2, -1) as a
        /// drive, plus a fixed mode, region and version.
        /// </summary>
        public TestDevice(params (int menu, int param, decimal value, decimal def)[] parameters) : base(null, DeviceType.Drive)
        {
            Classifier = new Classifier(1, 2, -1) { DeviceType = DeviceType.Drive };
            Mode = new Mode("Open loop", 1);
            Region = new Region("Eur", 0);
            Version = new FenveZa.Devices.Implementation.Version("01.00", 10000);
            foreach (var (menu, param, value, def) in parameters)
            {
                AddParameter(new Parameter(menu, param, new PValue(value)) { Default = new PValue(def), Name = $"P{menu}_{param}" });
            }
            // This runs after all parameters are added so each one gets the empty lists.
            SetEmptyLists();
        }

        // A device's parameters carry empty lists where the copies a file holds have none.
        internal void SetEmptyLists()
        {
            // Cast throws InvalidCastException if any parameter is not a Parameter. The chained
            // assignment gives all three mnemonic lists the same empty sequence.
            foreach (var p in Parameters.Cast<Parameter>())
            {
                p.MnemonicCaptionList = p.MnemonicHelpList = p.MnemonicToolTipList = Enumerable.Empty<IEnum>();
                p.Relationships = Enumerable.Empty<IParameterReference>();
            }
        }

        public string Image => null;
        public string Help => null;
        public string MetaData => null;
        public string ParameterReferenceGuide => null;
        public IEnumerable<IEnum> Languages => Enumerable.Empty<IEnum>();
        public IEnumerable<IModel> Models => Enumerable.Empty<IModel>();
        public IEnumerable<IMode> Modes => Enumerable.Empty<IMode>();
        public IEnumerable<IRegion> Regions => Enumerable.Empty<IRegion>();
        public IEnumerable<IVersion> Versions => Enumerable.Empty<IVersion>();
        public IValueProvider ValueProvider => null;
        public OnlineState OnlineState => default(OnlineState);
        public bool IsOnline => false;
        /// <summary>
        /// With no slots, and Slot returning null for every number, option merges find no slot on
        /// this drive.
        /// </summary>
        public IEnumerable<ISlot> Slots => Enumerable.Empty<ISlot>();
        public IEnumerable<IProperty> Properties => Enumerable.Empty<IProperty>();
        /// <summary>
        /// Subscriptions to these events are discarded, so they never fire.
        /// </summary>
        public event OnlineStateChanged OnlineStateChanged { add { } remove { } }
        public event EventHandler DestinationPropertyChanged { add { } remove { } }
        public void OpenValueProvider(IValueProvider valueProvider) { }
        public void CloseValueProvider() { }
        public void DetachValueProvider() { }
        public bool SaveToValueProvider(bool write = true) => false;
        public bool Default(IEnum region, DefaultScope scope = DefaultScope.Drive) => false;
        public bool Reset() => false;
        public bool ResetOptions() => false;
        public void ClearMonitoring(object user) { }
        public void UpdateCustomMenus(IFileValueProvider valueProvider) { }
        public ISlot Slot(int slotNumber) => null;
        public IProperty Property(string name) => null;
        public void Dispose() { }
        public void GenerateFile(GeneratedFileType fileType, DeviceScope scope, string path) { }
    }

    // Test double: makes devices of the test drive type, at defaults or from a file's values.
    internal class TestDeviceProvider : IDeviceProvider
    {
        /// <summary>
        /// The classifier is ignored. Each call returns a new drive with 1.1 = 0 (default 0) and
        /// 1.2 = 3 (default 3), which the compare-to-defaults test uses as the drive type's
        /// defaults.
        /// </summary>
        public IDevice GetDevice(IClassifier classifier) => new TestDevice((1, 1, 0m, 0m), (1, 2, 3m, 3m));

        /// <summary>
        /// Starts from an empty TestDevice and adds the file's parameters, so names and defaults
        /// come only from the file. SetEmptyLists then runs over those parameters.
        /// </summary>
        public IDevice GetDevice(IParameterFile parameterFile)
        {
            var device = new TestDevice();
            foreach (var parameter in parameterFile.Parameters)
            {
                device.AddParameter(parameter);
            }
            device.SetEmptyLists();
            return device;
        }
    }
}
