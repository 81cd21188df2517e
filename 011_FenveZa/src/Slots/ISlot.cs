using System.Collections.Generic;
using System.ComponentModel;
using FenveZa.Devices;
using FenveZa.Properties;

namespace FenveZa.Slots
{
    /// <summary>
    /// Option/expansion module or a device connected to a shared communications link, etc.
    /// </summary>
    public interface ISlot : IPropertyAccessor, INotifyPropertyChanged
    {
        /// <summary>
        /// Slot number, as used to look up a slot through ISlotAccessor.
        /// </summary>
        int Number { get; }

        /// <summary>
        /// Module classifications checked against the inserted device; the outcome shows in Status.
        /// </summary>
        IEnumerable<IClassifier> Required { get; }
        IEnumerable<IClassifier> Prohibited { get; }
        IEnumerable<IClassifier> Available { get; }

        /// <summary>
        /// Settable, so the module in a slot can be swapped; Status reflects the current device.
        /// </summary>
        IDevice Device { get; set; }

        SlotStatus Status { get; }

        string Caption { get; }
        string ToolTip { get; }

        /// <summary>
        /// Disabled marks a slot the device does not physically have.
        /// </summary>
        SlotType SlotType { get; }

        IDevice ParentDevice { get; }
    }
}
