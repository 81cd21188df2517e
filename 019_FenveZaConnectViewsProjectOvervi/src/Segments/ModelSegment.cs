/*
 * Shows a drive's model name from the project drive and, while connected, from the model read from
 * the device. The displayed caption prefers the connected model's name when comms are active and a
 * value has arrived, and falls back to the project model's name.
 */
using FenveZa.Connect.Views.ProjectOverview.ConnectionProperties;
using FenveZa.Connect.Views.ProjectOverview.ConnectionProperties.Base;
using FenveZa.Connect.Views.ProjectOverview.Segments.Base;
using FenveZa.Connect.Views.ProjectOverview.Strings;
using FenveZa.Devices;

namespace FenveZa.Connect.Views.ProjectOverview.Segments;

public class ModelSegment : DualOverviewSegment<IModel>
{
    #region Properties

    protected override string Title => SR.DriveProperty_Model;

    #endregion

    #region Methods

    public override void UpdateOfflineValue(IDrive offlineDrive)
    {
        OfflineValue = offlineDrive.Model;
    }

    public override void UpdateConnectedValue(IConnectedProperty connectedProperty)
    {
        // Only a ConnectedModel updates the value; other property types leave it as it was.
        if (connectedProperty is ConnectedModel connectedModel)
        {
            ConnectedValue = connectedModel.Model;
        }
    }

    protected override void RefreshCaption()
    {
        // A missing model yields a null offline caption.
        OfflineCaption = OfflineValue?.Name;

        // Both conditions are needed: stale connected values are not shown once comms are no
        // longer active.
        if (HasActiveComms && ConnectedValue != null)
        {
            Caption = ConnectedValue.Name;
        }
        else
        {
            Caption = OfflineCaption;
        }
    }

    #endregion
}
