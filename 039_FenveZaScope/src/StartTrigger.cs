/*
 * Decides when something should start, in one of three modes: at once, at a set local time, or
 * when a series value crosses a threshold. Its settings are properties that raise PropertyChanged
 * only when a value actually changes. The caller calls Arm to clear the latch and the crossing
 * history, then calls Triggered for each new sample. Once Triggered returns true, it keeps
 * returning true until Arm is called again.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace FenveZa.Scope
{
    public class StartTrigger : INotifyPropertyChanged
    {
        /// <summary>
        /// TimeSpan.Parse reads this as hours:minutes:seconds, so choosing StartAtDateTime sets the
        /// start five minutes after the moment of the switch.
        /// </summary>
        private const string DefaultStartTimeDelay = "0:5:00";
        private double _lastSeriesValue;
        /// <summary>
        /// Stays false until the first sample after Arm, so no crossing is tested against a value
        /// left over from an earlier run.
        /// </summary>
        private bool _lastSeriesValueSet;
        private bool _triggerLatched;

        public StartTriggerMode TriggerMode
        {
            get => _triggerMode;
            set
            {
                // The early return stops a repeated assignment of the same mode from moving
                // StartDateTime again.
                if (value == _triggerMode) return;
                _triggerMode = value;
                if (value == StartTriggerMode.StartAtDateTime)
                {
                    StartDateTime = DateTime.Now + TimeSpan.Parse(DefaultStartTimeDelay);
                }

                OnPropertyChanged();
            }
        }

        /// <summary>
        /// True for series mode only when a series id is set, always true for date mode, and false
        /// for Continuous or any other mode.
        /// </summary>
        public bool Defined
        {
            get
            {
                var defined = false;
                if (TriggerMode == StartTriggerMode.StartOnSeriesValue)
                {
                    if (!(StartOnSeriesDataId == null))
                    {
                        defined = true;
                    }
                }
                else if (TriggerMode == StartTriggerMode.StartAtDateTime)
                {
                    var _ = StartDateTime;
                    defined = true;
                }

                return defined;
            }
        }

        public DateTime StartDateTime
        {
            get => _startDateTime;
            set
            {
                if (value.Equals(_startDateTime)) return;
                _startDateTime = value;
                OnPropertyChanged();
            }
        }

        public double StartOnSeriesValue
        {
            get => _startOnSeriesValue;
            set
            {
                if (value.Equals(_startOnSeriesValue)) return;
                _startOnSeriesValue = value;
                OnPropertyChanged();
            }
        }

        public bool StartOnSeriesRisingToValue
        {
            get => _startOnSeriesRisingToValue;
            set
            {
                if (value == _startOnSeriesRisingToValue) return;
                _startOnSeriesRisingToValue = value;
                OnPropertyChanged();
            }
        }

        public int SelectedChannelIndex
        {
            get => _selectedChannelIndex;
            set
            {
                if (value == _selectedChannelIndex) return;
                _selectedChannelIndex = value;
                OnPropertyChanged();
            }
        }

        private StartTriggerMode _triggerMode;

        public SeriesDataID StartOnSeriesDataId
        {
            get => _startOnSeriesDataId;
            set
            {
                if (Equals(value, _startOnSeriesDataId)) return;
                _startOnSeriesDataId = value;
                OnPropertyChanged();
            }
        }

        private DateTime _startDateTime;
        private double _startOnSeriesValue;
        private bool _startOnSeriesRisingToValue;
        private int _selectedChannelIndex;
        private SeriesDataID _startOnSeriesDataId;

        public event PropertyChangedEventHandler PropertyChanged;

        public void Arm()
        {
            _lastSeriesValueSet = false;
            _triggerLatched = false;
        }

        /// <summary>
        /// Reports the latch without evaluating a new sample, unlike Triggered.
        /// </summary>
        public bool Latched => _triggerLatched;

        public StartTrigger()
        {
            TriggerMode = StartTriggerMode.Continuous;
            // This one-minute start time is replaced by the five-minute default if the mode is
            // later switched to StartAtDateTime.
            StartDateTime = DateTime.Now.AddMinutes(1);
            StartOnSeriesDataId = null;
            StartOnSeriesValue = 1;
            StartOnSeriesRisingToValue = true;
        }

        /// <summary>
        /// Once the latch is set, the mode is no longer checked, and later samples return true
        /// without being examined.
        /// </summary>
        public bool Triggered(double seriesValue)
        {
            if (!_triggerLatched)
            {
                switch (TriggerMode)
                {
                    case StartTriggerMode.Continuous:
                        _triggerLatched = true;
                        break;
                    case StartTriggerMode.StartAtDateTime:
                        // seriesValue is ignored here. Each call compares the current local time,
                        // so the latch is set by the first call made at or after StartDateTime.
                        _triggerLatched = DateTime.Now >= StartDateTime;
                        break;
                    case StartTriggerMode.StartOnSeriesValue:
                        // A crossing needs two samples, so the first sample after Arm is only
                        // stored. For example, with threshold 1 and rising, a previous 0.8
                        // followed by 1.0 latches. A previous 1.0 followed by 1.2 does not,
                        // because the previous value was not below 1.
                        if (_lastSeriesValueSet)
                        {
                            if (StartOnSeriesRisingToValue)
                            {
                                _triggerLatched = _lastSeriesValue < StartOnSeriesValue &&
                                                  seriesValue >= StartOnSeriesValue;
                            }
                            else
                            {
                                // This is the falling mirror case. With threshold 1, a previous
                                // 1.3 followed by 1.0 latches, but a previous 1 followed by 0.5
                                // does not.
                                _triggerLatched = _lastSeriesValue > StartOnSeriesValue &&
                                                  seriesValue <= StartOnSeriesValue;
                            }
                        }
                        else
                        {
                            _lastSeriesValueSet = true;
                        }

                        // Stored even when no crossing occurred, so the next call tests the edge
                        // between this sample and the next one.
                        _lastSeriesValue = seriesValue;

                        break;
                }
            }

            return _triggerLatched;
        }

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Returns false and raises nothing when the values are equal under the default comparer.
        /// Otherwise it stores the value, notifies with the caller's property name, and returns
        /// true.
        /// </summary>
        protected bool SetField<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, value)) return false;
            field = value;
            OnPropertyChanged(propertyName);
            return true;
        }
    }
}
