using FenveZa.Common.Utils.MVVM.ViewModels;
using FenveZa.Services.Devices.Parameters;
using FenveZa.Slots;

namespace FenveZa.Virgo.UI.Views.ParameterFileEditor.ViewModels
{
    /// <summary>
    /// The editor's page for the option module in one slot of the file.
    /// </summary>
    public class OptionPropertyViewModel : ViewModelBase
    {
        public OptionPropertyViewModel(IExtendedParameterFile parameterFile, int slotNumber)
        {
            SlotData = parameterFile?.Slot(slotNumber);
        }

        /// <summary>
        /// Gets the file's data for the slot; null when the file has no such slot.
        /// </summary>
        public IFileSlotData SlotData { get; }
    }
}
