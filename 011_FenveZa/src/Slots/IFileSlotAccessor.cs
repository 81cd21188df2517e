using System.Collections.Generic;

namespace FenveZa.Slots
{
    /// <summary>
    /// Returns a list of file slot data objects
    /// </summary>
    public interface IFileSlotAccessor
    {
        /// <summary>
        /// Slot numbers are 1-based.
        /// </summary>
        IEnumerable<IFileSlotData> Slots { get; }

        IFileSlotData Slot(int slotNumber);
    }
}
