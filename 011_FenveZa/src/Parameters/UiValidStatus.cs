namespace FenveZa.Parameters
{
    /// <summary>
    /// Status codes returned from iValidity.isUiValid
    /// </summary>
    public enum UiValidStatus
    {
        // Valid state is unknown
        Unknown = 0,
        // UI configuration is valid
        Valid = 1,
        // UI configuration is not valid
        NotValid = 2,
        // Valid state is unavailable for this parameter
        Unavailable = 3,
    }
}
