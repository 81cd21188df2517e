/*
 * DriveTripLog keeps a fixed-size array of trip events, one for each trip-flags entry that the
 * data loader supplies, and keeps those events in step with drive parameters. If the loader has
 * entries, Initialise resolves each entry's trip parameter, and also its subtrip, date and time
 * parameters when any entry has a subtrip. It then subscribes to their PropertyChanged events,
 * fills the array with empty events and calls Refresh. Refresh reads the slots in order and blanks
 * every slot after the first empty one, while a Value change updates only the matching slot.
 * Dispose turns monitoring off, unsubscribes the handlers and clears the lists.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using FenveZa.Common.Devices;
using FenveZa.DeviceSupport.Diagnostics;
using FenveZa.Diagnostics;
using FenveZa.Diagnostics.Trips;
using FenveZa.Devices;
using FenveZa.Parameters;

namespace FenveZa.DeviceSupport.Diagnostics
{
    /// <summary>
    /// A class to represent a storage for the drive trips. It can enable monitoring for all trip-related
    /// parameters as well as process and convert all the trip-related parameter values
    /// to the formats defined by the <see cref="IDeviceHealth"/> interface.
    /// </summary>
    /// <seealso cref="IDriveTripLog" />
    public sealed class DriveTripLog : IDriveTripLog, IDisposable
    {
        private IDevice _drive;
        /// <summary>
        /// Index i in this list matches _tripLog[i] and _tripParameters[i]. The list stays null
        /// when the loader has no trip-flag entries, which is why Refresh counts it with ?? 0.
        /// </summary>
        private IList<FenveZa.DeviceSupport.Diagnostics.Trips.TripEventParameters> _tripFlagsTripEventParameters; // trips stored as trip flags
        private IList<IParameter> _tripParameters;
        private IList<IParameter> _subtripParameters;
        private IList<IParameter> _tripTimeParameters;
        /// <summary>
        /// Set in Initialise when any entry has a subtrip. Dispose checks it to decide whether the
        /// subtrip, time and date parameters need unsubscribing.
        /// </summary>
        private bool _hasFullTripData;
        private DeviceHealthDataLoader _dataLoader;

        /// <summary>
        /// Initializes a new instance of the <see cref="DriveTripLog"/> class.
        /// </summary>
        /// <param name="dataLoader">The data loader.</param>
        /// <param name="drive">The drive device.</param>
        internal DriveTripLog(DeviceHealthDataLoader dataLoader, IDevice drive)
        {
            _dataLoader = dataLoader;
            _tripParameters = new List<IParameter>();
            _subtripParameters = new List<IParameter>();
            _tripTimeParameters = new List<IParameter>();
            this._drive = drive;
            // With no entries, Initialise never runs, so TripLog stays empty and the three
            // parameter lists stay empty, and Refresh and SetMonitoring do nothing.
            if (this._dataLoader.TripFlagsParameters != null && this._dataLoader.TripFlagsParameters.Count > 0)
            {
                // ToList builds a new list, so the Clear in Dispose empties this copy and not the
                // loader's collection.
                this._tripFlagsTripEventParameters = this._dataLoader.TripFlagsParameters.ToList();
                this.Initialise();
            }
        }

        /// <summary>
        /// Gets the trip log.
        /// </summary>
        /// <value>
        /// The trip log.
        /// </value>
        public ITripEvent[] TripLog { get { return _tripLog; } }
        /// <summary>
        /// Starts as an empty array, so TripLog is never null even when there are no trip entries.
        /// </summary>
        private ITripEvent[] _tripLog = Array.Empty<ITripEvent>();

        /// <summary>
        /// Refreshes this instance.
        /// </summary>
        public void Refresh()
        {
            // Becomes true at the first slot with no trip. After that, every later slot is blanked
            // without asking the drive. Example with four entries: if slots 0 and 1 return ids 5
            // and 7 and slot 2 returns null, then slot 2 is blanked and slot 3 is blanked without
            // being read.
            bool readMoreTrips = false;
            for (int i = 0; i < (_tripFlagsTripEventParameters?.Count ?? 0); i++)
            {
                if (readMoreTrips)
                {
                    // Only slots that are not already empty (Id 0) are reset, which avoids a
                    // needless Update.
                    if (_tripLog[i].Id != 0)
                    {
                        ((Trips.TripEvent)_tripLog[i]).Update(Trips.TripEvent.NewEmptyTripEvent());
                    }
                    continue;
                }

                var isConnected = _drive.OnlineState == OnlineState.Connected;
                var tripData = DriveHealthHelper.GetTripFromParameter(_tripFlagsTripEventParameters[i], isConnected, _drive, _dataLoader);
                // The lifted comparison is false both for a null result and for an Id of zero or
                // less, so both cases count as the end of the log.
                if (tripData?.Id > 0)
                {
                    ((Trips.TripEvent)_tripLog[i]).Update(tripData);
                }
                else
                {
                    if (_tripLog[i].Id != 0)
                    {
                        ((Trips.TripEvent)_tripLog[i]).Update(Trips.TripEvent.NewEmptyTripEvent());
                    }
                    readMoreTrips = true;
                }
            }
        }

        /// <summary>
        /// Sets whether to enable or disable monitoring of the trip log parameters.
        /// </summary>
        /// <param name="on"><c>true</c> if we need to start monitoring, <c>false</c> - to stop.</param>
        public void SetMonitoring(bool on)
        {
            // Trip parameters are never null, because Initialise throws otherwise. The subtrip and
            // time lists can hold nulls for entries that lack those parts, hence the ?. calls
            // below.
            foreach (var parameter in _tripParameters)
            {
                parameter.SetMonitoring(this, on);
            }
            foreach (var subtripParameter in _subtripParameters)
            {
                subtripParameter?.SetMonitoring(this, on);
            }
            foreach (var tripTimeParameter in _tripTimeParameters)
            {
                tripTimeParameter?.SetMonitoring(this, on);
            }
        }

        /// <summary>
        /// A linear search that matches the number against each entry's trip, subtrip, time and
        /// date parameters. It returns the first matching entry with its index, or null with -1.
        /// Trip is dereferenced directly, so every entry must have one.
        /// </summary>
        private FenveZa.DeviceSupport.Diagnostics.Trips.TripEventParameters GetTripEventParametersFromParameter(int parameterNumber, out int tripLogIndex)
        {
            for (var i = 0; i < _tripFlagsTripEventParameters.Count; i++)
            {
                if (_tripFlagsTripEventParameters[i].Trip.ParameterNumber == parameterNumber ||
                    _tripFlagsTripEventParameters[i].SubTrip?.ParameterNumber == parameterNumber ||
                    _tripFlagsTripEventParameters[i].Time?.ParameterNumber == parameterNumber ||
                    _tripFlagsTripEventParameters[i].Date?.ParameterNumber == parameterNumber)
                {
                    tripLogIndex = i;
                    return _tripFlagsTripEventParameters[i];
                }
            }

            tripLogIndex = -1;
            return null;
        }

        private void Initialise()
        {
            var tripCount = this._tripFlagsTripEventParameters.Count;
            // The array length is fixed here. Later updates change these event objects in place
            // through Update and never swap the array elements.
            this._tripLog = new ITripEvent[tripCount];

            // get list of trip parameters
            for (var i = 0; i < tripCount; ++i)
            {
                var parameter = _tripFlagsTripEventParameters[i].Trip.ToParameter(_drive);
                if (parameter == null)
                {
                    // A trip parameter that cannot be resolved aborts construction.
                    throw new InvalidOperationException($"Invalid data for option - trip flags parameter {i} cannot be null.");
                }
                this._tripParameters.Add(parameter);

                // Each slot starts as an empty event object that later updates modify in place.
                this._tripLog[i] = Trips.TripEvent.NewEmptyTripEvent();
            }

            // register for Value changed for each parameter
            foreach (var parameter in _tripParameters)
            {
                parameter.PropertyChanged += this.OnTripParameterPropertyChanged;
            }

            // Full mode turns on when any entry has a subtrip. Entries without a part still give a
            // null element, so all the lists stay aligned by index.
            if (this._tripFlagsTripEventParameters.Any(p => p.SubTrip != null))
            {
                _hasFullTripData = true;

                // have full data, so create full trip parameters
                // sub trips
                this._subtripParameters = this._tripFlagsTripEventParameters
                    .Select(t => t.SubTrip?.ToParameter(_drive)).ToList();
                // date
                var dateParameters = this._tripFlagsTripEventParameters
                    .Select(t => t.Date?.ToParameter(_drive)).ToArray();
                // time
                this._tripTimeParameters = this._tripFlagsTripEventParameters
                    .Select(t => t.Time?.ToParameter(_drive)).ToList();

                // check we have equal parameters
                if (dateParameters.Length != this._tripLog.Length
                    || this._subtripParameters.Count != this._tripLog.Length
                    || this._tripTimeParameters.Count != this._tripLog.Length)
                {
                    // The loop below and Dispose both index all of these collections by trip-log
                    // position, so they must have matching lengths.
                    throw new InvalidOperationException("Invalid trip log parameters - all collections should be same length.");
                }

                // listen for changes
                for (var i = 0; i < this._tripLog.Length; ++i)
                {
                    if (this._subtripParameters[i] != null)
                    {
                        this._subtripParameters[i].PropertyChanged += this.OnTripParameterPropertyChanged;
                    }
                    if (dateParameters[i] != null)
                    {
                        dateParameters[i].PropertyChanged += this.OnTripParameterPropertyChanged;
                    }
                    if (this._tripTimeParameters[i] != null)
                    {
                        this._tripTimeParameters[i].PropertyChanged += this.OnTripParameterPropertyChanged;
                    }
                }
            }
            else
            {
                _hasFullTripData = false;
            }

            // Runs after the subscriptions are in place to load the current trips.
            this.Refresh();
        }

        private void OnTripParameterPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Reacts only to Value changes raised by an IParameter, and ignores other property
            // names.
            if (e.PropertyName == nameof(IParameter.Value) && sender is IParameter parameter)
            {
                // A value with a bad status is ignored, so the slot keeps its previous event.
                if (parameter.Value.StatusOk)
                {
                    // The parameter number locates both the entry and the slot index to update.
                    var tripParameters = GetTripEventParametersFromParameter(parameter.Number, out int tripLogIndex);
                    if (tripParameters != null)
                    {
                        // Always passes connected as true, unlike Refresh. A null result blanks
                        // only this slot, and later slots are left untouched.
                        var tripData = FenveZa.DeviceSupport.Diagnostics.DriveHealthHelper.GetTripFromParameter(tripParameters, true, _drive, _dataLoader);
                        ((Trips.TripEvent)this._tripLog[tripLogIndex]).Update(tripData ?? Trips.TripEvent.NewEmptyTripEvent());
                    }
                }
            }
        }

        private bool _isDisposed;

        /// <summary>
        /// The finalizer path only sets the flag. Handler removal and list clearing happen only
        /// when Dispose() is called directly.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (this._isDisposed)
            {
                return;
            }

            if (disposing)
            {
                // dispose all managed resources
                this.SetMonitoring(false);

                // Handlers are removed after monitoring is switched off.
                foreach (var parameter in _tripParameters)
                {
                    parameter.PropertyChanged -= this.OnTripParameterPropertyChanged;
                }

                if (this._hasFullTripData)
                {
                    // No field holds the date parameters, so they are resolved again from the
                    // entries here to remove their handlers.
                    var dateParameters = this._tripFlagsTripEventParameters
                        .Select(t => t.Date?.ToParameter(_drive)).ToArray();
                    for (var i = 0; i < this._tripLog.Length; ++i)
                    {
                        if (this._subtripParameters[i] != null)
                        {
                            this._subtripParameters[i].PropertyChanged -= this.OnTripParameterPropertyChanged;
                        }
                        if (this._tripTimeParameters[i] != null)
                        {
                            this._tripTimeParameters[i].PropertyChanged -= this.OnTripParameterPropertyChanged;
                        }
                        if (dateParameters[i] != null)
                        {
                            dateParameters[i].PropertyChanged -= this.OnTripParameterPropertyChanged;
                        }
                    }
                }

                this._tripParameters.Clear();
                this._subtripParameters.Clear();
                this._tripTimeParameters.Clear();
                // The ?. is needed because this list is null when the loader had no trip-flag
                // entries.
                this._tripFlagsTripEventParameters?.Clear();
            }

            this._isDisposed = true;
        }

        ~DriveTripLog()
        {
            Dispose(false);
        }

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // The managed cleanup is already done, so the finalizer does not need to run.
            GC.SuppressFinalize(this);
        }
    }
}
