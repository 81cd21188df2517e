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
        MnemonicEnum = Enum,
        // Names the database client (FenveZa.DatabaseClient) uses: numeric parameters and mnemonic ones.
        Integer = Numeric,
        Real = Numeric,
        Bitmap = Enum,
        // Names device support (FenveZa.DeviceSupport) gives a parameter's keypad type: a full
        // numeric parameter, or one with the easy (reduced) keypad form.
        Full = Numeric,
        Easy = 4,
        // Names the GT8 drive views (FenveZa.Virgo.UI.Views.GT8.DriveViewCommon) use.
        Onoff = Bit,
        Enumerated = Enum,
        Enumeration = Enum,
        // Names 057's printed parameter listings use.
        BoolEnum = Bit,
        UnsignedInteger = Numeric,
        // Names the solar pump setup (167) gives parameters shown with an overridden caption list.
        List = Enum,
        ListInt = Enum,
        Menu = Enum,
        // Names the GT8 motor setup view (166) uses: numeric parameters, and raw (open) ones whose
        // value is a step index.
        Number = Numeric,
        Raw = 5,
        Open = Raw,
        // Names the AOI guided setup (145) gives overridden types: mnemonic lists and on/off choices, and unsigned and floating point numbers, told apart from signed ones.
        MnemonicList = Enum,
        MultipleChoice = Enum,
        MnemonicParameter = Enum,
        Boolean = Bit,
        Unsigned = 6,
        FloatingPoint = 7
    }
}
