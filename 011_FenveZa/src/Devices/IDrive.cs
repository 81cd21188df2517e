using System;
using FenveZa.Connection;
using FenveZa.PropertyCollection;

namespace FenveZa.Devices
{
    /// <summary>
    /// A top level device (drive or inverter) with option slots.
    /// </summary>
    public interface IDrive : IDevice, IPropertyCollection
    {
        string DisplayNameWithAddress { get; }

        ConnectionSettings ConnectionSettings { get; }

        /// <summary>
        /// The offline copy of an online drive.
        /// </summary>
        IDrive OfflineDrive { get; set; }

        event EventHandler<SlotChangedEventArgs> SlotChanged;

        IOption SetOption(int slotNumber, IClassifier classifier);

        void ResetModifiedByUserAll();

        void DetachValueProviders(bool dispose);
    }
}
