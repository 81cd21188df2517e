/*
 * Shows a drive's operating mode from the project drive and, while connected, from the mode read
 * from the device. The caption uses the connected mode's caption when comms are active and a
 * connected value exists, and the project mode's caption otherwise.
 */
using FenveZa.Connect.Views.ProjectOverview.ConnectionProperties;
using FenveZa.Connect.Views.ProjectOverview.ConnectionProperties.Base;
using FenveZa.Connect.Views.ProjectOverview.Segments.Base;
using FenveZa.Connect.Views.ProjectOverview.Strings;
using FenveZa.Devices;

namespace FenveZa.Connect.Views.ProjectOverview.Segments;

public class ModeSegment : DualOverviewSegment<IMode>
{
    #region Properties

    protected override string Title => SR.DriveProperty_Mode;

    #endregion

    #region Methods

    public override void UpdateOfflineValue(IDrive offlineDrive)
    {
        OfflineValue = offlineDrive.Mode;
    }

    public override void UpdateConnectedValue(IConnectedProperty connectedProperty)
    {
        // Other connected property types are ignored and keep the last connected mode.
        if (connectedProperty is ConnectedDriveMode connectedDriveMode)
        {
            ConnectedValue = connectedDriveMode.DriveMode;
        }
    }

    protected override void RefreshCaption()
    {
        // A drive with no mode gives a null offline caption rather than an error.
        OfflineCaption = OfflineValue?.Caption;

        // Falls back to the offline caption whenever comms drop or no connected mode has arrived
        // yet.
        if (HasActiveComms && ConnectedValue != null)
        {
            Caption = ConnectedValue.Caption;
        }
        else
        {
            Caption = OfflineCaption;
        }
    }

    #endregion
}
