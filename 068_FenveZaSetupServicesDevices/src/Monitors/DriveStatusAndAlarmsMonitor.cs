/*
 * Reduces a workspace drive's health to one ActiveState and a DriveStatusText for display. The
 * constructor subscribes to the drive health's change notifications and calls SetState whenever
 * the trip, the tripped flag, the alarm flag or the active status changes, so the outputs update
 * even outside StartMonitoring. SetState ranks the causes in order: a disconnected device first,
 * then a trip, then an active alarm, then the plain status. Both outputs raise a telemetry event
 * and a property change only when their value actually changes.
 */
using System.Linq;
using FenveZa.Common.Devices;
using FenveZa.Diagnostics;
using FenveZa.Diagnostics.Alarms;
using static FenveZa.Setup.Core;
using FenveZa.Setup.Monitoring;
using FenveZa.Setup.Resources.Common.Strings;
using FenveZa.Setup.Services.Devices.Properties;
using FenveZa.Setup.Telemetry;
using FenveZa.Setup.Tools;

namespace FenveZa.Setup.Services.Devices.Monitors
{
    public sealed class DriveStatusAndAlarmsMonitor : DeviceMonitorBase
    {
        #region Constructors

        public DriveStatusAndAlarmsMonitor(IWorkspaceDrive workspaceDrive) : base(workspaceDrive.Device)
        {
            WorkspaceDrive = workspaceDrive;

            // Without a DriveHealth no handler is attached, and SetState can only report the
            // Offline case.
            if (DriveHealth != null)
            {
                DriveHealth.PropertyChanged += (sender, args) =>
                {
                    switch (args.PropertyName)
                    {
                        case nameof(IDriveHealth.ActiveTrip):
                        case nameof(IDriveHealth.IsTripped):
                        case nameof(IDriveHealth.IsAlarmActive):
                        case nameof(IDriveHealth.ActiveStatus):
                            SetState();
                            break;
                    }
                };
            }

            // Runs once so both properties hold a value before monitoring starts.
            SetState();
        }

        #endregion

        #region Public Monitoring properties

        public StatusAndAlarmsState ActiveState
        {
            get { return _activeState; }
            private set
            {
                if (value != _activeState)
                {
                    _activeState = value;
                    TelemetryProvider.AddEvent(nameof(ActiveState), value);
                    OnPropertyChanged(nameof(ActiveState));
                }
            }
        }

        public string DriveStatusText
        {
            get { return _driveStatusText; }
            private set
            {
                if (value != _driveStatusText)
                {
                    _driveStatusText = value;
                    TelemetryProvider.AddEvent(nameof(DriveStatusText), value);
                    OnPropertyChanged(nameof(DriveStatusText));
                }
            }
        }

        #endregion

        #region Private properties

        public IWorkspaceDrive WorkspaceDrive { get; }

        private IDriveHealth DriveHealth => WorkspaceDrive.DriveHealth;

        #endregion

        #region Public methods

        public override void StartMonitoring()
        {
            // If DriveHealth is null, nothing happens here and State is left unchanged.
            if (DriveHealth != null)
            {
                DriveHealth.SetMonitoring(true);
                State = MonitorState.Active;
                SetState();
            }
        }

        public override void StopMonitoring()
        {
            // State is set to NotActive and SetState runs again even when there is no DriveHealth.
            DriveHealth?.ClearMonitoring();

            State = MonitorState.NotActive;
            SetState();
        }

        #endregion

        #region Protected methods

        protected override void GetParameters()
        {
        }

        #endregion

        #region Private methods

        private void SetState()
        {
            // A disconnected device wins over any health data; when the device is connected but
            // DriveHealth is null, both properties keep their previous values.
            if (WorkspaceDrive.Device.OnlineState == OnlineState.Disconnected)
            {
                DriveStatusText = CommonStringsToStringConverter.GetString(CommonStrings.ToolTipUnAvailable);
                ActiveState = StatusAndAlarmsState.Offline;
            }
            else if (DriveHealth != null)
            {
                if (DriveHealth.IsTripped)
                {
                    // Falls back to the generic trip caption when there is no active trip or it
                    // has no caption.
                    DriveStatusText = DriveHealth?.ActiveTrip?.Caption ?? CommonStringsToStringConverter.GetString(CommonStrings.StatusTripCaption);
                    ActiveState = StatusAndAlarmsState.Trip;
                }
                else if (DriveHealth.IsAlarmActive)
                {
                    var alarm = DriveHealth.ActiveAlarms?.FirstOrDefault();
                    DriveStatusText = GetAlarmText(alarm);
                    ActiveState = StatusAndAlarmsState.Alarm;
                }
                else
                {
                    DriveStatusText = DriveHealth.ActiveStatus.Caption;
                    // Only status Id 4 maps to Ok; any other Id, such as 3, gives Info.
                    if (DriveHealth.ActiveStatus.Id == 4)
                        ActiveState = StatusAndAlarmsState.Ok;
                    else
                        ActiveState = StatusAndAlarmsState.Info;
                }
            }
        }

        /// <summary>
        /// A null alarm yields the generic SR.Alarm text. An alarm with SlotNumber above 0, say 2,
        /// takes the active alarm caption of the slot health entry whose SlotNumber is 2, if that
        /// entry has one. Otherwise the alarm's own caption is used.
        /// </summary>
        private string GetAlarmText(IAlarm alarm)
        {
            if (alarm == null)
                return SR.Alarm;
            if (alarm.SlotNumber > 0)
            {
                ISlotDeviceHealth slotHealth = DriveHealth.SlotHealth?.FirstOrDefault(sh => sh.SlotNumber == alarm.SlotNumber);
                if (slotHealth?.ActiveAlarm != null)
                    return slotHealth.ActiveAlarm.Caption;
            }
            return alarm.Caption;
        }

        #endregion

        #region Private properties

        private string _driveStatusText;
        private StatusAndAlarmsState _activeState;

        #endregion
    }
}
