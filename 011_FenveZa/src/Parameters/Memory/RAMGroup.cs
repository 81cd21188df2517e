namespace FenveZa.Parameters.Memory
{
    /// <summary>
    /// Represents the memory grouping of the parameter, e.g. four 8-bit variables are grouped as one _32bit parameter
    /// </summary>
    public enum RAMGroup
    {
        // Not memory parameter
        None = 0,
        // Single bit variable
        _1Bit,
        // Single byte variable
        _8Bit,
        // 16-bit variable
        _16Bit,
        // 32-bit variable
        _32Bit,
        // 64-bit variable
        _64Bit,
        // Names of the parameter database size groups (FenveZa.Parameters).
        BitControl16 = _1Bit,
        Typical8 = _8Bit,
        Source16 = _16Bit,
        Type32 = _32Bit,
        Type64 = _64Bit
    }
}
