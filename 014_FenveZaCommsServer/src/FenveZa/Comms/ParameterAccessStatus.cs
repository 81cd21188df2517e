namespace FenveZa.Comms
{
    /// <summary>
    /// Constants for result of memory read/write operations
    /// </summary>
    public enum ParameterAccessStatus
    {
        /// <summary>
        /// Zero and positive values mean the access took effect, while negative values mean it
        /// failed, so a test for a value of zero or more accepts Converted and Clamped.
        /// </summary>
        OK = 0,
        /// <summary>
        /// The value that was written differs from the one that was requested, so callers that need
        /// the exact value must read it back.
        /// </summary>
        Converted = 1, // Value was outside the valid range (too high or low) but has been converted to a valid value
        Clamped = 2, // Value was outside the valid range (too high or low) but has been clamped to a valid value

        InvalidAddressType = -1, // Generic fail response that may indicate trying to access a non-parameter e.g. block or object.

        Timeout = -2, // Response has not been received (slave ignored or slow to respond)

        AccessDenied = -3, // Generic fail response that can mean trying to write when not allowed due to another configuration.

        DoesNotExist = -4,
        InvalidDataType = -5,

        ReadFail = -6, // Typically trying to read something unreadable
        WriteFail = -7, // Typically trying to do something like write a pointer that the slave rejects

        NotReadable = -8, // Parameter exists but is write only.
        NotWritable = -9, // Parameter exists but is read only.

        OverRange = -10,

        InvalidRequest = -11,

        ResponseTooBig = -12, // MD29 response is in too many fragments

        InvalidDecimalPlaces = -13,
    }
}
