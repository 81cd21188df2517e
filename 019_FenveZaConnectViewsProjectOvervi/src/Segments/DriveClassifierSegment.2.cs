/*
 * Shows the drive type, taking the offline classifier from the project drive and the connected
 * classifier from a live property. The caption prefers the connected device name while comms are
 * active. A mismatch is reported only when the connected and offline classifiers differ by more
 * than their version.
 */
namespace FenveZa.Connect.Views.ProjectOverview.Segments
{
    using ProjectOverview.ConnectionProperties;
    using ProjectOverview.ConnectionProperties.Base;
    using FenveZa.Devices;
    using FenveZa.Services.Devices;
    using Segments.Base;

    public class DriveClassifierSegment : ClassifierSegment
    {
        internal DriveClassifierSegment()
        {}

        protected override string Title => ProjectOverview.Strings.SR.DriveProperty_DriveType;

        public override void UpdateOfflineValue(IDrive offlineDrive)
        {
            // Only the value is stored here; the caption is not refreshed in this method.
            OfflineValue = offlineDrive.Classifier;
        }

        public override void UpdateConnectedValue(IConnectedProperty connectedProperty)
        {
            // Property types other than a connected drive classifier are ignored, and
            // ConnectedValue keeps its earlier value.
            var connectedClassifier = connectedProperty as ConnectedDriveClassifier;
            if (connectedClassifier != null)
            {
                ConnectedValue = connectedClassifier.Classifier;
            }
        }

        protected override void RefreshCaption()
        {
            // OfflineValue is dereferenced here, so UpdateOfflineValue must run before any caption
            // refresh.
            OfflineCaption = OfflineValue.DeviceName;

            if (HasActiveComms && ConnectedValue != null)
            {
                Caption = ConnectedValue.DeviceName;
            }
            else
            {
                Caption = OfflineCaption;
            }
        }

        /// <inheritdoc />
        protected override bool DetermineMismatchStatus()
        {
            var hasMismatch = false;

            // not connected - no mismatch check
            if (HasActiveComms && ConnectedValue != null)
            {
                // Because the comparison ignores version, a connected drive that differs only in
                // version does not count as a mismatch.
                hasMismatch = !ConnectedValue.EqualsIgnoreVersion(OfflineValue);
            }

            return hasMismatch;
        }
    }
}
