using FenveZa.Common.Devices;
using FenveZa.Devices;

namespace FenveZa.Virgo.ProjectActivity.Slots.Visual
{
    /// <summary>
    /// Visual structure for slot hardware, whose visibility follows the online state.
    /// </summary>
    public interface ISlotHardwareVisualStructure
    {
        #region Properties

        /// <summary>
        /// Offline device, need this bit to determine if any editing can be performed. Editing should be limited to the project tree
        /// and not from the drive explorer or dashboard.
        /// </summary>
        IDevice OfflineDevice { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Updates which parts are shown for the given online state.
        /// </summary>
        void UpdateVisibility(OnlineState onlineState);

        #endregion
    }
}
