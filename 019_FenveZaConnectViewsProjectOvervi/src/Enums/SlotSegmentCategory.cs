namespace FenveZa.Connect.Views.ProjectOverview.Enums
{
    using FenveZa.Connect.Views.ProjectOverview.ConnectionProperties;

    /// <summary>
    /// Explicit values fix the numbering, so default(SlotSegmentCategory) is Missing.
    /// </summary>
    public enum SlotSegmentCategory
    {
        /// <summary>
        /// There is no drive or option connected to the slot or slot is not supported.
        /// </summary>
        Missing = 0,

        /// <summary>
        /// Has an option in the slot but there is no device found for that slot.
        /// </summary>
        Empty = 1,

        /// <summary>
        /// Slot shows a known option and the option firmware version if it can get it.
        /// </summary>
        Occupied = 2,

        // The name the slot overview uses for an occupied slot.
        Device = Occupied
    }
}
