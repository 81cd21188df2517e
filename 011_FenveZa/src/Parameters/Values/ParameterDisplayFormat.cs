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
        MenuParamAlphaNumeric
    }
}
