using System;

namespace FenveZa.Virgo.UI.Views.GT8.Feedback.PositionInterfaces
{
    /// <summary>
    /// Custom type used to represent the position interface location of a feedback source
    /// </summary>
    public struct PositionInterfaceLocation : IEquatable<PositionInterfaceLocation>
    {
        private readonly int _slotNumber;
        private readonly int _interfaceNumber;
        private readonly int _parValueAsInt;

        /// <summary>
        /// Initializes a new instance of the <see cref="PositionInterfaceLocation"/> struct.
        /// </summary>
        /// <param name="slotNumber">The slot number.</param>
        /// <param name="interfaceNumber">The interface number.</param>
        internal PositionInterfaceLocation(int slotNumber, int interfaceNumber)
        {
            // Slot 0 is the drive itself (see IsDrive), and slots 1 to 4 are option slots.
            if (slotNumber < 0 || slotNumber > 4)
            {
                throw new ArgumentOutOfRangeException("slotNumber", "Slot number must be between 0 and 4");
            }

            if (interfaceNumber < 1 || interfaceNumber > 2)
            {
                throw new ArgumentOutOfRangeException("interfaceNumber", "Interface number must be between 1 and 2");
            }

            _slotNumber = slotNumber;
            _interfaceNumber = interfaceNumber;
            // Packs the location into one value, for example slot 2, interface 2 gives 2*2+2-1 =
            // 5. Values range from 0 (drive, interface 1) to 9.
            _parValueAsInt = (slotNumber * 2) + interfaceNumber - 1;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PositionInterfaceLocation"/> struct.
        /// </summary>
        /// <param name="isValid">if set to <c>true</c> [is valid].</param>
        private PositionInterfaceLocation(bool isValid)
            : this(0, 1)
        {
            // Reuses the validated slot 0, interface 1 fields, but marks the location invalid with
            // -1.
            if (!isValid)
            {
                _parValueAsInt = -1;
            }
        }

        /// <summary>
        /// Represents no position interface i.e. a <see cref="ParValueAsInt"/> value of -1.  
        /// The <see cref="SlotNumber"/> and <see cref="InterfaceNumber" /> properties will 
        /// return the same values as the unspecified struct instance.
        /// </summary>
        internal static readonly PositionInterfaceLocation None = new PositionInterfaceLocation(false);

        /// <summary>
        /// Gets a value indicating whether this instance is drive.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is drive; otherwise, <c>false</c>.
        /// </value>
        public bool IsDrive
        {
            get
            {
                return SlotNumber == 0;
            }
        }

        /// <summary>
        /// Gets the slot number.
        /// </summary>
        /// <value>
        /// The slot number.
        /// </value>
        internal int SlotNumber
        {
            get
            {
                return _slotNumber;
            }
        }

        /// <summary>
        /// Gets the interface number
        /// </summary>
        internal int InterfaceNumber
        {
            get { return _interfaceNumber; }
        }

        /// <summary>
        /// Gets the par value. This will be non-negative for valid positions
        /// and -1 for <see cref="Feedback.PositionInterfaces.PositionInterfaceLocation.None" />.
        /// </summary>
        internal int ParValueAsInt
        {
            get { return _parValueAsInt; }
        }

        /// <summary>
        /// Equality compares only ParValueAsInt, so None equals any other location with -1 even
        /// though its slot reads 0.
        /// </summary>
        public bool Equals(PositionInterfaceLocation other)
        {
            return ParValueAsInt == other.ParValueAsInt;
        }
    }
}
