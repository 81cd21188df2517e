using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using FenveZa.Common;
using FenveZa.Common.Collections;
using FenveZa.Diagnostics;
using FenveZa.Diagnostics.Trips;


namespace FenveZa.DeviceSupport.Diagnostics.Trips
{
    /// <summary>
    /// A trip event.
    /// </summary>
    /// <seealso cref="FenveZa.DeviceSupport.Diagnostics.Trips.TripBase" />
    /// <seealso cref="FenveZa.Diagnostics.Trips.ITripEvent" />
    /// <seealso cref="System.ComponentModel.INotifyPropertyChanged" />
    [DebuggerDisplay("{Id}: {Caption}")]
    public sealed class TripEvent : TripBase, ITripEvent
    {
        #region Fields

        /// <summary>
        /// Stands in for null so two null dates compare equal and do not raise a change
        /// notification.
        /// </summary>
        private readonly DateTime _nullDateTime = new DateTime();
        private DateTime? _dateTime;
        private int _id;
        private bool _isDateTimeFromRtc;
        private int _slotNumber;
        private ISubTripEvent _subTrip;

        #endregion Fields

        #region Constructors

        internal TripEvent(int id, bool isHistorical)
        {
            Id = id;
            IsHistorical = isHistorical;
        }

        #endregion Constructors

        #region Events

        /// <summary>
        /// Occurs when [trip updated].
        /// </summary>
        public event EventHandler TripUpdated;

        #endregion Events

        #region Properties

        internal bool IsHistorical { get; private set; }

        /// <summary>
        /// Gets the date time of the trip.
        /// </summary>
        /// <value>
        /// The date time.
        /// </value>
        public DateTime? DateTime
        {
            get
            {
                return _dateTime;
            }

            internal set
            {
                // Null and default(DateTime) are treated as the same value here, so changing
                // between them raises no notification.
                if (System.DateTime.Compare(_dateTime ?? _nullDateTime, value ?? _nullDateTime) == 0)
                {
                    return;
                }

                _dateTime = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets the identifier.
        /// </summary>
        /// <value>
        /// The identifier.
        /// </value>
        public int Id
        {
            get
            {
                return _id;
            }

            private set
            {
                if (_id == value)
                {
                    return;
                }

                _id = value;
                // IsEmpty and IsUnknown are derived from the identifier, so their bindings must be
                // told when it changes.
                OnPropertyChanged();
                OnPropertyChanged(nameof(IsEmpty));
                OnPropertyChanged(nameof(IsUnknown));
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is an active trip.
        /// </summary>
        /// <value>
        /// <see langword="true" /> if this instance is an active trip; otherwise, <see langword="false" />.
        /// </value>
        public bool IsActiveTrip => !IsHistorical;

        /// <summary>
        /// Gets a value indicating whether this instance is date time from an RTC.
        /// </summary>
        /// <value>
        /// <see langword="true" /> if this instance is date time from RTC; otherwise, <see langword="false" />.
        /// </value>
        public bool IsDateTimeFromRtc
        {
            get
            {
                return _isDateTimeFromRtc;
            }

            internal set
            {
                if (_isDateTimeFromRtc == value)
                {
                    return;
                }

                _isDateTimeFromRtc = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is an empty trip event.
        /// </summary>
        /// <value>
        /// <see langword="true" /> if this instance is empty; otherwise, <see langword="false" />.
        /// </value>
        public bool IsEmpty => _id == 0;

        /// <summary>
        /// Gets a value indicating whether this instance is an unknown trip or sub trip event.
        /// </summary>
        /// <value>
        /// <see langword="true" /> if this instance is an unknown trip event; otherwise, <see langword="false" />.
        /// </value>
        public bool IsUnknown => _id == -1;

        /// <summary>
        /// Gets the slot number.
        /// </summary>
        /// <value>
        /// The slot number.
        /// </value>
        public int SlotNumber
        {
            get
            {
                return _slotNumber;
            }

            internal set
            {
                if (_slotNumber == value)
                {
                    return;
                }

                _slotNumber = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets the sub trip.
        /// </summary>
        /// <value>
        /// The sub trip.
        /// </value>
        public ISubTripEvent SubTrip
        {
            get
            {
                return _subTrip;
            }

            internal set
            {
                if (Equals(_subTrip, value))
                {
                    return;
                }

                _subTrip = value;
                OnPropertyChanged();
            }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Creates a new instance of <see cref="TripEvent" /> to display when there is an error on the drive preventing the acknowldegment of the sterrtup logs
        /// </summary>
        /// <value>
        /// A new instance of <see cref="TripEvent" />
        /// </value>
        internal static TripEvent NewUnknownSlotTripEvent()
        {
            // -1 is the identifier IsUnknown checks for.
            return new TripEvent(-1, false)
            {
                Caption = "Unknown error"
            };
        }

        /// <summary>
        /// Copies every field from the new event and then raises TripUpdated once, after all
        /// property notifications.
        /// </summary>
        internal void Update(ITripEvent newTripEvent)
        {
            Caption = newTripEvent.Caption;
            Display = newTripEvent.Display;
            Suggestions = newTripEvent.Suggestions;
            Summary = newTripEvent.Summary;
            DateTime = newTripEvent.DateTime;
            Id = newTripEvent.Id;
            IsDateTimeFromRtc = newTripEvent.IsDateTimeFromRtc;
            // IsHistorical has no notifying setter, so IsActiveTrip is announced by hand below.
            IsHistorical = !newTripEvent.IsActiveTrip;
            SlotNumber = newTripEvent.SlotNumber;
            SubTrip = newTripEvent.SubTrip;
            OnPropertyChanged(nameof(IsActiveTrip));
            OnTripUpdated();
        }

        /// <summary>
        /// Produces a human-readable light-weight description of this instance.
        /// </summary>
        /// <returns>
        /// A human-readable light-weight description of this instance.
        /// </returns>
        public override string ToString()
        {
            return Caption ?? string.Empty;
        }

        /// <summary>
        /// Called when [trip updated].
        /// </summary>
        private void OnTripUpdated()
        {
            TripUpdated?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Identifier 0 makes IsEmpty true; the event is flagged historical because it represents
        /// an unused log position.
        /// </summary>
        public static TripEvent NewEmptyTripEvent()
        {
            return new TripEvent(0, true)
            {
                Caption = "None",
                Summary = $"No trip stored in this position in the trip log."
            };
        }

        #endregion Methods
    }
}
