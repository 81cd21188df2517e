/*
 * Shows a drive's live status as a caption, an image and a tooltip. It collects three kinds of
 * connected properties: the drive status, the last trip and the run speed. Each kind updates its
 * own cached part, and then the whole segment is refreshed. RefreshCaption joins the trip text to
 * the base status when the drive is tripped, or the run speed text when it is running. Without
 * active comms, the segment shows a no-connection state whose image depends on the drive's
 * protocol.
 */
using System;
using NLog;
using FenveZa.Common.Utils;
using FenveZa.Connect.Views.ProjectOverview.Strings;
using FenveZa.Connection;
using FenveZa.Devices;
using FenveZa.Services.Devices;
using FenveZa.Connect.Views.ProjectOverview.ConnectionProperties;
using FenveZa.Connect.Views.ProjectOverview.ConnectionProperties.Base;
using FenveZa.Connect.Views.ProjectOverview.Segments.Base;

namespace FenveZa.Connect.Views.ProjectOverview.Segments
{
    /// <summary>
    /// Segment that represents a drive's status.
    /// </summary>
    public class DriveStatusSegment : OverviewSegment, IConnectedSegment<int?>
    {
        #region Constants

        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        #endregion Constants

        #region Fields

        /// <summary>
        /// The protocol in use for this segment.
        /// </summary>
        private readonly Protocol _protocol;

        /// <summary>
        /// The base caption, without tripping or run speed information.
        /// </summary>
        private string _baseCaption;

        /// <summary>
        /// The caption representing the last trip.
        /// </summary>
        private string _lastTripCaption;

        /// <summary>
        /// A caption representing the run speed and overspeed information.
        /// </summary>
        private string _runSpeedCaption;

        /// <summary>
        /// Whether the drive is in a run state.
        /// </summary>
        private bool _isRunState;

        /// <summary>
        /// This backs ImageUri; it is set in RefreshSundries.
        /// </summary>
        private System.Uri _imageUri;

        #endregion Fields

        #region Constructors

        internal DriveStatusSegment(IDrive drive)
        {
            // The protocol is read once here, and it decides the no-comms image for the whole life
            // of the segment.
            _protocol = drive.ConnectionSettings.Protocol;
            // Until a status property arrives, the caption base is the unknown-status text.
            _baseCaption = SR.DriveStatus_Unknown;
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// This holds the raw status code, which GetImageUri matches against DriveStatus values.
        /// </summary>
        public int? ConnectedValue { get; private set; }

        public System.Uri ImageUri
        {
            get
            {
                return _imageUri;
            }

            private set
            {
                // Views are notified only when the image actually changes.
                if (_imageUri != value)
                {
                    _imageUri = value;
                    RaisePropertyChanged("ImageUri");
                }
            }
        }

        /// <summary>
        /// This is set only from status properties.
        /// </summary>
        public bool IsTripped { get; private set; }

        #endregion Properties

        #region Methods

        protected override string Title => SR.DriveProperty_DriveStatus;

        public void UpdateConnectedValue(IConnectedProperty connectedProperty)
        {
            // At most one of these casts succeeds; the if chain below decides which cached part
            // gets updated.
            var connectedDriveStatus = connectedProperty as ConnectedDriveStatus;
            var connectedTrip = connectedProperty as ConnectedTrip;
            var connectedRunSpeed = connectedProperty as ConnectedRunSpeed;

            if (connectedDriveStatus != null)
            {
                ConnectedValue = connectedDriveStatus.MonitoredValue.AsInt;

                if (HasActiveComms)
                {
                    // With active comms, the status text comes from the drive; otherwise the
                    // no-connection text is used.
                    _baseCaption = connectedDriveStatus.DriveStatusCaption;
                }
                else
                {
                    _baseCaption = SR.DriveStatus_NoConnection;
                }

                IsTripped = connectedDriveStatus.IsTripped;

                // IsTripped has no notifying setter, so the change is announced here by hand.
                RaisePropertyChanged("IsTripped");

                _isRunState = connectedDriveStatus.IsRunState;
            }
            else if (connectedTrip != null)
            {
                _lastTripCaption = connectedTrip.LastTripCaption;
            }
            else if (connectedRunSpeed != null)
            {
                _runSpeedCaption = connectedRunSpeed.RunSpeedCaption;
            }
            else
            {
                // Any other property type leaves the segment unchanged and skips the refresh.
                return;
            }

            Refresh();
        }

        protected override void RefreshCaption()
        {
            string newCaption;

            // Without comms, the cached trip and run speed texts are left out even if they are
            // set.
            if (!HasActiveComms)
            {
                newCaption = _baseCaption;
            }
            else
            {
                // A trip takes priority over the run state. Example: a tripped drive with trip
                // text "X" shows "base: X", and the run speed is not shown.
                if (IsTripped)
                {
                    if (_lastTripCaption != null)
                    {
                        // append previous trip
                        newCaption = _baseCaption + ": " + _lastTripCaption;
                    }
                    else
                    {
                        newCaption = _baseCaption;
                    }
                }
                else if (_isRunState)
                {
                    if (_runSpeedCaption != null)
                    {
                        newCaption = _baseCaption + ": " + _runSpeedCaption;
                    }
                    else
                    {
                        newCaption = _baseCaption;
                    }
                }
                else
                {
                    newCaption = _baseCaption;
                }
            }

            // The caption is assigned and logged only when the text changes.
            if (newCaption != Caption)
            {
                Logger.Trace("Changing drive status caption from '" + Caption + "' to '" + newCaption + "'");

                Caption = newCaption;
            }
        }

        protected override void RefreshSundries()
        {
            // The image is refreshed together with the caption, so both reflect the same state.
            ImageUri = GetImageUri();
        }

        protected override string CreateToolTipMessage()
        {
            string toolTip;

            // The tooltip adds a trip hint to the caption only when there are active comms and the
            // drive is tripped.
            if (HasActiveComms)
            {
                if (IsTripped)
                {
                    toolTip = Caption + Environment.NewLine + SR.DriveStatus_Tripped_ToolTip;
                }
                else
                {
                    toolTip = Caption;
                }
            }
            else
            {
                toolTip = SR.DriveStatus_NoConnection_ToolTip;
            }

            return toolTip;
        }

        private System.Uri GetImageUri()
        {
            string image;

            if (HasActiveComms)
            {
                // A null ConnectedValue, or a code that is not listed here, falls through to the
                // unknown image.
                switch (ConnectedValue)
                {
                    case (int)DriveStatus.Inhibit:
                        image = "DriveStateInhibit.png";
                        break;

                    case (int)DriveStatus.Ready:
                        image = "DriveStateReady.png";
                        break;

                    case (int)DriveStatus.Stop:
                        image = "DriveStateStop.png";
                        break;

                    case (int)DriveStatus.Scan:
                        image = "DriveStateScan.png";
                        break;

                    case (int)DriveStatus.Run:
                        image = "DriveStateRun.png";
                        break;

                    case (int)DriveStatus.SupplyLoss:
                        image = "DriveStateSupplyLoss.png";
                        break;

                    case (int)DriveStatus.Deceleration:
                        image = "DriveStateDeceleration.png";
                        break;

                    case (int)DriveStatus.InjectionBraking:
                        image = "DriveStateInjectionBraking.png";
                        break;

                    case (int)DriveStatus.Position:
                        image = "DriveStatePosition.png";
                        break;

                    case (int)DriveStatus.Trip:
                        image = "DriveStateTrip.png";
                        break;

                    case (int)DriveStatus.Active:
                        image = "DriveStateActive.png";
                        break;

                    case (int)DriveStatus.Off:
                        image = "DriveStateOff.png";
                        break;

                    case (int)DriveStatus.Hand:
                        image = "DriveStateHand.png";
                        break;

                    case (int)DriveStatus.Auto:
                        image = "DriveStateAuto.png";
                        break;

                    case (int)DriveStatus.Heat:
                        image = "DriveStateHeat.png";
                        break;

                    case (int)DriveStatus.UnderVoltage:
                        image = "DriveStateUnderVoltage.png";
                        break;

                    case (int)DriveStatus.Phasing:
                        image = "DriveStatePhasing.png";
                        break;

                    default:
                        image = "DriveStateUnknown.png";
                        break;
                }
            }
            else
            {
                // Serial drives get the serial no-comms image; every other protocol gets the
                // network one.
                image = _protocol == Protocol.Serial ? "NoSerialComms.png" : "NoNetworkComms.png";
            }

            // The file name is resolved under the assembly's Images folder as a pack URI.
            return PackUriHelper.CreateAssemblyRelativeUri("/Images/" + image);
        }

        #endregion Methods
    }
}
