using System;
using FenveZa.Setup.Controls.MotorAndFeedback.Properties;

namespace FenveZa.Setup.Controls.MotorAndFeedback.PositionInterfaces
{
    /// <summary>
    /// Structure to Hold/Validate the position interface locations.
    /// </summary>
    public struct PositionInterfaceLocation : IEquatable<PositionInterfaceLocation>
    {
        /// <summary>
        /// Gets a value indicating whether this instance represents the drive's position interface 1.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is <c>Drive</c>; otherwise, <c>false</c>.
        /// </value>
        public bool IsDrive
        {
            // Slot 0 is the drive; higher slots are option slots.
            get { return this.SlotNumber == 0; }
        }

        /// <summary>
        /// Gets the slot number.
        /// </summary>
        /// <value>
        /// The slot number.
        /// </value>
        internal int SlotNumber { get; }

        /// <summary>
        /// Gets the interface number.
        /// </summary>
        /// <value>
        /// The interface number.
        /// </value>
        internal int InterfaceNumber { get; }

        /// <summary>
        /// Gets the parameter value represented by this instance, as an integer.
        /// </summary>
        /// <value>
        /// The parameter value.
        /// </value>
        internal int ParValueAsInt { get; }

        /// <summary>
        /// The location that represents no position interface.
        /// </summary>
        internal static readonly PositionInterfaceLocation None = new PositionInterfaceLocation(false);

        /// <summary>
        /// Indicates whether the current object is equal to another object of the same type.
        /// </summary>
        /// <param name="other">An object to compare with this object.</param>
        /// <returns>
        /// true if the current object is equal to the <paramref name="other" /> parameter; otherwise, false.
        /// </returns>
        public bool Equals(PositionInterfaceLocation other)
        {
            // Equality compares only the packed value. A default-constructed instance packs to 0,
            // so it equals drive interface 1.
            return this.ParValueAsInt == other.ParValueAsInt;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PositionInterfaceLocation" /> struct.
        /// </summary>
        /// <param name="slotNumber">The slot number.</param>
        /// <param name="interfaceNumber">The interface number for the slot.</param>
        /// <param name="slotCount">The total number of slots expected.</param>
        /// <exception cref="ArgumentOutOfRangeException">
        /// slotNumber
        /// or
        /// interfaceNumber.
        /// </exception>
        internal PositionInterfaceLocation(int slotNumber, int interfaceNumber, int? slotCount = null)
        {
            // A null slotCount falls back to four slots.
            var localSlotCount = slotCount ?? 4;
            // Slot 0 is the drive itself, so the upper bound is inclusive. This allows slotCount
            // option slots beyond it.
            if (slotNumber < 0 || slotNumber > localSlotCount)
            {
                throw new ArgumentOutOfRangeException(
                    "slotNumber",
                    string.Format(Properties.Resources.SlotOutOfRangeException, localSlotCount));
            }

            // Each slot has exactly two interfaces, numbered 1 and 2.
            if (interfaceNumber < 1 || interfaceNumber > 2)
            {
                throw new ArgumentOutOfRangeException(
                    "interfaceNumber",
                    Properties.Resources.InterfaceOutOfRangeException);
            }

            this.SlotNumber = slotNumber;
            this.InterfaceNumber = interfaceNumber;

            // Slot and interface pack into one value, two interfaces per slot. For example, slot 0
            // interface 1 gives 0, and slot 2 interface 2 gives 5. With the default four slots the
            // range is 0 to 9.
            this.ParValueAsInt = (slotNumber * 2) + (interfaceNumber - 1);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PositionInterfaceLocation"/> struct.
        /// </summary>
        /// <param name="isValid">if set to <c>true</c> [is valid].</param>
        private PositionInterfaceLocation(bool isValid)
            : this(0, 1)
        {
            if (!isValid)
            {
                // SlotNumber and InterfaceNumber keep the 0 and 1 set by the chained constructor.
                // Only the -1 parameter value marks this instance as no location.
                this.ParValueAsInt = -1;
            }
        }
    }
}
