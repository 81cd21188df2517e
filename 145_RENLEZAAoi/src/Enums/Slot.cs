namespace RENLEZA.Aoi.Enums
{
    /// <summary>
    /// Encoder slots
    /// </summary>
    public enum Slot
    {
        /// <summary>
        /// No Encoder slot
        /// </summary>
        None = -1,

        /// <summary>
        /// Drive encoder slot
        /// </summary>
        Drive,

        /// <summary>
        /// Encoder slot 1
        /// </summary>
        Slot1,

        /// <summary>
        /// Encoder slot 2
        /// </summary>
        Slot2,

        /// <summary>
        /// Encoder slot 3
        /// </summary>
        Slot3
    }
}
