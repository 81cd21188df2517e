/*
 * Shows a drive's type, taken from the project drive's classifier and, while connected, from the
 * classifier read from the device. The caption prefers the connected device name once comms are
 * active and a value has arrived. A mismatch is flagged only when the two classifiers differ in
 * more than their version.
 */
using FenveZa.Connect.Views.ProjectOverview.ConnectionProperties;
using FenveZa.Connect.Views.ProjectOverview.ConnectionProperties.Base;
using FenveZa.Connect.Views.ProjectOverview.Segments.Base;
using FenveZa.Connect.Views.ProjectOverview.Strings;
using FenveZa.Devices;

namespace FenveZa.Connect.Views.ProjectOverview.Segments;

public class DriveClassifierSegment : ClassifierSegment
{
    #region Properties

    protected override string Title => SR.DriveProperty_DriveType;

    #endregion

    #region Constructor

    internal DriveClassifierSegment() : base()
    {
    }

    #endregion

    #region Methods

    public override void UpdateOfflineValue(IDrive offlineDrive)
    {
        // Only stores the value; this method does not refresh the segment itself.
        OfflineValue = offlineDrive.Classifier;
    }

    public override void UpdateConnectedValue(IConnectedProperty connectedProperty)
    {
        // Other connected property types are ignored, so they leave the last connected classifier
        // in place.
        if (connectedProperty is ConnectedDriveClassifier connectedDriveClassifier)
        {
            ConnectedValue = connectedDriveClassifier.Classifier;
        }
    }

    protected override void RefreshCaption()
    {
        // The offline caption is always rebuilt, so it stays available for comparison even while
        // the connected name is shown.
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

    protected override bool DetermineMismatchStatus()
    {
        // EqualsIgnoreVersion means two classifiers that differ only in version do not count as a
        // mismatch; without active comms or a connected value there is never a mismatch.
        return HasActiveComms && ConnectedValue != null && !ConnectedValue.EqualsIgnoreVersion(OfflineValue);
    }

    #endregion
}
