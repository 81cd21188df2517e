namespace FenveZa.Parameters
{
    /// <summary>
    /// The overall status of a comparison. The differences themselves are returned separately.
    /// </summary>
    public enum CompareResults
    {
        // The comparison was succesfull and completed without error
        Ok,

        // The efective device types don't match
        DeviceMismatch,

        // Slots mismatch
        SlotMismatch,

        // Plugin was unable to perform a comparison
        Failed
    }
}
