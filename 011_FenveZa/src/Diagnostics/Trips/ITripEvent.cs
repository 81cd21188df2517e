using System;
using System.ComponentModel;

namespace FenveZa.Diagnostics.Trips
{
    /// <summary>
    /// A trip, active or from the trip log, with its time and sub trip.
    /// </summary>
    public interface ITripEvent : IHealthElement, INotifyPropertyChanged
    {
        event EventHandler TripUpdated;

        DateTime? DateTime { get; }

        int Id { get; }

        bool IsActiveTrip { get; }

        bool IsDateTimeFromRtc { get; }

        bool IsEmpty { get; }

        bool IsUnknown { get; }

        int SlotNumber { get; }

        ISubTripEvent SubTrip { get; }
    }
}
