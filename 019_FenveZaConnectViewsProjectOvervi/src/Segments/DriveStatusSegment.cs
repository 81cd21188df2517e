/*
 * Shows a connected drive's live status as a caption, an image and a tooltip, and reports when the
 * drive enters or leaves a tripped state. Three connected property types feed it: drive status,
 * last trip and run speed. Each one updates its own cached text, then calls Refresh, for which
 * this class supplies the caption, the image and the tooltip. The protocol is read once at
 * construction and decides the wording and image used when there is no connection.
 */
using System;
using FenveZa.Common.Utils;
using FenveZa.Connect.Views.ProjectOverview.ConnectionProperties;
using FenveZa.Connect.Views.ProjectOverview.ConnectionProperties.Base;
using FenveZa.Connect.Views.ProjectOverview.Segments.Base;
using FenveZa.Connect.Views.ProjectOverview.Strings;
using FenveZa.Connection;
using FenveZa.Devices;

namespace FenveZa.Connect.Views.ProjectOverview.Segments;

public class DriveStatusSegment : OverviewSegment, IConnectedSegment<int?>
{
    #region Fields

    /// <summary>
    /// Captured from the drive's connection settings at construction; later protocol changes are
    /// not seen.
    /// </summary>
    private readonly Protocol _protocol;

    /// <summary>
    /// Status text that the trip or run-speed detail is appended to; it starts as the
    /// unknown-status text until a status arrives.
    /// </summary>
    private string _baseCaption;

    private string _lastTripCaption;

    private string _runSpeedCaption;

    private bool _isRunState;

    private Uri _imageUri;

    private bool _isTripped;

    #endregion

    #region Events

    /// <summary>
    /// Raised only when IsTripped actually changes value, not on every status update.
    /// </summary>
    public event EventHandler<EventArgs> IsTrippedChanged;

    #endregion

    #region Properties

    public int? ConnectedValue { get; private set; }

    public Uri ImageUri
    {
        get => _imageUri;
        private set
        {
            if (_imageUri == value)
            {
                return;
            }

            _imageUri = value;
            RaisePropertyChanged(nameof(ImageUri));
        }
    }

    public bool IsTripped
    {
        get => _isTripped;
        private set
        {
            if (_isTripped == value)
            {
                return;
            }

            _isTripped = value;
            OnIsTrippedChanged();
        }
    }

    protected override string Title => SR.DriveProperty_DriveStatus;

    #endregion

    #region Constructor

    internal DriveStatusSegment(IDrive drive) : base()
    {
        _protocol = drive.ConnectionSettings.Protocol;
        _baseCaption = SR.DriveStatus_Unknown;
    }

    #endregion

    #region Methods

    public void UpdateConnectedValue(IConnectedProperty connectedProperty)
    {
        switch (connectedProperty)
        {
            case ConnectedDriveStatus connectedDriveStatus:
                {
                    // The raw status number is kept for GetImageUri, which maps it to an image.
                    ConnectedValue = connectedDriveStatus.MonitoredValue.AsInt;

                    if (HasActiveComms)
                    {
                        _baseCaption = connectedDriveStatus.DriveStatusCaption;
                    }
                    else
                    {
                        // Without comms, a BLE drive gets its own unavailable text; every other
                        // protocol gets the general no-connection text.
                        _baseCaption = _protocol == Protocol.Ble ? SR.DriveStatus_UnavailableBle : SR.DriveStatus_NoConnection;
                    }

                    IsTripped = connectedDriveStatus.IsTripped;
                    // The IsTripped setter raises only IsTrippedChanged, so bindings are notified
                    // here explicitly, even when the value did not change.
                    RaisePropertyChanged(nameof(IsTripped));
                    _isRunState = connectedDriveStatus.IsRunState;
                    Refresh();
                    break;
                }

            case ConnectedTrip trip:
                _lastTripCaption = trip.LastTripCaption;
                Refresh();
                break;

            case ConnectedRunSpeed runSpeed:
                _runSpeedCaption = runSpeed.RunSpeedCaption;
                Refresh();
                break;
        }
    }

    protected override void RefreshCaption()
    {
        string newCaption;

        // Without comms the detail texts are not shown, even if they were cached earlier.
        if (!HasActiveComms)
        {
            newCaption = _baseCaption;
        }
        else if (IsTripped && _lastTripCaption != null)
        {
            newCaption = _baseCaption + ": " + _lastTripCaption;
        }
        else if (_isRunState && _runSpeedCaption != null)
        {
            newCaption = _baseCaption + ": " + _runSpeedCaption;
        }
        else
        {
            newCaption = _baseCaption;
        }

        // An unchanged caption returns early, which avoids a trace entry and a redundant property
        // update.
        if (newCaption == Caption)
        {
            return;
        }

        Logger.Trace("Changing drive status caption from '" + Caption + "' to '" + newCaption + "'");
        Caption = newCaption;
    }

    protected override void RefreshSundries()
    {
        ImageUri = GetImageUri();
    }

    protected override string CreateToolTipMessage()
    {
        // No comms gives the no-connection tooltip whatever the caption. A tripped drive gets the
        // caption, a new line, then the tripped hint.
        return HasActiveComms
                   ? IsTripped
                         ? Caption + Environment.NewLine + SR.DriveStatus_Tripped_ToolTip
                         : Caption
                   : SR.DriveStatus_NoConnection_ToolTip;
    }

    private Uri GetImageUri()
    {
        string imageName;

        // Without comms the image depends on the protocol: serial drives get the serial image and
        // all others get the network image.
        if (!HasActiveComms)
        {
            imageName = _protocol == Protocol.Serial ? "NoSerialComms.png" : "NoNetworkComms.png";
        }
        else
        {
            // Values 0 to 16 each pick a named image, e.g. 4 gives "/Images/DriveStateRun.png".
            // Any other number, or a null value before the first status arrives, falls to the
            // unknown-state image.
            imageName = ConnectedValue switch
            {
                0 => "DriveStateInhibit.png",
                1 => "DriveStateReady.png",
                2 => "DriveStateStop.png",
                3 => "DriveStateScan.png",
                4 => "DriveStateRun.png",
                5 => "DriveStateSupplyLoss.png",
                6 => "DriveStateDeceleration.png",
                7 => "DriveStateInjectionBraking.png",
                8 => "DriveStatePosition.png",
                9 => "DriveStateTrip.png",
                10 => "DriveStateActive.png",
                11 => "DriveStateOff.png",
                12 => "DriveStateHand.png",
                13 => "DriveStateAuto.png",
                14 => "DriveStateHeat.png",
                15 => "DriveStateUnderVoltage.png",
                16 => "DriveStatePhasing.png",
                _ => "DriveStateUnknown.png"
            };
        }

        return PackUriHelper.CreateAssemblyRelativeUri("/Images/" + imageName);
    }

    private void OnIsTrippedChanged()
    {
        IsTrippedChanged?.Invoke(this, new EventArgs());
    }

    #endregion

    #region Logging

    private static readonly NLog.Logger Logger = NLog.LogManager.GetCurrentClassLogger();

    #endregion
}
