namespace FenveZa.Parameters
{
    /// <summary>
    /// The types of parameter.
    /// </summary>
    public enum ParameterType
    {
        /// <summary>
        /// Member order fixes the underlying values 0 to 3, so inserting a member renumbers every
        /// one after it.
        /// </summary>
        Bit,
        Enum,
        Numeric,
        String,
        // The keypad type device support (FenveZa.DeviceSupport) gives a parameter with the easy (reduced) keypad form.
        Easy = 4,
        // Raw (open) parameters of the GT8 motor setup view (166), whose value is a step index.
        Raw = 5,
        // Unsigned and floating point numbers, told apart from signed ones by the AOI guided setup (145).
        Unsigned = 6,
        FloatingPoint = 7
    }
}
