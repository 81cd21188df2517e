using FenveZa.Diagnostics;
using FenveZa.Diagnostics.Trips;
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace FenveZa.DeviceSupport.Diagnostics.Trips
{
    /// <summary>
    /// Model containing sub trip event details
    /// </summary>
    [DebuggerDisplay("{Id}: {Caption}")]
    public sealed class SubTripEvent : TripBase, ISubTripEvent, IEquatable<SubTripEvent>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SubTripEvent"/> class.
        /// </summary>
        /// <param name="id">The sub trip id.</param>
        /// <param name="isHistorical">if set to <c>true</c> [is historical].</param>
        internal SubTripEvent(int id, bool isHistorical)
        {
            Id = id;
            IsHistorical = isHistorical;
        }

        /// <summary>
        /// Gets a value indicating whether this <see cref="SubTripEvent" /> is being viewed as a historical sub trip event.
        /// </summary>
        /// <value>
        /// <c>true</c> if this sub trip is a historical sub trip event; otherwise, <c>false</c>.
        /// </value>
        internal bool IsHistorical { get; }

        /// <inheritdoc />
        public int Id { get; }

        /// <summary>
        /// Returns a <see cref="System.String" /> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String" /> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            return (this.Caption ?? string.Empty);
        }

        #region IEquatable implementations

        /// <summary>
        /// Determines whether the specified <see cref="object" /> is equal to this instance.
        /// </summary>
        /// <param name="obj">The <see cref="object" /> to compare with this instance.</param>
        /// <returns>
        /// <see langword="true" /> if the specified <see cref="object" /> is equal to this instance; otherwise, <see langword="false" />.
        /// </returns>
        public override bool Equals(object obj)
        {
            // A null argument, or any object that is not a SubTripEvent, becomes null here and so
            // compares unequal.
            return Equals(obj as SubTripEvent);
        }

        /// <inheritdoc />
        public bool Equals(SubTripEvent other)
        {
            // Equality uses Id alone. Caption, text and IsHistorical are ignored, so a historical
            // and a live event with the same code are equal.
            return !(other is null) &&
                   Id == other.Id;
        }

        /// <summary>
        /// Returns a hash code for this instance.
        /// </summary>
        /// <returns>
        /// A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table.
        /// </returns>
        public override int GetHashCode()
        {
            // The hash depends only on Id, to stay consistent with Equals. Int32's hash is its own
            // value, so Id 5 gives 2108858629. Large Ids wrap around in the default unchecked
            // context.
            return 2108858624 + Id.GetHashCode();
        }

        /// <summary>
        /// Compares two <see cref="SubTripEvent" />s are semantically equal (logically equal).
        /// </summary>
        /// <param name="left">The left.</param>
        /// <param name="right">The right.</param>
        /// <returns>
        ///   The result of the operation.
        /// </returns>
        public static bool operator ==(SubTripEvent left, SubTripEvent right)
        {
            // Two nulls are equal; a null and a non-null are not. So != between two nulls is false.
            return EqualityComparer<SubTripEvent>.Default.Equals(left, right);
        }

        /// <summary>
        ///   Compares two <see cref="SubTripEvent" />s; returns true if they are not semantically
        ///   equal (logically equal).
        /// </summary>
        /// <param name="left">The left.</param>
        /// <param name="right">The right.</param>
        /// <returns>
        ///   The result of the operation.
        /// </returns>
        public static bool operator !=(SubTripEvent left, SubTripEvent right)
        {
            // Defined as the exact negation of ==, so the two operators always agree.
            return !(left == right);
        }
        #endregion
    }
}
