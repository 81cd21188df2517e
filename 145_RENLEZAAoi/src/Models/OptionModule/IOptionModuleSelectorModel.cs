/*
 * Models an option module slot selector: the slot and its number, the modules available to choose,
 * the selected classifier, and enabled and empty flags, all with property change notifications.
 */
using System.Collections.Generic;
using System.ComponentModel;
using FenveZa.Connect.Extensions;
using FenveZa.Devices;

namespace RENLEZA.Aoi.Models.OptionModule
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
