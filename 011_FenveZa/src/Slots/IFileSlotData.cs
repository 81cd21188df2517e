using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.PropertyCollection;

namespace FenveZa.Slots
{
    /// <summary>
    /// File-based collection of slots with 1-based indices.
    /// The slot type (internal or user) depends on the device.
    /// </summary>
    public interface IFileSlotData : IFileValueProvider, IModifiableParameterSet, IPropertyCollection
    {
        /// <summary>
        /// The slot number (for referencing in menu language)
        /// </summary>
        int SlotNumber { get; }

        /// <summary>
        /// The object that the slot is associated with
        /// </summary>
        object Owner { get; set; }

        /// <summary>
        /// Parameter serialisation options.
        /// </summary>
        ParameterSerialisationOptions ParameterSerialisationOptions { get; set; }
    }
}
