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
        _64Bit
    }
}
