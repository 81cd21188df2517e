using System.Collections.Generic;
using FenveZa.Devices;
using FenveZa.Slots;

namespace FenveZa.Connect.Extensions
{
    /// <summary>
    /// A slot of a drive and the option module in it.
    /// </summary>
    public interface IConnectDeviceSlot
    {
        int SlotNumber { get; }

        string Caption { get; }

        IEnumerable<IClassifier> AvailableOptions { get; }

        /// <summary>
        /// The module in the slot; null when the slot is empty.
        /// </summary>
        IConnectDevice Device { get; }

        SlotType SlotType { get; }

        IConnectDevice ParentDevice { get; }

        IConnectDevice SetModule(int optionId);

        IConnectDevice SetModule(IClassifier optionClassifier);
    }
}
