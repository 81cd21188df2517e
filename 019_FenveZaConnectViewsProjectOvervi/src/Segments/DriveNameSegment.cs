/*
 * Shows a drive's name, comparing the name stored in the project with the name read from the
 * connected drive. Every name is passed through an imported name adjuster before display, and the
 * result decides whether the drive counts as unnamed. The segment also exposes an identity caption
 * and a network node name. The node name is looked up from the drive's value provider or, failing
 * that, from the drive connection, whenever the name is refreshed or a new connected name arrives.
 * While IsRenaming is set, the base refresh is skipped.
 */
using System.ComponentModel.Composition;
using FenveZa.Connect.Views.ProjectOverview.ConnectionProperties;
using FenveZa.Connect.Views.ProjectOverview.ConnectionProperties.Base;
using FenveZa.Connect.Views.ProjectOverview.ConnectionProperties.DriveName;
using FenveZa.Connect.Views.ProjectOverview.Connections;
using FenveZa.Connect.Views.ProjectOverview.Segments.Base;
using FenveZa.Connect.Views.ProjectOverview.Strings;
using FenveZa.Connection;
using FenveZa.Core;
using FenveZa.Devices;
using FenveZa.Services.Devices.Connections;
using FenveZa.Virgo.ProjectActivity.Drives.Management;

namespace FenveZa.Connect.Views.ProjectOverview.Segments;

public class DriveNameSegment : DualOverviewSegment<string>
{
    #region Fields

    /// <summary>
    /// Filled by IoC.SatisfyImports in the constructor; it is null before that call.
    /// </summary>
    [Import]
    private IDriveNameAdjuster _driveNameAdjuster;

    private bool _isUnnamed;

    #endregion

    #region Properties

    /// <summary>
    /// True when the displayed name equals the adjuster's default name; it raises a change only
    /// when the value flips.
    /// </summary>
    public bool IsUnnamed
    {
        get => _isUnnamed;
        private set
        {
            if (_isUnnamed == value)
            {
                return;
            }

            _isUnnamed = value;
            RaisePropertyChanged(nameof(IsUnnamed));
        }
    }

    public string IdentityCaption
    {
        // When the drive is online this returns the displayed, adjusted caption. Otherwise it
        // returns the raw project name without adjustment.
        get => _drive.IsOnline ? Caption : OfflineValue;
    }

    /// <summary>
    /// Set from outside during a rename; while true, Refresh leaves the caption alone so the edited
    /// name is not overwritten.
    /// </summary>
    internal bool IsRenaming { get; set; }

    protected override string Title => SR.DriveProperty_Name;


    public string NetworkNodeName
    {
        get => _networkNodeName;
        private set
        {
            if (value == _networkNodeName)
            {
                return;
            }

            _networkNodeName = value;
            RaisePropertyChanged(nameof(NetworkNodeName));
        }
    }

    #endregion

    #region Fields

    private readonly IDrive _drive;

    private readonly DriveConnection _driveConnection;

    private string _networkNodeName;

    /// <summary>
    /// A placeholder name that a connected drive can report; DetermineMismatchStatus treats it as
    /// empty.
    /// </summary>
    private const string OlympianDefaultDisplayName = "----------------";

    #endregion

    #region Constructor

    internal DriveNameSegment(IDrive drive, DriveConnection driveConnection)
    {
        _driveConnection = driveConnection;
        // Imports must be satisfied before the adjuster is used two lines below, or
        // _driveNameAdjuster is still null.
        IoC.SatisfyImports(this);
        _drive = drive;
        // _drive is assigned first because the initial caption is built from it before any offline
        // or connected value exists.
        Caption = _driveNameAdjuster.GetAdjustedDriveName(_drive);
        IsUnnamed = Caption == _driveNameAdjuster.DefaultDriveName;
    }

    #endregion

    #region Methods

    public override void UpdateOfflineValue(IDrive offlineDrive)
    {
        OfflineValue = offlineDrive.DisplayName;
    }

    protected override bool DetermineMismatchStatus()
    {
        if (!HasActiveComms || ConnectedValue == null)
        {
            return false;
        }

        // don't raise any mismatch if this name is still shown
        if (ConnectedValue == OlympianDefaultDisplayName)
        {
            // The replacement is written back to ConnectedValue, so later caption refreshes also
            // see the empty string rather than the placeholder.
            ConnectedValue = string.Empty;
        }

        return !ConnectedValue.Equals(OfflineValue);
    }

    public override void UpdateConnectedValue(IConnectedProperty connectedProperty)
    {
        if (connectedProperty is not ConnectedDriveName connectedDriveName)
        {
            return;
        }

        ConnectedValue = connectedDriveName.DriveName;
        // The node name is refreshed here as well as in RefreshCaption, because a new connected
        // name does not itself call Refresh.
        UpdateNetworkName();
    }

    internal override void Refresh()
    {
        if (!IsRenaming)
        {
            base.Refresh();
        }

        // Raised even while renaming, since IdentityCaption can change through the drive's online
        // state without a caption refresh.
        RaisePropertyChanged(nameof(IdentityCaption));
    }

    protected override void RefreshCaption()
    {
        // Both captions go through the adjuster, so the displayed name and the unnamed check use
        // the same form.
        OfflineCaption = _driveNameAdjuster.GetAdjustedDriveName(OfflineValue);

        if (HasActiveComms && ConnectedValue != null)
        {
            Caption = _driveNameAdjuster.GetAdjustedDriveName(ConnectedValue);
        }
        else
        {
            Caption = OfflineCaption;
        }

        IsUnnamed = Caption == _driveNameAdjuster.DefaultDriveName;
        UpdateNetworkName();
    }

    private void UpdateNetworkName()
    {
        var networkNodeName = string.Empty;

        // The drive's own value provider wins when it is a connection. Otherwise the stored
        // DriveConnection is used if it carries additional info. If neither applies, the node name
        // becomes an empty string.
        if (_drive?.ValueProvider is IConnection cc)
        {
            networkNodeName = AdditionInfoKeys.GetNetworkNodeName(cc);
        }
        else if (_driveConnection is IConnectionAdditionalInfo existConnectInfo)
        {
            networkNodeName = AdditionInfoKeys.GetNetworkNodeName(existConnectInfo);
        }

        NetworkNodeName = networkNodeName;
    }

    #endregion
}
