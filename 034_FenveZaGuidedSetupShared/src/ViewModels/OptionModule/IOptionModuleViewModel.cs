/*
 * Represents one device slot in an option module picker: the slot, its number, candidate modules,
 * display state and title.
 */
using System.Collections.Generic;
using System.Windows.Media;
using FenveZa.Connect.Extensions;
using FenveZa.Devices;

namespace FenveZa.GuidedSetup.Shared.ViewModels.OptionModule
{
    public interface IOptionModuleViewModel
    {
        IConnectDeviceSlot CurrentSlot { get; }
        int CurrentSlotNumber { get; }

        // All possible option modules to be mounted on this slot
        IList<IClassifier> AvailableOptionModules { get; }

        bool IsEnabled { get; }
        Brush Background { get; }
        ImageSource ImageModule { get; }
        bool IsVisible { get; }

        /// <summary>
        /// This is the only settable member, so it is what a view writes back.
        /// </summary>
        IClassifier SelectedDevice { get; set; }

        string Title { get; }
    }
}
