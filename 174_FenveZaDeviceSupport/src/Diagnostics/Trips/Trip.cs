using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Collections.ObjectModel;
using System.Composition;
using System.Diagnostics;
using System.Linq;
using FenveZa.DeviceSupport.Devices;

namespace FenveZa.DeviceSupport.Diagnostics.Trips
{
    /// <summary>
    /// A trip, which may have a number of subtrips.
    /// </summary>
    [DebuggerDisplay("{Id}: {Caption}")]
    public sealed class Trip : TripBase
    {
        #region Fields

        /// <summary>
        /// The subtrips for this trip, which could include both slot specific and variable specific trips.
        /// </summary>
        private readonly IDictionary<string, SubTrip> _subTrips;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="Trip"/> class.
        /// </summary>
        private Trip()
        {
            // Keys are sub trip identifiers; AddSubTrip throws on a duplicate key, so each
            // identifier can be added once per trip.
            _subTrips = new Dictionary<string, SubTrip>();
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Gets a value indicating whether this <see cref="Trip"/> has a slot specific sub trip.
        /// </summary>
        /// <value>
        /// <see langword="true"/> if this instance has a slot specific sub trip; otherwise, <see langword="false"/>.
        /// </value>
        public bool HasSlotSpecificSubTrip => _subTrips.Count == 1 && _subTrips.First().Value.Id.StartsWith("[SlotTrip");

        /// <summary>
        /// Gets a value indicating whether this instance has sub trips.
        /// </summary>
        /// If the List is empty we know the trip was there but has no subtrips associated.
        /// This can happen on drive communication failure for example.
        /// <value>
        /// <see langword="true"/> if this instance has sub trips; otherwise, <see langword="false"/>.
        /// </value>
        public bool HasSubTrips => _subTrips.Count > 0;

        /// <summary>
        /// Gets the identifier of the trip.
        /// </summary>
        /// <value>
        /// The identifier.
        /// </value>
        public int Id { get; internal set; }

        /// <summary>
        /// Gets the subtrips.
        /// </summary>
        /// <value>
        /// The subtrips.
        /// </value>
        public IReadOnlyDictionary<string, SubTrip> SubTrips => new ReadOnlyDictionary<string, SubTrip>(_subTrips);

        /// <summary>
        /// Gets the sub trip slot.
        /// </summary>
        /// <value>
        /// The sub trip slot, returns 0 to indicate this is a variable or drive specific trip,
        /// -1 if the sub trip slot cannot be work out or the actual slot for the sub trip.
        /// </value>
        public int SubTripSlot
        {
            get
            {
                if (HasSlotSpecificSubTrip)
                {
                    // For an identifier such as "[SlotTrip 3]" this takes the text after the first
                    // space and before the closing bracket, giving 3. An identifier with no space
                    // throws an index exception here rather than returning -1.
                    if (int.TryParse(_subTrips.First().Value.Id.Split(' ')[1].Split(']')[0], out var slot))
                    {
                        return slot;
                    }

                    // The identifier looked slot specific but the slot text was not an integer.
                    return -1;
                }
                
                // Zero covers both no sub trips and more than one, since HasSlotSpecificSubTrip
                // needs exactly one.
                return 0;
            }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Adds the sub trip.
        /// </summary>
        /// <param name="subTripId">The identifier of the sub trip.</param>
        /// <param name="subTrip">The sub trip to add.</param>
        internal void AddSubTrip(string subTripId, SubTrip subTrip)
        {
            // Throws if subTripId is already present.
            _subTrips.Add(subTripId, subTrip);
        }

        /// <summary>
        /// Creates an instance of the <see cref="Trip"/> class from an <see cref="InternalTrip"/>.
        /// </summary>
        /// <param name="internalTrip">The internal trip.</param>
        /// <returns>A <see cref="Trip"/> instance.</returns>
        internal static Trip FromInternalTrip(InternalTrip internalTrip)
        {
            // int.Parse throws if the internal identifier is not an integer, so the database
            // identifier must be numeric.
            return new Trip
            {
                Caption = internalTrip.Caption,
                Display = internalTrip.Display,
                Id = int.Parse(internalTrip.Id),
                Suggestions = internalTrip.Suggestions,
                Summary = internalTrip.Summary
            };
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
        /// Returns an unknown trip.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <returns>A <see cref="Trip"/></returns>
        public static Trip Unknown(int id)
        {
            // D3 pads to three digits, so id 7 gives "E007"; ids of four or more digits are not
            // truncated.
            return new Trip
            {
                Id = id,
                Caption = $"E{id:D3}",
                Summary = $"Unknown error E{id:D3}"
            };
        }
        #endregion Methods
    }
}
