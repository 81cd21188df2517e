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

namespace DriveViews.Tests
{
    // Test double: an offline drive holding only the named parameters given.
    internal class ScopeTestDevice : DeviceXmlSerializer, IDevice
    {
        public ScopeTestDevice(params (int menu, int param, string name, decimal value)[] parameters) : base(null, DeviceType.Drive)
        {
            Classifier = new Classifier(1, 2, -1) { DeviceType = DeviceType.Drive };
            foreach (var (menu, param, name, value) in parameters)
            {
                AddParameter(new Parameter(menu, param, new PValue(value)) { Name = name });
            }
        }

        // Views find their drive parameters by name.
        public new IParameter Parameter(string parameterName) => Parameters.FirstOrDefault(p => p.Name == parameterName);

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
        public IEnumerable<ISlot> Slots => Enumerable.Empty<ISlot>();
        public IEnumerable<IProperty> Properties => Enumerable.Empty<IProperty>();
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
    }
}
