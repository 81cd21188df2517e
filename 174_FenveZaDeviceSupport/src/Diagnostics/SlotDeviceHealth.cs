using System.ComponentModel;
using System.Runtime.CompilerServices;
using FenveZa.Common.Weak;
using FenveZa.DeviceSupport.Diagnostics.DriveStatus;
using FenveZa.Diagnostics;
using FenveZa.Diagnostics.Alarms;
using FenveZa.Diagnostics.DriveStatus;
using FenveZa.Diagnostics.Trips;

namespace FenveZa.DeviceSupport.Diagnostics
{
    /// <summary>
    /// A class to contain all information about a device's slot - its slot number and associated device health.
    /// </summary>
    /// <seealso cref="FenveZa.Diagnostics.ISlotDeviceHealth" />
    public class SlotDeviceHealth : ISlotDeviceHealth, System.IDisposable, INotifyPropertyChanged
    {
        private bool _isDisposed;
        /// <summary>
        /// PropertyChanged is backed by this manager instead of a delegate field, so raising it
        /// must go through HandleEvent.
        /// </summary>
        private readonly WeakEventManager _weakEventManager;

        internal SlotDeviceHealth(int slotNumber)
        {
            SlotNumber = slotNumber;
            _weakEventManager = new WeakEventManager();
            // A new slot counts as populated and not empty, with no trip or alarm, until one of
            // the Set methods says otherwise.
            ActiveStatus = Status.NoTripOrAlarm;
        }

        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            // Handlers are registered and raised under the event's name, which must match the key
            // used in OnPropertyChanged.
            add { _weakEventManager.AddEventHandler(value, nameof(PropertyChanged)); }
            remove { _weakEventManager.RemoveEventHandler(value, nameof(PropertyChanged)); }
        }

        /// <summary>
        /// The slot number. Slot 0 denotes the drive. Any slot above 0 denotes the corresponding slot on an option module.
        /// </summary>
        /// <value>
        /// The slot number.
        /// </value>
        public int SlotNumber { get; }

        /// <summary>
        /// Gets or sets the active alarm.
        /// Would be null if there is no active alarm for the device.
        /// </summary>
        /// <value>
        /// The active alarm.
        /// </value>
        public IAlarm ActiveAlarm { get; internal set; }

        /// <summary>
        /// Gets or sets the status of the device.
        /// </summary>
        /// <value>
        /// The active status.
        /// </value>
        public IStatus ActiveStatus { get; internal set; }

        /// <summary>
        /// Gets or sets the active trip.
        /// Would be null if there is no active trip for the device.
        /// </summary>
        /// <value>
        /// The active trip.
        /// </value>
        public ITripEvent ActiveTrip { get; internal set; }

        /// <summary>
        /// Gets a value indicating whether an <see cref="ActiveAlarm"/> is present on the device.
        /// </summary>
        /// <value>
        ///   <c>true</c> if an alarm is active; otherwise, <c>false</c>.
        /// </value>
        public bool IsAlarmActive => this.ActiveAlarm != null;

        /// <summary>
        /// Gets a value indicating whether this instance is empty.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is empty; otherwise, <c>false</c>.
        /// </value>
        public bool IsEmpty { get; internal set; }

        /// <summary>
        /// Gets a value indicating whether this instance is healthy
        /// - does not have any <see cref="ActiveTrip"/> or <see cref="ActiveAlarm"/> and
        /// its status <see cref="StatusSeverity"/> is <see cref="StatusSeverity.Normal"/>.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is healthy; otherwise, <c>false</c>.
        /// </value>
        public bool IsHealthy => !IsTripped && !IsAlarmActive && ActiveStatus.Severity == StatusSeverity.Normal;

        /// <summary>
        /// Gets a value indicating whether an <see cref="ActiveTrip"/> is present on the device.
        /// </summary>
        /// <value>
        ///   <c>true</c> if a trip is present; otherwise, <c>false</c>.
        /// </value>
        public bool IsTripped => this.ActiveTrip != null;

        /// <summary>
        /// Gets a value indicating the overall status of the device.
        /// </summary>
        /// <value>
        /// The overall status.
        /// </value>
        public OverallStatus OverallStatus => !IsHealthy ? IsTripped ? OverallStatus.Error : OverallStatus.Warning : OverallStatus.Ok;

        ~SlotDeviceHealth()
        {
            Dispose(false);
        }

        /// <summary>
        /// Clears the alarm and trip without raising PropertyChanged. The finalizer path only marks
        /// the object disposed.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!_isDisposed)
            {
                if (disposing)
                {
                    ActiveAlarm = null;
                    ActiveTrip = null;
                }

                _isDisposed = true;
            }
        }

        /// <summary>
        /// Raises the <see cref="PropertyChanged" /> event after a property value has changed.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        private void OnPropertyChanged([CallerMemberName]string propertyName = null)
        {
            _weakEventManager.HandleEvent(nameof(PropertyChanged), this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Notifies all object properties have changed.
        /// </summary>
        internal void NotifyAllProperties()
        {
            // The internal setters raise nothing, so callers must call this after changing state.
            // Computed properties such as IsHealthy and OverallStatus are raised too, because they
            // depend on the stored ones.
            OnPropertyChanged(nameof(ActiveAlarm));
            OnPropertyChanged(nameof(ActiveStatus));
            OnPropertyChanged(nameof(ActiveTrip));
            OnPropertyChanged(nameof(IsAlarmActive));
            OnPropertyChanged(nameof(IsEmpty));
            OnPropertyChanged(nameof(IsHealthy));
            OnPropertyChanged(nameof(IsTripped));
            OnPropertyChanged(nameof(OverallStatus));
        }

        /// <summary>
        /// Sets the slot as empty.
        /// </summary>
        internal void SetEmpty()
        {
            ActiveAlarm = null;
            ActiveStatus = Status.EmptySlot;
            ActiveTrip = null;
            // The slot is empty, but IsHealthy still depends on the severity of EmptySlot.
            IsEmpty = true;
            NotifyAllProperties();
        }

        /// <summary>
        /// Sets the device in the slot as unknown.
        /// </summary>
        internal void SetUnknownSlotDevice()
        {
            ActiveAlarm = null;
            ActiveStatus = Status.UnknownSlotDevice;
            ActiveTrip = null;
            // An unknown device is flagged as empty just like an empty slot. Only the status
            // differs.
            IsEmpty = true;
            NotifyAllProperties();
        }

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }
    }
}
