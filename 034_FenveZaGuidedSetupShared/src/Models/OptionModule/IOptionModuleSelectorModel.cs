/*
 * Option-module selector for one connected device slot. It lists the available module classifiers,
 * holds the selected one, and exposes enabled and empty flags, with change notification.
 */
using System.Collections.Generic;
using System.ComponentModel;

using FenveZa.Connect.Extensions;
using FenveZa.Devices;

namespace FenveZa.GuidedSetup.Shared.Models.OptionModule
{
    public interface IOptionModuleSelectorModel : INotifyPropertyChanged
    {
        IConnectDeviceSlot Slot { get; }

        int SlotNumber { get; }

        IList<IClassifier> AvailableOptionModules { get; }

        bool IsEnabled { get; }

        IClassifier SelectedDevice { get; set; }

        bool IsEmpty { get; }
    }
}
