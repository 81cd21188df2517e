using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using FenveZa.ExtendedMotorDatabase.Enums;
using FenveZa.Mechanical;
using FenveZa.Parameters;

namespace FenveZa.ExtendedMotorDatabase.Models.Database
{
    /// <summary>
    /// A mechanical device of the core SDK's database (a motor or feedback device of the device support provider) seen
    /// as an entry of this database: the selection lists hold the device and show it through this entry. One entry per
    /// device, so two lists wrapping the same device compare equal. Entry items and editing belong to the device itself.
    /// </summary>
    public sealed class MechanicalDeviceEntry : IDatabaseEntry, IAssociatedMechanicalDevices
    {
        private static readonly ConditionalWeakTable<IMechanicalDevice, MechanicalDeviceEntry> Entries =
            new ConditionalWeakTable<IMechanicalDevice, MechanicalDeviceEntry>();

        private MechanicalDeviceEntry(IMechanicalDevice device)
        {
            Device = device;
        }

        /// <summary>The entry of a device: the device itself when it is an entry already, null for no device.</summary>
        public static IDatabaseEntry For(IMechanicalDevice device)
        {
            if (device == null) return null;
            return device as IDatabaseEntry ?? Entries.GetValue(device, d => new MechanicalDeviceEntry(d));
        }

        public IMechanicalDevice Device { get; }

        public event PropertyChangedEventHandler PropertyChanged
        {
            add => Device.PropertyChanged += value;
            remove => Device.PropertyChanged -= value;
        }

        public DatabaseEntryType Type => Enum.TryParse(Device.Type.ToString(), out DatabaseEntryType type) ? type : DatabaseEntryType.None;

        public string Model => Device.Model;

        public string Manufacturer => Device.Manufacturer;

        public string UniqueIdentifier => Device.UniqueIdentifier;

        public IEnumerable<IDatabaseEntryItem> Items => Enumerable.Empty<IDatabaseEntryItem>();

        public IDatabaseEntryModifier Modifier => null;

        public bool IsCustom => Device.IsCustom;

        public bool IsNew => Device.IsNew;

        public IList<string> AssociatedMechanicalDevices => (Device as IAssociatedMechanicalDevices)?.AssociatedMechanicalDevices ?? new List<string>();

        public bool ParametersEqual(object other) => Equals(Device, (other as MechanicalDeviceEntry)?.Device ?? other);

        public TEntryType FindEntryItemByName<TEntryType>(string name) where TEntryType : IDatabaseEntryItem => default(TEntryType);

        public bool TryFindEntryItemByName<TEntryType>(string name, out TEntryType value) where TEntryType : IDatabaseEntryItem
        {
            value = default(TEntryType);
            return false;
        }

        public bool ValidateMandatory() => true;

        public IEnumerable<IParameter> GetEntryParameters(IDeviceParameterAccessor source) => Device.GetEntryParameters(source);

        public bool ApplyToSource(IDeviceParameterAccessor source) => throw new NotSupportedException("The device applies itself to a drive.");

        public bool EntryMatches(IDeviceParameterAccessor source) => throw new NotSupportedException("The device compares itself with a drive.");

        public override string ToString() => Device.ToString();
    }
}
