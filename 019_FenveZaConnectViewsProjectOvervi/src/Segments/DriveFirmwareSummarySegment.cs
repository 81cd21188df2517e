/*
 * Feeds the drive firmware summary from two kinds of connected property. A classifier property
 * passes its classifier, and a firmware property passes its monitored value as an int. Each is
 * forwarded to the matching UpdateConnectedValue overload of the base summary segment; any other
 * property type is ignored.
 */
using FenveZa.Connect.Views.ProjectOverview.ConnectionProperties;
using FenveZa.Connect.Views.ProjectOverview.ConnectionProperties.Base;
using FenveZa.Connect.Views.ProjectOverview.Segments.Base;
using FenveZa.Connect.Views.ProjectOverview.Strings;

namespace FenveZa.Connect.Views.ProjectOverview.Segments;

public class DriveFirmwareSummarySegment : FirmwareSummarySegment
{
    #region Properties

    protected override string Title => SR.FirmwareSummary_Title;

    #endregion

    #region Constructor

    internal DriveFirmwareSummarySegment() : base()
    {
    }

    #endregion

    #region Methods

    public override void UpdateConnectedValue(IConnectedProperty connectedProperty)
    {
        // The switch picks the overload by property type, so the classifier and the firmware
        // number can arrive separately and in either order.
        switch (connectedProperty)
        {
            case ConnectedDriveClassifier connectedDriveClassifier:
                UpdateConnectedValue(connectedDriveClassifier.Classifier);
                break;
            case ConnectedDriveFirmware connectedDriveFirmware: UpdateConnectedValue(connectedDriveFirmware.MonitoredValue.AsInt);
                break;
        }
    }

    #endregion
}
