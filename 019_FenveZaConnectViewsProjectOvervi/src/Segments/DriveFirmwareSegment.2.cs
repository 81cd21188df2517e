/*
 * Shows the firmware version. It takes its connected value as an integer from a live firmware
 * property and ignores every other kind of property.
 */
namespace FenveZa.Connect.Views.ProjectOverview.Segments
{
    using ProjectOverview.ConnectionProperties;
    using ProjectOverview.ConnectionProperties.Base;
    using ProjectOverview.Segments.Base;
    using ProjectOverview.Strings;

    public class DriveFirmwareSegment : FirmwareSegment
    {
        internal DriveFirmwareSegment()
        {}

        protected override string Title => SR.DeviceProperty_FirmwareVersion;

        public override void UpdateConnectedValue(IConnectedProperty connectedProperty)
        {
            var connectedFirmware = connectedProperty as ConnectedDriveFirmware;
            if (connectedFirmware != null)
            {
                // The monitored value is stored as an integer; the base class handles display and
                // comparison.
                ConnectedValue = connectedFirmware.MonitoredValue.AsInt;
            }
        }
    }
}
