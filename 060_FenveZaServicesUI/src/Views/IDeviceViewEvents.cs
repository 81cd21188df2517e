/*
 * Callbacks a device view receives when the device's mode, region, slot module or online state
 * changes.
 */
#region Using Directives

using FenveZa.Parameters;

#endregion

namespace FenveZa.Services.UI.Views
{
    public interface IDeviceViewEvents
    {
        void OnModeChange(IEnum newMode);
        void OnRegionChange(IEnum newRegion);
        void OnSlotModuleChange(int slotNumber);
        void OnOnlineStateChanged(bool isOnline);
    }
}
