/*
 * A monitored property that also exposes an integer firmware version.
 */
namespace FenveZa.Connect.Views.ProjectOverview.ConnectionProperties.Base
{
    public interface IMonitoredSlotFirmware : IMonitoredProperty
    {
        int FirmwareVersion { get; }
    }
}
