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
        // Names the parameter files of FenveZa.Parameters use.
        Numerical = Numeric,
        Mnemonic = Enum,
    }
}
