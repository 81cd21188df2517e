using FenveZa.Common.DataObjects;
using FenveZa.Common.Monitors;
using FenveZa.ExtensionMethods;
using FenveZa.Parameters;
using FenveZa.Properties;
using FenveZa.PropertyCollection;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;

namespace FenveZa.DeviceSupport.Devices.Monitors.SyncStatus
{
    /// <summary>
    /// Defines the synchronization status of the <see cref="Device" /> this
    /// <see cref="IMonitor" /> belongs to.
    /// </summary>
    public sealed class SyncStatusMonitor : MonitorBase
    {
        /// <summary>
        /// A unique Guid <see cref="Guid"/> to identify this class.
        /// </summary>
        public static readonly Guid SyncStatusMonitorTypeGuid = new Guid("94c62e0c-33eb-4eca-a275-4d9945aa90a2");

        /// <summary>
        /// Older single sync time key, only removed, never read.
        /// </summary>
        private const string LastSyncPropertyKey_Legacy = "LastSync";
        private const string LastPoweredDownSyncPropertyKey = "LastPoweredDownSync";
        private const string LastPoweredUpSyncPropertyKey = "LastPoweredUpSync";

        private IPropertyCollection _deviceProperties;
        private IList<IParameter> _modifiedParameters;
        private HashSet<IParameter> _modifiedParametersHashSet;
        private SyncStatus _syncStatus;

        internal SyncStatusMonitor()
        {
            _modifiedParameters = new List<IParameter>(0);
            _modifiedParametersHashSet = new HashSet<IParameter>();
            _syncStatus = SyncStatus.NeverSynced;
        }

        #region Properties

        /// <summary>
        /// Looked up on each access, so it is only valid once the monitor is attached under a
        /// Device.
        /// </summary>
        private Device Device => this.FindParent<Device>();

        private IPropertyCollection DeviceProperties
        {
            get
            {
                // Cached after the first non-null lookup; a null result is retried next time.
                return _deviceProperties
                    ?? (_deviceProperties = Device.ValueProvider as IPropertyCollection);
            }
        }

        /// <summary>
        /// The time at which the device was last synchronized with a power down save file.
        /// </summary>
        public DateTime? LastPoweredDownSyncTime => GetLastSyncTime(poweredDown: true);

        /// <summary>
        /// The time at which the device was last synchronized with a power up save file.
        /// </summary>
        public DateTime? LastPoweredUpSyncTime => GetLastSyncTime(poweredDown: false);

        /// <summary>
        /// The time at which this device was last synchronized.
        /// </summary>
        public DateTime? LastSyncTime
        {
            get
            {
                // A missing time counts as earliest, so the later of the two wins; a tie returns
                // the powered-up time.
                return (LastPoweredDownSyncTime ?? DateTime.MinValue) > (LastPoweredUpSyncTime ?? DateTime.MinValue)
                    ? LastPoweredDownSyncTime
                    : LastPoweredUpSyncTime;
            }
        }

        /// <summary>
        /// Gets the parameters modified by the user.
        /// </summary>
        public IList<IParameter> ModifiedParameters
        {
            get
            {
                return _modifiedParameters;
            }

            private set
            {
                _modifiedParameters = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets the official name of the monitor.
        /// </summary>
        public override string Name => "Sync Status Monitor";

        /// <summary>
        /// Gets the device sync status.
        /// </summary>
        public SyncStatus SyncStatus
        {
            get
            {
                return _syncStatus;
            }

            private set
            {
                if (_syncStatus != value)
                {
                    _syncStatus = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Gets the type <see cref="Guid"/>. Use this <see cref="Guid"/> for all instances of this type.
        /// </summary>
        public override Guid TypeGuid => SyncStatusMonitorTypeGuid;

        #endregion

        private void Device_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only changes to the device's modified flag trigger a refresh.
            if (e.PropertyName == nameof(Device.IsModifiedByUser))
            {
                Refresh();
            }
        }

        private DateTime? GetLastSyncTime(bool poweredDown)
        {
            var lastSyncText = DeviceProperties?.GetPropertyValue(poweredDown
                ? LastPoweredDownSyncPropertyKey
                : LastPoweredUpSyncPropertyKey);
            // Stored times are parsed as UTC; an unparsable value or DateTime.MinValue counts as
            // no sync.
            if (lastSyncText != null
                    && DateTime.TryParse(lastSyncText,
                                         null,
                                         DateTimeStyles.AssumeUniversal,
                                         out DateTime lastSync)
                    && lastSync > DateTime.MinValue)
            {
                return lastSync;
            }
            return null;
        }

        protected override void OnParentSet()
        {
            // Subscription happens on every parent set and is never removed here.
            Device.PropertyChanged += Device_PropertyChanged;

            // If there is already a synchronization time stored on the device, then this device has been
            // synchronized, but we have no way of knowing if the device has been modified since then.
            // In practise, it is highly unlikely the device has NOT been altered since then, so just go to the
            // worst casse and say its not synced
            Refresh();
        }

        /// <summary>
        /// Called before refreshing.
        /// </summary>
        protected override void OnRefreshing()
        {
            var modifiedParams = new HashSet<IParameter>();
            // Probably don't need to update if no menus are modified
            // Also probably don't need to update if no items in menu are modified, but do that for completeness
            foreach (var menu in Device.Menus.Where(m => m.IsModifiedByUser))
            {
                foreach (var param in menu.Parameters.Where(p => p.ModifiedByUser))
                {
                    modifiedParams.Add(param);
                }
            }

            // The list is replaced only when the set changes, so listeners are not notified on
            // every refresh.
            if (!modifiedParams.SetEquals(_modifiedParametersHashSet))
            {
                _modifiedParametersHashSet = modifiedParams;
                ModifiedParameters = _modifiedParametersHashSet.ToList().AsReadOnly();
            }

            // Any modification wins over a stored sync time; without one, a never-stored time
            // gives NeverSynced.
            SyncStatus = _modifiedParametersHashSet.Any() || Device.IsModifiedByUser
                ? SyncStatus.Dirty
                : LastSyncTime is null
                ? SyncStatus.NeverSynced
                : SyncStatus.Clean;
            // Setting Idle stops MonitorBase.Refresh from turning the result into Invalid.
            MonitorStatus = MonitorStatus.Idle;
        }

        /// <summary>
        /// Clears the last sync time that was stored to this device .
        /// </summary>
        public void ClearLastSyncTime()
        {
            // Do the OnPropertyChanged only if the property has changed
            var lastPoweredDownUpdate = false;
            var lastPoweredUpUpdate = false;
            {
                // Times are read before removal so change events fire only for values that
                // existed.
                var lastPoweredDownSyncUtcTime = LastPoweredDownSyncTime;
                var lastPoweredUpSyncUtcTime = LastPoweredUpSyncTime;

                DeviceProperties?.RemoveProperty(LastPoweredDownSyncPropertyKey);
                DeviceProperties?.RemoveProperty(LastPoweredUpSyncPropertyKey);

                lastPoweredDownUpdate = lastPoweredDownSyncUtcTime.HasValue;
                lastPoweredUpUpdate = lastPoweredUpSyncUtcTime.HasValue;
            }
            if (lastPoweredDownUpdate)
            {
                OnPropertyChanged(nameof(LastPoweredDownSyncTime));
            }
            if (lastPoweredUpUpdate)
            {
                OnPropertyChanged(nameof(LastPoweredUpSyncTime));
            }
            if (lastPoweredDownUpdate || lastPoweredUpUpdate)
            {
                OnPropertyChanged(nameof(LastSyncTime));
            }
            // The modified flag is reset before refreshing, otherwise the refresh would still
            // report Dirty.
            Device.ResetModifiedByUser();
            Refresh();
        }

        /// <summary>
        /// Sets the last sync time for this device .
        /// </summary>
        /// <param name="poweredUp">
        /// Whether the device was powered on and in running mode when
        /// the data was written. <see langword="false" /> represents that the device was in powered down mode.
        /// </param>
        public void SetLastSyncTime(bool poweredUp)
        {
            // The stored time is the current time converted to UTC text, matching the UTC parse in
            // GetLastSyncTime.
            DeviceProperties?.SetProperty(poweredUp ? LastPoweredUpSyncPropertyKey : LastPoweredDownSyncPropertyKey,
                                          DateTime.Now.ToUtcString(),
                                          true);
            OnPropertyChanged(poweredUp ? nameof(LastPoweredUpSyncTime) : nameof(LastPoweredDownSyncTime));
            OnPropertyChanged(nameof(LastSyncTime));

            // Clean up legacy property value as its too generic
            DeviceProperties?.RemoveProperty(LastSyncPropertyKey_Legacy);

            Device.ResetModifiedByUser();
            Refresh();
        }
    }
}
