namespace FenveZa.Slots
{
    /// <summary>
    /// Status of a module in a slot with respect to the drive profile
    /// </summary>
    public enum SlotStatus
    {
        /// <summary>
        /// Slot is empty
        /// </summary>
        Empty = 0,
        /// <summary>
        /// Option module in slot is allowed
        /// </summary>
        Good = 1,
        /// <summary>
        /// Option module in slot is prohibited (drive may fault)
        /// </summary>
        Prohibited = 2,
        /// <summary>
        /// Option module in slot is required (drive will fault)
        /// </summary>
        Required = 3,
        /// <summary>
        /// Option module in slot is required, the correct module in the wrong slot
        /// </summary>
        Illegal = 4
    }
}
