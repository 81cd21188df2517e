/*
 * Decides when a scope plot should stop, in one of three modes: never, after the plot has run for
 * a set time, or when a chosen series crosses a threshold in a chosen direction. The settings
 * raise PropertyChanged only when their value really changes, so they can be bound to a view.
 * Callers call Arm to reset detection, then pass each new plot time and sample to Triggered.
 * Triggered latches true once the condition is met and keeps returning true until the next Arm.
 * Defined tells whether the current mode has enough setup to ever fire.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using FenveZa.Common;

namespace FenveZa.Scope
{
    public class StopTrigger : INotifyPropertyChanged
    {
        /// <summary>
        /// Previous sample seen by Triggered, used to detect a crossing; it is only meaningful once
        /// _LastSeriesValueSet is true.
        /// </summary>
        double _LastSeriesValue = 0;
        bool _LastSeriesValueSet = false;
        /// <summary>
        /// Once true, Triggered skips all checks and returns true until Arm clears it.
        /// </summary>
        bool _TriggerLatched = false;

        public event PropertyChangedEventHandler PropertyChanged;

        StopTriggerMode _triggerMode;
        public StopTriggerMode TriggerMode
        {
            get
            {
                return _triggerMode;
            }
            set
            {
                if (value == _triggerMode)
                {
                    return;
                }
                _triggerMode = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// StopOnSeriesValue needs a series ID before it counts as defined; DoNotStop and any other
        /// mode give false.
        /// </summary>
        public bool Defined
        {
            get
            {
                bool result = false;

                switch (TriggerMode)
                {
                    case StopTriggerMode.StopOnSeriesValue:
                        if (StopOnSeriesDataID != null)
                        {
                            result = true;
                        }
                        break;
                    case StopTriggerMode.StopAfterDuration:
                        result = true;
                        break;
                }
                return result;
            }
        }

        TimeSpan _stopAfterDuration;
        public TimeSpan StopAfterDuration
        {
            get
            {
                return _stopAfterDuration;
            }
            set
            {
                if (value.Equals(_stopAfterDuration))
                {
                    return;
                }
                _stopAfterDuration = value;
                OnPropertyChanged();
                // StopAfterDurationSeconds is derived from the same field, so its listeners are
                // told as well.
                OnPropertyChanged(nameof(StopAfterDurationSeconds));
            }
        }

        public double StopAfterDurationSeconds
        {
            get
            {
                return _stopAfterDuration.TotalSeconds;
            }
            set
            {
                if (value == _stopAfterDuration.TotalSeconds)
                {
                    return;
                }
                // Going through StopAfterDuration gives both change notifications; for example,
                // 2.5 becomes a TimeSpan of 2.5 seconds.
                StopAfterDuration = TimeSpan.FromSeconds(value);
            }
        }

        double _stopOnSeriesValue;
        public double StopOnSeriesValue
        {
            get
            {
                return _stopOnSeriesValue;
            }
            set
            {
                if (value.Equals(_stopOnSeriesValue))
                {
                    return;
                }
                _stopOnSeriesValue = value;
                OnPropertyChanged();
            }
        }

        bool _stopOnSeriesRisingToValue;
        public bool StopOnSeriesRisingToValue
        {
            get
            {
                return _stopOnSeriesRisingToValue;
            }
            set
            {
                if (value == _stopOnSeriesRisingToValue)
                {
                    return;
                }
                _stopOnSeriesRisingToValue = value;
                OnPropertyChanged();
            }
        }

        int _selectedChannelIndex;
        public int SelectedChannelIndex
        {
            get
            {
                return _selectedChannelIndex;
            }
            set
            {
                if (value == _selectedChannelIndex)
                {
                    return;
                }
                _selectedChannelIndex = value;
                OnPropertyChanged();
            }
        }

        SeriesDataID _stopOnSeriesDataId;
        public SeriesDataID StopOnSeriesDataID
        {
            get
            {
                return _stopOnSeriesDataId;
            }
            set
            {
                // object.Equals copes with null on either side, so clearing or setting the ID from
                // null works without a special case.
                if (object.Equals(value, _stopOnSeriesDataId))
                {
                    return;
                }
                _stopOnSeriesDataId = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Clearing the stored sample as well as the latch means a crossing can only be found from
        /// two samples taken after arming.
        /// </summary>
        public void Arm()
        {
            _LastSeriesValueSet = false;
            _TriggerLatched = false;
        }

        public bool Latched
        {
            get { return _TriggerLatched; }
        }


        #region constructors
        /// <summary>
        /// No handler can be attached yet, so these assignments raise no visible events. The null,
        /// 0 and false values match the field defaults and change nothing.
        /// </summary>
        public StopTrigger()
        {
            TriggerMode = StopTriggerMode.DoNotStop;
            StopAfterDuration = TimeSpan.FromSeconds(5);
            StopOnSeriesDataID = null;
            StopOnSeriesValue = 0;
            StopOnSeriesRisingToValue = false;
        }

        #endregion region constructors


        /// <summary>
        /// PlotDuration is in milliseconds and is divided by 1000 to compare with the duration in
        /// seconds. With a 5 s duration, 4999 gives false and 5000 latches. SeriesValue is ignored
        /// in that mode.
        /// </summary>
        public bool Triggered(double PlotDuration, double SeriesValue)
        { // plot duration expressed in milliseconds
            if (!_TriggerLatched)
            {
                switch (TriggerMode)
                {
                    case StopTriggerMode.DoNotStop:
                        _TriggerLatched = false;
                        break;

                    case StopTriggerMode.StopAfterDuration:
                        double dur = StopAfterDuration.TotalSeconds;
                        _TriggerLatched = (PlotDuration / 1000) >= dur;
                        break;

                    // The first sample after Arm is only stored. For a rising trigger at 10, a
                    // step from 9.5 to 10 latches, but a step from 10 to 11 does not, because the
                    // earlier sample must be strictly below the threshold. A series that starts
                    // exactly on the threshold therefore has to leave it and come back before the
                    // trigger fires.
                    case StopTriggerMode.StopOnSeriesValue:
                        // wait for two samples to be loaded before 
                        // assuming we can detect crossing
                        if (_LastSeriesValueSet)
                        {
                            // looking for a crossing of the trigger point
                            if (StopOnSeriesRisingToValue)
                            {
                                _TriggerLatched = ((_LastSeriesValue < StopOnSeriesValue) && (SeriesValue >= StopOnSeriesValue));
                            }
                            else
                            {
                                _TriggerLatched = ((_LastSeriesValue > StopOnSeriesValue) && (SeriesValue <= StopOnSeriesValue));
                            }
                        }
                        else
                        {
                            _LastSeriesValueSet = true;
                        }

                        // The current sample becomes the previous one for the next call, but only
                        // while the trigger is unlatched.
                        _LastSeriesValue = SeriesValue;
                        break;
                }
            }
            // In DoNotStop mode this stays false, because nothing in that case ever sets the
            // latch.
            return _TriggerLatched;
        }

        #region private utility functions

        /// <summary>
        /// Helper for setting backing fields and automatically wiring to PropertyChanged event.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="field">Backing field.</param>
        /// <param name="value">The value for the backing field.</param>
        /// <param name="propertyName">Name of the property used to notify listeners.  This
        /// value is optional and can be provided automatically when invoked from compilers
        /// that support <see cref="CallerMemberNameAttribute"/>.</param>
        /// <returns>True if the value was changed, false if the existing value matched the
        /// desired value.</returns>
        protected bool SetField<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, value)) return false;
            field = value;
            OnPropertyChanged(propertyName);
            return true;
        }

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // If no handler is attached, the null-conditional call does nothing. CallerMemberName
            // fills in the calling property's name when no name is passed.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion private utility functions
    }
}
