/*
 * Lists sync states; Dirty and Clean share the OutOfSync and Synced values.
 */
namespace FenveZa.DeviceSupport.Devices.Monitors.SyncStatus
{
    public enum SyncStatus
    {
        NeverSynced,
        OutOfSync,
        Synced,
        // The names SyncStatusMonitor sets.
        Dirty = OutOfSync,
        Clean = Synced
    }
}
