namespace FenveZa.Parameters.Values
{
    /// <summary>
    /// Member order fixes the numeric values; append new formats at the end.
    /// </summary>
    public enum ParameterDisplayFormat
    {
        Standard,
        Date,
        Time,
        String,
        Binary,
        IPAddress,
        MACAddress,
        Version,
        SlotMenuParameter,
        LeadZeroPad,
        MaxValuePerDigit,
        MenuParamNumeric,
        MenuParamAlphaNumeric,

        // Names 013's NumericControl uses: the same packed formats, and two with no counterpart.
        Frequency = 13,
        DateTime = 14,
        Decimal = Standard,
        Ascii = String,
        I320Text = SlotMenuParameter,
        MenuParameter = MenuParamNumeric,
        AlphaNumeric = MenuParamAlphaNumeric,

        // Names 057's printed parameter listings use; HexadecimalString has no packed format of its own.
        HexadecimalString = 15,
        IPAddressString = IPAddress,
        MACAddressString = MACAddress,
        SlotOptionsString = SlotMenuParameter,
        AlphanumericParameterIdentifierString = MenuParamAlphaNumeric,
        // The name the parameter properties panel (FenveZa.Virgo.Panels.PropertiesPanel) uses.
        SlotMenu = SlotMenuParameter
    }
}
