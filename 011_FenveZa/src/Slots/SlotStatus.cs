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
        Illegal = 4,
        /// <summary>
        /// Slot cannot take an option module (a drive in a drive's slot, or a device that is neither drive nor option)
        /// </summary>
        Disabled = 5,

        // The names the database client (FenveZa.DatabaseClient) uses.
        Ok = Good,
        MissingRequired = Required
        ,
        // The names device support (FenveZa.DeviceSupport) uses.
        OK = Good,
        NotNeeded = Empty,
        NotInstalled = Required,
        Invalid = Illegal,
        // The name the parameter file service (FenveZa.Services.Parameters) uses.
        Used = Good
    }
}
