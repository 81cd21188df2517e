using System.Collections.Generic;

namespace FenveZa.Slots
{
    /// <summary>
    /// Returns a list of slots/option modules
    /// </summary>
    public interface ISlotAccessor
    {
        /// <summary>
        /// Slot looks up one entry by number.
        /// </summary>
        IEnumerable<ISlot> Slots { get; }

        ISlot Slot(int slotNumber);
    }
}
