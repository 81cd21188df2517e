/*
 * Tracks the health of one drive and the devices in its option slots, and exposes the active
 * alarms, status and trip as bindable properties. The constructor creates a placeholder health
 * record for each slot, subscribes to the drive's alarm, status and trip parameters and to each
 * slot device's parameters, and then performs a full refresh. Each parameter change triggers a
 * partial Refresh, selected by flags, of the affected drive section and slots. The new values are
 * compared against a snapshot taken before the refresh, and PropertyChanged is raised only for the
 * properties that differ. A refresh requested while the drive is not Configured is remembered and
 * replayed in full once the drive reports Configured. Dispose removes every subscription and turns
 * off parameter monitoring.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using FenveZa.Common.Devices;
using FenveZa.Common.Weak;
using FenveZa.Devices;
using FenveZa.Diagnostics;
using FenveZa.DeviceSupport.Diagnostics.Alarms;
using FenveZa.DeviceSupport.Diagnostics.DriveStatus;
using FenveZa.DeviceSupport.Diagnostics.Trips;
using FenveZa.Diagnostics.Alarms;
using FenveZa.Diagnostics.DriveStatus;
using FenveZa.Diagnostics.Trips;
using FenveZa.Menus;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Slots;
using NLog;

namespace FenveZa.DeviceSupport.Diagnostics
{
    public sealed class DriveHealth : IDriveHealth, IDisposable, INotifyPropertyChanged
    {
        /// <summary>
        /// Holds the most recent non-historical trip read from the trip log. It is exposed through
        /// ActiveTrip only while the status severity is Trip.
        /// </summary>
        private ITripEvent                 _activeTrip;
        /// <summary>
        /// This is the drive's resolved alarm parameter. _isAlarmFlags decides whether its value is
        /// read as a bitmask or as a single alarm id.
        /// </summary>
        private IParameter                 _alarmFlagsParameter;
        private readonly DeviceHealthDataLoader _dataLoader;
        private readonly IDevice           _drive;
        private bool                       _isAlarmFlags;
        private bool                       _isDisposed;
        /// <summary>
        /// Holds one health record per slot, keyed by slot number and filled in the constructor.
        /// RefreshSlot indexes this dictionary directly, so every slot must have an entry before
        /// the first Refresh runs.
        /// </summary>
        private readonly Dictionary<int, SlotDeviceHealth> _slotDevicesHealth;
        private IParameter                 _statusFlagsParameter;
        /// <summary>
        /// This is a copy of the loader's trip log entries. Only the first entry is read and
        /// watched.
        /// </summary>
        private List<TripEventParameters>  _tripFlagsTripEventParameters;
        /// <summary>
        /// These are the resolved trip and sub-trip parameters of the first trip log entry. Both
        /// are wired to OnTripLogParameterChanged.
        /// </summary>
        private IParameter                 _tripMonitoringParameter;
        private IParameter                 _subTripMonitoringParameter;
        private readonly WeakEventManager  _weakEventManager;
        /// <summary>
        /// Set when Refresh runs while the drive is not Configured.
        /// OnDriveConfigurationStateChanged then replays a full refresh once the drive reaches
        /// Configured.
        /// </summary>
        private bool                       _deferredRefresh;

        private static readonly Logger Log = LogManager.GetCurrentClassLogger();

        internal DriveHealth(DeviceHealthDataLoader dataLoader, IDevice drive)
        {
            // The loader supplies the parameter references and the alarm and status repositories
            // for this drive. It is consulted again on every hook and refresh.
            _dataLoader = dataLoader;
            _drive = drive;
            _drive.ConfigurationStateChanged += OnDriveConfigurationStateChanged;

            // The dictionary and the event manager must exist before the slot loop and the first
            // Refresh, which both use them.
            _slotDevicesHealth = new Dictionary<int, SlotDeviceHealth>();
            _weakEventManager = new WeakEventManager();

            // Starts with an empty alarm list and the no-trip-or-alarm status, so that the first
            // refresh has a baseline to compare against.
            ActiveAlarms = new List<Alarm>();
            ActiveStatus = Status.NoTripOrAlarm;

            foreach (ISlot slot in _drive.Slots)
            {
                // Set a default value for each slot - this is needed so that initialisation of the widget works as expected,
                // otherwise it defaults to displaying 0 instead of the expected no slot.
                _slotDevicesHealth.Add(slot.Number, new SlotDeviceHealth(slot.Number));

                // Slot property changes let a newly inserted or removed device be refreshed and
                // have its parameters rehooked.
                slot.PropertyChanged += OnSlotPropertyChanged;
                SetSlotDeviceParameterChangedHandlers(slot, true);
            }

            // Parameter references are resolved before the first Refresh, because Refresh reads
            // the resolved fields.
            HookDriveHealthParameters();

            _drive.PropertyChanged += OnDrivePropertyChanged;

            // Performs the initial full refresh. If the drive is not yet Configured, this only
            // sets _deferredRefresh.
            Refresh();
        }

        /// <summary>
        /// On the finalizer path only the fields are cleared. Event subscriptions are left alone
        /// because the other objects may already have been finalized.
        /// </summary>
        ~DriveHealth()
        {
            Dispose(false);
        }

        /// <summary>
        /// Handler registration goes through _weakEventManager under the event's name, and
        /// OnPropertyChanged raises the event through the same manager.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            add => _weakEventManager.AddEventHandler(value, nameof(PropertyChanged));
            remove => _weakEventManager.RemoveEventHandler(value, nameof(PropertyChanged));
        }

        #region Properties

        /// <summary>
        /// Refresh replaces this list as a whole and never changes it in place. This allows the
        /// change check to compare the old instance with the new one.
        /// </summary>
        public IReadOnlyList<IAlarm> ActiveAlarms { get; private set; }
        public IStatus               ActiveStatus { get; private set; }

        /// <summary>
        /// Returns the active trip (if any exists).
        /// </summary>
        public ITripEvent ActiveTrip
            => IsTripped ? _activeTrip : null;

        /// <summary>
        /// True only when there is an active trip, the drive is online, the plugin provides
        /// CanClearTrip, and that call returns boolean true. Any non-bool result counts as false.
        /// The trip id and, if present, the sub-trip id are passed to the plugin.
        /// </summary>
        public bool CanClearActiveTrip => ActiveTrip is not null && _drive.OnlineState == OnlineState.Online
            && DeviceSupportProvider.PluginProvider.MethodExists("CanClearTrip", _drive)
            && DeviceSupportProvider.PluginProvider.Method("CanClearTrip", _drive, ActiveTrip.Id, ActiveTrip.SubTrip?.Id) is bool result && result;

        /// <summary>
        /// Asks the plugin's IsDriveActive with the current status id. It is false when the method
        /// is missing or when the result is not boolean true.
        /// </summary>
        public bool IsActive
            => DeviceSupportProvider.PluginProvider.MethodExists("IsDriveActive", _drive)
            && DeviceSupportProvider.PluginProvider.Method("IsDriveActive", _drive, ActiveStatus.Id, null) is bool result && result;

        /// <summary>
        /// Whether an alarm is active.
        /// </summary>
        public bool IsAlarmActive => ActiveAlarms.Count > 0;

        /// <summary>
        /// Whether there is no trip, alarm, or drive status.
        /// </summary>
        public bool IsHealthy => !IsTripped && !IsAlarmActive &&
                                ActiveStatus.Severity == StatusSeverity.Unknown;

        /// <summary>
        /// Whether the drive is tripped.
        /// </summary>
        public bool IsTripped => ActiveStatus.Severity == StatusSeverity.Trip;

        /// <summary>
        /// Returns the worst drive health state that is active on the drive.
        /// </summary>
        public OverallStatus OverallStatus
            => IsHealthy ? OverallStatus.Healthy : IsTripped ? OverallStatus.Tripped : OverallStatus.Alarm;

        /// <summary>
        /// Builds a new read-only snapshot of the slot records on every read. The records
        /// themselves are shared and are updated in place by RefreshSlot.
        /// </summary>
        public IReadOnlyList<ISlotDeviceHealth> SlotHealth =>
            new ReadOnlyCollection<SlotDeviceHealth>(_slotDevicesHealth.Values.ToList());

        #endregion
        #region Private Methods

        /// <summary>
        /// Reacts only to Value changes whose read succeeded, and ignores other property
        /// notifications. It refreshes the alarms together with all four slots, because a slot's
        /// alarm is looked up from ActiveAlarms.
        /// </summary>
        private void OnAlarmParameterChanged(object sender, PropertyChangedEventArgs e)
        {
            if ((e.PropertyName == "Value") && sender is IParameter param && param.Value.StatusOk)
            {
                Refresh(DriveHealthRefreshFlags.ActiveAlarms | DriveHealthRefreshFlags.Slot1 | DriveHealthRefreshFlags.Slot2
                        | DriveHealthRefreshFlags.Slot3 | DriveHealthRefreshFlags.Slot4);
            }
        }

        /// <summary>
        /// Replays a refresh only if one was skipped earlier, so a Configured notification with
        /// nothing pending does no work.
        /// </summary>
        private void OnDriveConfigurationStateChanged(ConfigurationState state)
        {
            if (state == ConfigurationState.Configured && _deferredRefresh)
            {
                Refresh(DriveHealthRefreshFlags.All);
            }
        }

        /// <summary>
        /// After a Mode change the drive's health parameters are resolved again. Unhooking first
        /// removes the handlers from the previously resolved parameter objects.
        /// </summary>
        private void OnDrivePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Mode")
            {
                UnHookDriveHealthParameters();
                HookDriveHealthParameters();
            }
        }

        /// <summary>
        /// A Device change affects every section, so all of them are refreshed. For all slot
        /// notifications the current device's handlers are removed and then added again, which
        /// keeps a single subscription per parameter whenever the same parameter instances are
        /// resolved.
        /// </summary>
        private void OnSlotPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Device")
            {
                Refresh(DriveHealthRefreshFlags.All);
            }

            if (sender is ISlot slot && slot.Device is IDevice device)
            {
                SetSlotDeviceParameterChangedHandlers(device, false);
                SetSlotDeviceParameterChangedHandlers(device, true);
            }
        }

        /// <summary>
        /// Refreshes the drive status and all four slots when a status parameter reads a new value
        /// successfully.
        /// </summary>
        private void OnStatusParametersChanged(object sender, PropertyChangedEventArgs e)
        {
            if ((e.PropertyName == "Value") && sender is IParameter param && param.Value.StatusOk)
            {
                Refresh(DriveHealthRefreshFlags.DriveStatus | DriveHealthRefreshFlags.Slot1 | DriveHealthRefreshFlags.Slot2
                        | DriveHealthRefreshFlags.Slot3 | DriveHealthRefreshFlags.Slot4);
            }
        }

        /// <summary>
        /// Shared by the trip and sub-trip parameters. It refreshes the trip and all slots, because
        /// a slot's trip is derived from the drive's active trip.
        /// </summary>
        private void OnTripLogParameterChanged(object sender, PropertyChangedEventArgs e)
        {
            if ((e.PropertyName == "Value") && sender is IParameter param && param.Value.StatusOk)
            {
                Refresh(DriveHealthRefreshFlags.ActiveTrip | DriveHealthRefreshFlags.Slot1 | DriveHealthRefreshFlags.Slot2
                        | DriveHealthRefreshFlags.Slot3 | DriveHealthRefreshFlags.Slot4);
            }
        }

        /// <summary>
        /// Calculate the menu number based on the parameter reference type and parent drive.
        /// </summary>
        /// <param name="parameterReference">The parameter reference.</param>
        /// <param name="slotDevice">The slot device.</param>
        /// <param name="parentDrive">The parent drive.</param>
        /// <returns>The menu number to the parameter.</returns>
        private int CalculateMenuNumber(ParameterReference parameterReference, IDevice slotDevice, IDevice parentDrive)
        {
            // The menu type specified in most parameter references should be interpreted as the menu number in modular devices, so if so simply return it.
            switch (parameterReference.ParameterReferenceSlotMenuType)
            {
                // Resolves the drive's Option Setup menu that has the option's slot number. It
                // throws if the device is not an option, if there is no parent drive, if the slot
                // number is outside 0 to 4, or if no such menu exists.
                case ParameterReferenceSlotMenuType.OptionSetup: // Interpret reference to Option Setup menu to be number that drive would use to access it.
                    {
                        if (slotDevice.Type == DeviceType.Option && parentDrive is not null)
                        {
                            int optionSlotNumber = slotDevice.SlotNumber;
                            if (optionSlotNumber is < 0 or > 4)
                            {
                                throw new InvalidDataException("Invalid slot specified.");
                            }

                            IMenu optionSetupMenu = parentDrive.Menus.FirstOrDefault(m => m.Type == MenuSubType.OptionSetup && m.SlotNumber == slotDevice.SlotNumber);
                            if (optionSetupMenu is null)
                            {
                                throw new InvalidOperationException("Could not find menu on specified device.");
                            }

                            return optionSetupMenu.Number;
                        }

                        throw new InvalidDataException("OptionSetup menus are only supported on Options.");
                    }
                // Uses the same rules as the OptionSetup case, but matches Option Application
                // menus.
                case ParameterReferenceSlotMenuType.OptionApplication: // Interpret reference to Option Application menu to be number that drive would use to access it.
                    {
                        if (slotDevice.Type == DeviceType.Option && parentDrive is not null)
                        {
                            int optionSlotNumber = slotDevice.SlotNumber;
                            if (optionSlotNumber is < 0 or > 4)
                            {
                                throw new InvalidDataException("Invalid slot specified.");
                            }

                            IMenu optionAppMenu = parentDrive.Menus.FirstOrDefault(m => m.Type == MenuSubType.OptionApplication && m.SlotNumber == slotDevice.SlotNumber);
                            if (optionAppMenu is null)
                            {
                                throw new InvalidOperationException("Could not find menu on specified device.");
                            }

                            return optionAppMenu.Number;
                        }

                        throw new InvalidDataException("OptionApplication menus are only supported on Options.");
                    }
                // Core references, and any unrecognised type, use the menu number stored in the
                // reference unchanged.
                case ParameterReferenceSlotMenuType.Core:
                default:
                    {
                        return parameterReference.MenuNumber;
                    }
            }
        }

        /// <summary>
        /// The _isDisposed check makes repeated calls harmless. Unsubscribing and disposing the
        /// slot records happen only when called from Dispose(), while field clearing runs on both
        /// paths.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!_isDisposed)
            {
                if (disposing)
                {
                    _drive.ConfigurationStateChanged -= OnDriveConfigurationStateChanged;
                    _drive.PropertyChanged -= OnDrivePropertyChanged;

                    // Uses the same unhook routine as the Mode-change path, so the drive and
                    // sub-trip parameters lose their handlers here.
                    UnHookDriveHealthParameters();

                    foreach (ISlot slot in _drive.Slots)
                    {
                        // Slot device handlers are removed before the slot handler itself, while
                        // slot.Device can still be resolved.
                        SetSlotDeviceParameterChangedHandlers(slot, false);
                        slot.PropertyChanged -= OnSlotPropertyChanged;
                    }

                    // Dispose of all the SlotHealth instances
                    foreach (KeyValuePair<int, SlotDeviceHealth> pair in _slotDevicesHealth)
                    {
                        pair.Value.Dispose();
                    }

                    // Turns off monitoring on the four drive parameters. This must happen before
                    // the parameter fields below are set to null.
                    ClearMonitoring();
                }

                _activeTrip = null;
                _alarmFlagsParameter = null;
                _slotDevicesHealth?.Clear();
                _statusFlagsParameter = null;
                _tripFlagsTripEventParameters?.Clear();
                _tripFlagsTripEventParameters = null;
                _tripMonitoringParameter = null;
                _isDisposed = true;
            }
        }

        /// <summary>
        /// Returns all alarms associated with the supplied parameter reference.
        /// </summary>
        /// <param name="alarmFlagsParameter">The parameter to get the values from.</param>
        /// <param name="alarmFlags">The repository of alarm information.</param>
        /// <param name="isFlags">Indicates if the parameter holds flags value or if it holds a plain id.</param>
        /// <param name="setModifiedFlag">Set to true if this method should set the ModifiedByUser flag.</param>
        /// <returns>A list of all alarms associated with the parameter reference.</returns>
        private List<Alarm> GetAlarmsFromParameter(IParameter alarmFlagsParameter,
            IReadOnlyList<Alarm> alarmFlags, bool isFlags, bool setModifiedFlag)
        {
            // An absent parameter or repository yields an empty list rather than null, so callers
            // can always use Count and FirstOrDefault.
            var alarms = new List<Alarm>();

            if (alarmFlagsParameter is not null && alarmFlags is not null)
            {
                // Record the value of the alarm flags parameter - to ensure that its value
                // does not change between reading it and trying to match it against the
                // alarms repository.
                PValue alarmFlagsParameterValue = alarmFlagsParameter.Value;
                // The modified flag is set after the value is read, so it does not affect the
                // value that is decoded here.
                if (setModifiedFlag)
                {
                    alarmFlagsParameter.ModifiedByUser = true;
                }

                // A failed read is logged only, and decoding continues with the value that was
                // returned.
                if (!alarmFlagsParameterValue.StatusOk)
                {
                    Log.Trace($"Alarm parameter ($Menu {alarmFlagsParameter.MenuNumber}, Parameter {alarmFlagsParameter.Number}) " +
                              $"read returned {alarmFlagsParameterValue.Status}");
                }

                // In flags mode, each alarm's id is a bit position. For example, alarm ids 1 and 2
                // give masks 2 and 4, and a value of 6 (binary 110) matches both, so both alarms
                // are listed in repository order.
                if (isFlags)
                {
                    foreach (Alarm alarm in alarmFlags)
                    {
                        int bit = 1 << alarm.Id;
                        if ((alarmFlagsParameterValue.AsInt & bit) == bit)
                        {
                            alarms.Add(alarm);
                        }
                    }
                }
                else if (alarmFlagsParameterValue > 0)
                {
                    // In id mode, a positive value is looked up by id, and an unmatched value such
                    // as 57 becomes an unknown alarm carrying 57. A zero or negative value means
                    // no alarm.
                    Alarm activeAlarm = alarmFlags.FirstOrDefault(af => af.Id == alarmFlagsParameterValue)
                        ?? Alarm.UnknownAlarm(alarmFlagsParameterValue.AsInt);
                    alarms.Add(activeAlarm);
                }
            }

            return alarms;
        }

        /// <summary>
        /// Returns only the slots in 1 to 4 that exist on the drive and whose flag is set. For
        /// example, Slot1|Slot3 on a drive with slots 1 and 2 gives [1] and true. Other slot
        /// numbers are never included.
        /// </summary>
        private bool HasSlotRefreshFlag(DriveHealthRefreshFlags flags, out int[] slotNumbers)
        {
            List<int> numbers = new List<int>();
            foreach (ISlot i in _drive.Slots)
            {
                switch (i.Number)
                {
                    case 1:
                        if (flags.HasFlag(DriveHealthRefreshFlags.Slot1))
                        {
                            numbers.Add(1);
                        }

                        break;
                    case 2:
                        if (flags.HasFlag(DriveHealthRefreshFlags.Slot2))
                        {
                            numbers.Add(2);
                        }

                        break;
                    case 3:
                        if (flags.HasFlag(DriveHealthRefreshFlags.Slot3))
                        {
                            numbers.Add(3);
                        }

                        break;
                    case 4:
                        if (flags.HasFlag(DriveHealthRefreshFlags.Slot4))
                        {
                            numbers.Add(4);
                        }

                        break;
                }
            }

            slotNumbers = numbers.ToArray();
            return slotNumbers.Length > 0;
        }

        /// <summary>
        /// Each reference that is present must resolve against the drive, otherwise an
        /// InvalidOperationException is thrown. A missing reference is skipped, and its field keeps
        /// any earlier value.
        /// </summary>
        private void HookDriveHealthParameters()
        {
            if (_dataLoader.AlarmFlagsParameter is not null)
            {
                _alarmFlagsParameter = _dataLoader.AlarmFlagsParameter.ToParameter(_drive);
                if (_alarmFlagsParameter is null)
                {
                    throw new InvalidOperationException("Invalid data for option - alarm flags parameter cannot be null.");
                }

                _alarmFlagsParameter.PropertyChanged += OnAlarmParameterChanged;
                // Only the AlarmFlags reference type is decoded as a bitmask. Any other type is
                // read as a single alarm id.
                _isAlarmFlags = _dataLoader.AlarmFlagsParameter.ParameterReferenceType == ParameterReferenceType.AlarmFlags;
            }

            if (_dataLoader.StatusFlagsParameter is not null)
            {
                _statusFlagsParameter = _dataLoader.StatusFlagsParameter.ToParameter(_drive);
                if (_statusFlagsParameter is null)
                {
                    throw new InvalidOperationException("Invalid data for option - status flags parameter cannot be null.");
                }

                _statusFlagsParameter.PropertyChanged += OnStatusParametersChanged;
            }

            IReadOnlyList<TripEventParameters> tFps = _dataLoader.TripFlagsParameters;
            if (tFps is not null && tFps.Count > 0)
            {
                // Only the first trip log entry is resolved and watched, although the whole list
                // is copied for Refresh.
                ParameterReference tripLog = _dataLoader.TripFlagsParameters[0].Trip;
                _tripMonitoringParameter = tripLog.ToParameter(_drive);
                if (_tripMonitoringParameter is null)
                {
                    throw new InvalidOperationException("Invalid data for option - trip parameter cannot be null.");
                }

                _tripMonitoringParameter.PropertyChanged += OnTripLogParameterChanged;
                _tripFlagsTripEventParameters = _dataLoader.TripFlagsParameters.ToList();

                // The sub-trip reference is optional. When present, it shares the trip handler, so
                // a change to either parameter refreshes the trip.
                var subTrip = _dataLoader.TripFlagsParameters[0].SubTrip?.ToParameter(_drive);
                if (subTrip is not null)
                {
                    _subTripMonitoringParameter = subTrip;
                    _subTripMonitoringParameter.PropertyChanged += OnTripLogParameterChanged;
                }
            }
        }
        /// <summary>
        /// Raises PropertyChanged with the caller's member name unless a name is given. Refresh
        /// always passes an explicit name.
        /// </summary>
        private void OnPropertyChanged([CallerMemberName] string propertyName = null)
            => _weakEventManager.HandleEvent(nameof(PropertyChanged), this, new PropertyChangedEventArgs(propertyName));

        /// <summary>
        /// Parameters whose identifier does not split into three dot-separated parts with a numeric
        /// first part refresh all slots. For example, "3.5.7" refreshes only slot 3, and a first
        /// part such as 9 also leaves AllSlots.
        /// </summary>
        private void OnSlotDeviceHealthParameterChanged(object sender, PropertyChangedEventArgs e)
        {
            if ((e.PropertyName == "Value") && sender is IParameter param && param.Value.StatusOk)
            {
                string[] paramNameTokens = param.Identifier.Split('.');
                DriveHealthRefreshFlags flags = DriveHealthRefreshFlags.AllSlots;
                if (paramNameTokens.Length == 3 && int.TryParse(paramNameTokens[0], out int slot))
                {
                    switch (slot)
                    {
                        case 1:
                            flags = DriveHealthRefreshFlags.Slot1;
                            break;
                        case 2:
                            flags = DriveHealthRefreshFlags.Slot2;
                            break;
                        case 3:
                            flags = DriveHealthRefreshFlags.Slot3;
                            break;
                        case 4:
                            flags = DriveHealthRefreshFlags.Slot4;
                            break;
                    }
                }

                Refresh(flags);
            }
        }

        /// <summary>
        /// Snapshots every public value, refreshes the requested sections, and then raises
        /// PropertyChanged only for the values that changed. Derived properties such as IsHealthy
        /// and OverallStatus are compared as well, so bindings to them update even though they have
        /// no backing field.
        /// </summary>
        private void Refresh(DriveHealthRefreshFlags refreshFlags)
        {
            if (_drive.ConfigurationState == ConfigurationState.Configured)
            {
                // The deferred flag is cleared as soon as a configured refresh starts, so any
                // earlier skipped refresh counts as handled by this one.
                _deferredRefresh = false;

                IReadOnlyList<IAlarm> originalActiveAlarms = ActiveAlarms;
                IStatus originalActiveStatus = ActiveStatus;
                ITripEvent originalActiveTrip = ActiveTrip;
                bool originalCanClearActiveTrip = CanClearActiveTrip;
                bool originalIsAlarmActive = IsAlarmActive;
                bool originalIsActive = IsActive;
                bool originalIsHealthy = IsHealthy;
                bool originalIsTripped = IsTripped;
                OverallStatus originalOverallStatus = OverallStatus;

                // Online state decides whether the read parameters are marked ModifiedByUser, both
                // here and for the slots.
                bool driveIsOnline = _drive.OnlineState == OnlineState.Online;

                if (refreshFlags.HasFlag(DriveHealthRefreshFlags.ActiveAlarms))
                {
                    Log.Info("Refreshing alarms");
                    try
                    {
                        // Each section has its own try block. A failure is logged, the property
                        // keeps its previous value, and the remaining sections still run.
                        ActiveAlarms = GetAlarmsFromParameter(_alarmFlagsParameter, _dataLoader.AlarmFlags, _isAlarmFlags, driveIsOnline);
                    }
                    catch (Exception e)
                    {
                        Log.Error(e, "Failed to refresh drive alarm information.");
                    }
                }

                if (refreshFlags.HasFlag(DriveHealthRefreshFlags.ActiveTrip))
                {
                    Log.Info("Refreshing trips");
                    try
                    {
                        if (_tripFlagsTripEventParameters is not null)
                        {
                            // Uses the first trip log entry. A null or historical trip clears
                            // _activeTrip.
                            TripEvent trip = DriveHealthHelper.GetTripFromParameter(_tripFlagsTripEventParameters[0], driveIsOnline, _drive, _dataLoader);

                            // Only care about recent trips - see DriveHealthHelper.GetTripFromParameter(...) for details about historical trips
                            _activeTrip = trip?.IsHistorical == false ? trip : null;
                        }
                    }
                    catch (Exception e)
                    {
                        Log.Error(e, "Failed to refresh drive trip information.");
                    }
                }

                // Status is refreshed after alarms and trips so the fallback branches see the
                // updated ActiveAlarms and active trip.
                if (refreshFlags.HasFlag(DriveHealthRefreshFlags.DriveStatus))
                {
                    Log.Info("Refreshing status");
                    try
                    {
                        // A status parameter, when configured, always takes priority. The trip,
                        // alarm and no-trip fallbacks apply only when the loader defines no status
                        // parameter.
                        if (_statusFlagsParameter is not null)
                        {
                            PValue statusFlagsParameterValue = _statusFlagsParameter.Value;
                            if (driveIsOnline)
                            {
                                _statusFlagsParameter.ModifiedByUser = true;
                            }

                            // A status id that is missing from the repository, or a repository
                            // that is null, produces an unknown status carrying the raw id.
                            Status statusFromStatusRepository = _dataLoader.StatusFlags?.FirstOrDefault(s => s.Id == statusFlagsParameterValue.AsInt);
                            ActiveStatus = statusFromStatusRepository ?? Status.CreateUnknownStatus(statusFlagsParameterValue.AsInt);
                        }
                        else if (_activeTrip is not null)
                        {
                            ActiveStatus = Status.ActiveTrip;
                        }
                        else if (IsAlarmActive)
                        {
                            ActiveStatus = Status.ActiveAlarm;
                        }
                        else
                        {
                            ActiveStatus = Status.NoTripOrAlarm;
                        }
                    }
                    catch (Exception e)
                    {
                        Log.Error(e, "Failed to refresh drive status information.");
                    }
                }

                // One slot's exception ends the loop, so the slots after it in the array are not
                // refreshed during this call.
                if (HasSlotRefreshFlag(refreshFlags, out int[] slotNumbers))
                {
                    try
                    {
                        foreach (int i in slotNumbers)
                        {
                            RefreshSlot(_drive.Slot(i), driveIsOnline);
                        }
                    }
                    catch (Exception e)
                    {
                        Log.Error(e, "Failed to refresh drive slot information.");
                    }
                }

                // Alarm lists are compared element by element using the elements' default
                // equality.
                if (!ActiveAlarms.SequenceEqual(originalActiveAlarms))
                {
                    OnPropertyChanged(nameof(ActiveAlarms));
                }

                // ActiveStatus and ActiveTrip are interface-typed, so != compares references here.
                if (ActiveStatus != originalActiveStatus)
                {
                    OnPropertyChanged(nameof(ActiveStatus));
                }

                if (ActiveTrip != originalActiveTrip)
                {
                    OnPropertyChanged(nameof(ActiveTrip));
                }

                if (CanClearActiveTrip != originalCanClearActiveTrip)
                {
                    OnPropertyChanged(nameof(CanClearActiveTrip));
                }

                if (IsAlarmActive != originalIsAlarmActive)
                {
                    OnPropertyChanged(nameof(IsAlarmActive));
                }

                if (IsActive != originalIsActive)
                {
                    OnPropertyChanged(nameof(IsActive));
                }

                if (IsHealthy != originalIsHealthy)
                {
                    OnPropertyChanged(nameof(IsHealthy));
                }

                if (IsTripped != originalIsTripped)
                {
                    OnPropertyChanged(nameof(IsTripped));
                }

                if (OverallStatus != originalOverallStatus)
                {
                    OnPropertyChanged(nameof(OverallStatus));
                }
            }
            else
            {
                // Nothing is read while the drive is not Configured. The public values stay as
                // they were until the deferred full refresh.
                _deferredRefresh = true;
                Log.Trace($"Investigation Point - Refresh was called on a DriveHealth instance whilst the associated drive was in the 'ConfigurationInProgress'. Is accessing menus / pars in this state valid?");
            }
        }

        /// <summary>
        /// Updates the shared health record of one slot. The alarm and trip sections rely on
        /// ActiveAlarms and ActiveTrip having been refreshed first, which is the order Refresh
        /// uses.
        /// </summary>
        private void RefreshSlot(ISlot slot, bool setModifiedFlag)
        {
            SlotDeviceHealth slotDeviceHealth = _slotDevicesHealth[slot.Number];

            if (slot.Device is not null)
            {
                slotDeviceHealth.IsEmpty = false;
                DeviceHealthDataLoader dataLoader;

                try
                {
                    // If the loader lookup throws, the slot is marked as an unknown device and
                    // none of its sections are read.
                    dataLoader = DeviceSupportProvider.DiagnosticsProvider.GetCachedDeviceHealthDataLoader(slot.Device);
                }
                catch
                {
                    // If unknown (such as for Modbus TCP) set slotDevicesHealth members to explain we can't tell status

                    slotDeviceHealth.SetUnknownSlotDevice();
                    return;
                }

                // Get the values from the module
                #region Alarm

                if (ActiveAlarms.FirstOrDefault(a => a.SlotNumber == slot.Number) is null)
                {
                    // A slot is checked for a module alarm only when the drive's alarm list
                    // contains an alarm for that slot number. Otherwise the slot alarm is cleared.
                    slotDeviceHealth.ActiveAlarm = null;
                }
                else if (dataLoader is not null && dataLoader.AlarmFlagsParameter is not null && dataLoader.AlarmFlags is not null)
                {
                    int menuNumber        = CalculateMenuNumber(dataLoader.AlarmFlagsParameter, slot.Device, _drive);
                    int parameterNumber   = dataLoader.AlarmFlagsParameter.ParameterNumber;

                    // Core references are read from the slot device. Option menu references are
                    // read through the drive, using the drive-side menu number from
                    // CalculateMenuNumber.
                    IParameter alarmParameter = (dataLoader.AlarmFlagsParameter.ParameterReferenceSlotMenuType == ParameterReferenceSlotMenuType.Core ? slot.Device : _drive)
                        .Parameter(menuNumber, parameterNumber);

                    if (alarmParameter is null || !alarmParameter.Visible)
                    {
                        // A missing or hidden parameter still shows a generic slot alarm, because
                        // the drive has already reported one for this slot.
                        slotDeviceHealth.ActiveAlarm = Alarm.SlotAlarm();
                    }
                    else
                    {
                        bool isAlarmFlags = dataLoader.AlarmFlagsParameter.ParameterReferenceType == ParameterReferenceType.AlarmFlags;
                        // Only the first decoded alarm is kept for the slot.
                        Alarm activeAlarm = GetAlarmsFromParameter(alarmParameter, dataLoader.AlarmFlags, isAlarmFlags, setModifiedFlag)
                            .FirstOrDefault();

                        if (activeAlarm is null)
                        {
                            slotDeviceHealth.ActiveAlarm = Alarm.SlotAlarm();
                            Log.Trace("Drive reported slot alarm but module slot alarm returned null");
                        }
                        else
                        {
                            slotDeviceHealth.ActiveAlarm = activeAlarm;
                        }
                    }
                }
                else
                {
                    slotDeviceHealth.ActiveAlarm = Alarm.SlotAlarm();
                }

                #endregion

                #region Trip

                // The slot's trip comes from the drive's active trip when that trip names this
                // slot. The sub-trip's id and texts are copied into a new TripEvent, and an
                // unknown slot trip is used when there is no sub-trip.
                if (ActiveTrip?.SlotNumber == slot.Number)
                {
                    ISubTripEvent subTrip = ActiveTrip.SubTrip;
                    if (subTrip is not null)
                    {
                        slotDeviceHealth.ActiveTrip = new TripEvent(subTrip.Id, false)
                        {
                            Caption = subTrip.Caption,
                            Display = subTrip.Display,
                            Suggestions = subTrip.Suggestions,
                            Summary = subTrip.Summary
                        };
                    }
                    else
                    {
                        slotDeviceHealth.ActiveTrip = TripEvent.NewUnknownSlotTripEvent();
                    }
                }
                else
                {
                    slotDeviceHealth.ActiveTrip = null;
                }

                #endregion

                #region Status

                // Remains null unless the module's status parameter resolves, is visible and the
                // loader has a status repository.
                Status status = null;

                if (dataLoader is not null && dataLoader.StatusFlagsParameter is not null && dataLoader.StatusFlags is not null)
                {
                    int menuNumber        = CalculateMenuNumber(dataLoader.StatusFlagsParameter, slot.Device, _drive);
                    int parameterNumber   = dataLoader.StatusFlagsParameter.ParameterNumber;

                    // For Core references the parameter is read from the slot device, otherwise
                    // through the drive, using the menu number computed for it.
                    IParameter statusFlagsParameter = (dataLoader.StatusFlagsParameter.ParameterReferenceSlotMenuType == ParameterReferenceSlotMenuType.Core ? slot.Device : _drive)
                        .Parameter(menuNumber, parameterNumber);
                    if (statusFlagsParameter is not null && statusFlagsParameter.Visible)
                    {
                        PValue statusFlagsParameterValue = statusFlagsParameter.Value;
                        if (setModifiedFlag)
                        {
                            statusFlagsParameter.ModifiedByUser = true;
                        }

                        Status statusFromStatusRepository = dataLoader.StatusFlags?.FirstOrDefault(s => s.Id == statusFlagsParameterValue.AsInt);
                        status = statusFromStatusRepository ?? Status.CreateUnknownStatus(statusFlagsParameterValue.AsInt);
                    }
                }

                // The trip and alarm fallbacks read the slot record's IsTripped and IsAlarmActive.
                // These were set just above, so these sections must stay in this order.
                if (status is not null)
                {
                    slotDeviceHealth.ActiveStatus = status;

                }
                else if (slotDeviceHealth.IsTripped)
                {
                    // Option is tripped but has no spcific trip reason available - map this for the module - mirrors the behaviour for 'drive'
                    slotDeviceHealth.ActiveStatus = Status.ActiveTrip;
                }
                else if (slotDeviceHealth.IsAlarmActive)
                {
                    slotDeviceHealth.ActiveStatus = Status.ActiveAlarm;
                }
                else
                {
                    slotDeviceHealth.ActiveStatus = Status.NoTripOrAlarm;
                }

                #endregion
            }
            else
            {
                // An empty slot is reset through SetEmpty, and no loader is consulted.
                slotDeviceHealth.SetEmpty();
            }
        }

        /// <summary>
        /// Slots with no device are ignored, so an empty slot needs no unhooking.
        /// </summary>
        private void SetSlotDeviceParameterChangedHandlers(ISlot slot, bool hook)
        {
            if (slot.Device is IDevice device)
            {
                SetSlotDeviceParameterChangedHandlers(device, hook);
            }
        }

        /// <summary>
        /// Sets property changed handlers to for a slot device so it can update the drive health with it's own health.
        /// </summary>
        /// <param name="slotDevice">The slot slotDevice to monitor.</param>
        /// <param name="hook">Whether to hook or unhook the property changed handlers.</param>
        private void SetSlotDeviceParameterChangedHandlers(IDevice slotDevice, bool hook)
        {
            // The alarm, status and trip log references are resolved against the slot device, and
            // only the first trip log entry's trip parameter is watched.
            IParameter alarmParam = slotDevice.GetAlarmParameter()?.ToParameter(slotDevice);
            // Each resolved parameter is hooked or unhooked independently. A device without an
            // alarm, status or trip reference simply skips that one.
            if (alarmParam is not null)
            {
                if (hook)
                {
                    alarmParam.PropertyChanged += OnSlotDeviceHealthParameterChanged;
                }
                else
                {
                    alarmParam.PropertyChanged -= OnSlotDeviceHealthParameterChanged;
                }
            }

            // Same for status parameter
            if (slotDevice.GetStatusParameter()?.ToParameter(slotDevice) is IParameter statusParam)
            {
                if (hook)
                {
                    statusParam.PropertyChanged += OnSlotDeviceHealthParameterChanged;
                }
                else
                {
                    statusParam.PropertyChanged -= OnSlotDeviceHealthParameterChanged;
                }
            }

            // Same for trip log parameter
            if (slotDevice.GetTripLogParameters()?.FirstOrDefault()?.Trip.ToParameter(slotDevice) is IParameter tripParam)
            {
                if (hook)
                {
                    tripParam.PropertyChanged += OnSlotDeviceHealthParameterChanged;
                }
                else
                {
                    tripParam.PropertyChanged -= OnSlotDeviceHealthParameterChanged;
                }
            }
        }

        /// <summary>
        /// Only removes handlers. The parameter fields keep their values, which SetMonitoring still
        /// uses afterwards.
        /// </summary>
        private void UnHookDriveHealthParameters()
        {
            if (_alarmFlagsParameter is not null)
            {
                _alarmFlagsParameter.PropertyChanged -= OnAlarmParameterChanged;
            }

            if (_statusFlagsParameter is not null)
            {
                _statusFlagsParameter.PropertyChanged -= OnStatusParametersChanged;
            }

            if (_tripMonitoringParameter is not null)
            {
                _tripMonitoringParameter.PropertyChanged -= OnTripLogParameterChanged;
            }

            if (_subTripMonitoringParameter is not null)
            {
                _subTripMonitoringParameter.PropertyChanged -= OnTripLogParameterChanged;
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Applies the same checks as CanClearActiveTrip and then calls the plugin's ClearTrip with
        /// the trip and sub-trip ids. It returns true only when that call returns boolean true, and
        /// it does not refresh any state itself.
        /// </summary>
        public bool ClearActiveTrip()
        {
            return ActiveTrip is not null && _drive.OnlineState == OnlineState.Online
                && DeviceSupportProvider.PluginProvider.MethodExists("ClearTrip", _drive)
                && DeviceSupportProvider.PluginProvider.Method("ClearTrip", _drive, ActiveTrip.Id, ActiveTrip.SubTrip?.Id) is bool result && result;
        }

        /// <summary>
        /// Clears the monitoring on parameters.
        /// </summary>
        public void ClearMonitoring() => SetMonitoring(false);

        public void Dispose()
        {
            // Disposing explicitly suppresses the finalizer, so Dispose(false) does not run again
            // later.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Refreshes all values from the drive/slots.
        /// </summary>
        public void Refresh() => Refresh(DriveHealthRefreshFlags.All);

        /// <summary>
        /// Sets whether to monitor specific monitor-able parameters.
        /// </summary>
        /// <param name="monitoringOn">If true then set all monitor-able parameters to be monitored.</param>
        public void SetMonitoring(bool monitoringOn)
        {
            // Passes this instance along with each call to turn monitoring on or off for the four
            // drive-level parameters. Unresolved parameters are skipped.
            _alarmFlagsParameter?.SetMonitoring(this, monitoringOn);
            _statusFlagsParameter?.SetMonitoring(this, monitoringOn);
            _tripMonitoringParameter?.SetMonitoring(this, monitoringOn);
            _subTripMonitoringParameter?.SetMonitoring(this, monitoringOn);
        }

        #endregion
    }
}
