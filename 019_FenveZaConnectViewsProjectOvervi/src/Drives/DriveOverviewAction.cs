/*
 * A WPF view model for one drive in a project overview: it tracks the drive's connection state and
 * the state of a command action run against it. The constructor subscribes to the drive status
 * segment's comms and trip events, and each event re-derives DriveStatus through
 * RefreshDriveStatus. StatusChanged is raised only when the status text actually changes.
 * UpdateActionStatus records the current ActionStatus, writes display text and a brush into
 * CmdActionStatus, and recolours the progress bar. Equality and hashing rest solely on the project
 * drive's Guid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FenveZa.Common.Utils.MVVM.ViewModels;
using FenveZa.Connect.Views.ProjectOverview.Enums;
using FenveZa.Connect.Views.ProjectOverview.Events;
using FenveZa.Connect.Views.ProjectOverview.Status;
using FenveZa.DeviceSupport;
using System.Windows.Media;

namespace FenveZa.Connect.Views.ProjectOverview.Drives
{
    public class DriveOverviewAction : ViewModelBase
    {
        public event EventHandler<DriveStatusChangedEventArgs> StatusChanged;

        public DriveOverview Drive { get; set; }

        private StatusObject _driveStatus;
        public StatusObject DriveStatus
        {
            get
            {
                return _driveStatus;
            }
            set
            {
                // Assigning the same value raises no notification.
                if (_driveStatus == value) return;
                _driveStatus = value;

                RaisePropertyChanged("DriveStatus");
            }
        }

        private StatusObject _cmdActionStatus;
        public StatusObject CmdActionStatus
        {
            get
            {
                return _cmdActionStatus;
            }
            set
            {
                if (_cmdActionStatus == value) return;
                _cmdActionStatus = value;

                RaisePropertyChanged("CmdActionStatus");
            }
        }

        private bool _onlineRequired;

        private int _actionProgress;
        public int ActionProgress
        {
            get
            {
                return _actionProgress;
            }
            set
            {
                if (_actionProgress == value) return;
                _actionProgress = value;
                RaisePropertyChanged("ActionProgress");
                // ActionProgressValue is computed from ActionProgress, so bindings to it must be
                // told to refresh as well.
                RaisePropertyChanged("ActionProgressValue");
            }
        }

        public string ActionProgressValue
        {
            get
            {
                // Progress text shows only while the action is in progress; for example, 42 gives
                // "42%" when InProgress and an empty string in any other state.
                if (this._currentStatus != ActionStatus.InProgress)
                {
                    return string.Empty;
                }

                return string.Format("{0}%", this.ActionProgress);
            }
        }

        /// <summary>
        /// Set only by UpdateActionStatus; both ActionProgressValue and UpdateProgressBarColours
        /// read it.
        /// </summary>
        private ActionStatus _currentStatus;

        private Brush _progressBarGradientColour;
        public Brush ProgressBarGradientColour
        {
            get
            {
                return _progressBarGradientColour;
            }
            set
            {
                _progressBarGradientColour = value;
                RaisePropertyChanged("ProgressBarGradientColour");
            }
        }

        public DriveOverviewAction(DriveOverview drive, bool onlineRequired)
        {
            this.Drive = drive;
            this._onlineRequired = onlineRequired;
            // CmdActionStatus must exist before UpdateActionStatus runs, because that method
            // writes into its properties rather than replacing it.
            this.CmdActionStatus = StatusObject.ActionStatusNone;
            // Both subscriptions route to RefreshDriveStatus, so the status follows comms loss and
            // trips without polling.
            this.Drive.DriveStatusSegment.HasActiveCommsChanged += this.OnDrive_HasActiveCommsChanged;
            this.Drive.DriveStatusSegment.IsTrippedChanged += this.OnDrive_IsTrippedChanged;

            // Runs inside the constructor, so no StatusChanged handler can be attached yet even
            // though the initial status differs from the null "before" text.
            this.RefreshDriveStatus();
            this.UpdateActionStatus(ActionStatus.NotStarted);
        }

        public void RefreshDriveStatus()
        {
            // The change check compares the text form, so a new StatusObject with the same text
            // does not raise StatusChanged.
            string before = this.DriveStatus?.ToString();
            bool online = false;
            if (this.DriveHasCommsAndOnline)
            {
                // A trip takes priority over plain online whenever the drive has comms and is
                // online.
                this.DriveStatus = Drive.DriveStatusSegment.IsTripped
                    ? StatusObject.DeviceStatusTripped
                    : StatusObject.DeviceStatusOnline;

                online = true;
            }
            else
            {
                // The offline status is told whether comms are active, so a drive with comms but
                // not online is passed true here.
                this.DriveStatus = StatusObject.DeviceStatusOffline(this.Drive.DriveStatusSegment.HasActiveComms);
            }

            if (this.DriveStatus.ToString() != before)
            {
                // The event reports online as true for both the tripped and online outcomes.
                this.OnStatusChanged(new DriveStatusChangedEventArgs(online));
            }
        }

        public void UpdateActionStatus(
            ActionStatus status,
            string detail = null,
            bool showDetailInStatus = false)
        {
            this._currentStatus = status;

            // With showDetailInStatus, the detail is appended to the text, e.g. InProgress with
            // "Step 2" gives "In Progress (Step 2)". AdditionalStatusDetail is left untouched in
            // this branch.
            if (showDetailInStatus)
            {
                string additionalDetails = string.Empty;

                if (!string.IsNullOrWhiteSpace(detail))
                {
                    additionalDetails = " (" + detail + ")";
                }

                this.CmdActionStatus.Status = this.GetActionStatus(status) + additionalDetails;
            }
            else
            {
                this.CmdActionStatus.Status = this.GetActionStatus(status);
                // Passing no detail sets AdditionalStatusDetail to null, clearing any earlier
                // detail.
                this.CmdActionStatus.AdditionalStatusDetail = detail;
            }

            switch (status)
            {
                case ActionStatus.NotStarted:
                    this.CmdActionStatus.StatusBrush = Brushes.DarkGray;
                    break;
                case ActionStatus.Pending:
                    this.CmdActionStatus.StatusBrush = Brushes.Blue;
                    break;
                case ActionStatus.InProgress:
                case ActionStatus.AwaitingReset:
                case ActionStatus.AwaitingComms:
                    this.CmdActionStatus.StatusBrush = Brushes.DarkOrange;
                    break;
                case ActionStatus.Done:
                    this.CmdActionStatus.StatusBrush = Brushes.Green;
                    break;
                case ActionStatus.Error:
                case ActionStatus.Aborted:
                    this.CmdActionStatus.StatusBrush = Brushes.Red;
                    break;
                case ActionStatus.Skipped:
                    this.CmdActionStatus.StatusBrush = Brushes.Purple;
                    break;
                default:
                    this.CmdActionStatus.StatusBrush = Brushes.Black;
                    break;
            }

            // Relies on _currentStatus having been set at the top of this method.
            this.UpdateProgressBarColours();

            // Only inner properties of CmdActionStatus were changed and its setter was not used,
            // so the notification is raised explicitly.
            RaisePropertyChanged("CmdActionStatus");
            RaisePropertyChanged("ActionProgressValue");
        }

        /// <summary>
        /// NotStarted, Pending, AwaitingComms, Skipped and any other state fall to the default and
        /// get the None gradient.
        /// </summary>
        private void UpdateProgressBarColours()
        {
            switch (this._currentStatus)
            {
                case ActionStatus.InProgress:
                case ActionStatus.Done:
                case ActionStatus.AwaitingReset:
                    {
                        this.ProgressBarGradientColour = StatusGradients.Normal;
                        break;
                    }

                case ActionStatus.Error:
                case ActionStatus.Aborted:
                    {
                        this.ProgressBarGradientColour = StatusGradients.Error;
                        break;
                    }

                default:
                    {
                        this.ProgressBarGradientColour = StatusGradients.None;
                        break;
                    }
            }
        }

        /// <summary>
        /// Turns an enum member name into display text by putting a space before each capital after
        /// the first, e.g. "AwaitingReset" becomes "Awaiting Reset". Consecutive capitals each get
        /// their own space.
        /// </summary>
        private string GetActionStatus(ActionStatus actionStatus)
        {
            string text = Enum.GetName(typeof(ActionStatus), actionStatus);
            System.Text.StringBuilder result = new System.Text.StringBuilder();
            result.Append(text[0]);
            for (int i = 1; i < text.Length; i++)
            {
                if (char.IsUpper(text[i]))
                {
                    result.Append(' ');
                }

                result.Append(text[i]);
            }

            return result.ToString();
        }

        /// <summary>
        /// The project drive must report online and the status segment must have active comms;
        /// either alone counts as offline.
        /// </summary>
        private bool DriveHasCommsAndOnline => this.Drive.ProjectDrive.IsOnline && this.Drive.DriveStatusSegment.HasActiveComms;

        private void OnDrive_HasActiveCommsChanged(object sender, EventArgs e)
        {
            this.RefreshDriveStatus();
        }

        private void OnDrive_IsTrippedChanged(object sender, EventArgs e)
        {
            this.RefreshDriveStatus();
        }

        private void OnStatusChanged(DriveStatusChangedEventArgs e)
        {
            this.StatusChanged?.Invoke(this, e);
        }

        /// <summary>
        /// Two actions are equal when they refer to the same project drive Guid, whatever their
        /// statuses.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is DriveOverviewAction driveOverviewAction)
            {
                return driveOverviewAction.Drive.ProjectDrive.Guid.Equals(this.Drive.ProjectDrive.Guid);
            }

            return false;
        }

        public override int GetHashCode()
        {
            // Uses only the Guid, which keeps hashing consistent with Equals.
            var hashCode = 12124847;
            hashCode = hashCode + this.Drive.ProjectDrive.Guid.GetHashCode();
            return hashCode;
        }

    }
}
