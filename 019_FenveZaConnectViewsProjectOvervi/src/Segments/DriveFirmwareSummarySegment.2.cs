/*
 * Shows a firmware summary that depends on two live inputs: the drive classifier and the firmware
 * version. Each matching property is passed to the matching UpdateConnectedValue overload in the
 * base class.
 */
namespace FenveZa.Connect.Views.ProjectOverview.Segments
{
    using ProjectOverview.ConnectionProperties;
    using ProjectOverview.ConnectionProperties.Base;
    using ProjectOverview.Strings;
    using FenveZa.Devices;
    using Segments.Base;

    public class DriveFirmwareSummarySegment : FirmwareSummarySegment
    {
        internal DriveFirmwareSummarySegment()
        {
        }

        protected override string Title => SR.FirmwareSummary_Title;

        public override void UpdateConnectedValue(IConnectedProperty connectedProperty)
        {
            var connectedClassifier = connectedProperty as ConnectedDriveClassifier;
            if (connectedClassifier != null)
            {
                UpdateConnectedValue(connectedClassifier.Classifier);
                // Once a classifier has been handled, the firmware check is skipped, because one
                // property can only be one of the two types.
                return;
            }

            var connectedFirmware = connectedProperty as ConnectedDriveFirmware;
            if (connectedFirmware != null)
            {
                // Any property that is neither of the two types is ignored.
                UpdateConnectedValue(connectedFirmware.MonitoredValue.AsInt);
            }
        }
    }
}
