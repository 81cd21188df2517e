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
        // States the GT8 drive view tool parameters (FenveZa.Virgo.UI.Views.GT8.DriveViewCommon and its views) give.
        // Not validated: the parameter was not found
        Unvalidated = 4,
        // Valid, but the user may not change it
        ValidUnmodifiable = 5,
        // Valid at manufacturer level
        Manufacture = 6,
        Invalid = NotValid,
        // Not valid, but may still be edited
        InvalidButEditable = 7,
        // The value breaks the tool's rules
        InvalidValue = 8,
        Hidden = 9,
        Disabled = 10,
        // The parameter exists and is visible (motor and feedback setup's cached parameters, 064)
        Logical = 11,
        // States the feedback setup (070) gives: the selected encoder or axis does not suit the parameter; the parameter is missing
        MinValueTooHigh = 12,
        MaxValueTooLow = 13,
        // Names the GT8 ramps view (104) uses.
        IsValid = Valid,
        IsInvalid = NotValid,
        AwaitingData = Unvalidated,
        // Names the GT8 feedback view (107) uses: the drive parameter is missing, or it does not
        // apply to the encoder selected on its position interface (still shown, marked).
        ParameterFailed = Unavailable,
        ParameterMigrationFailed = 14,
        // The AOI guided setup (145) shows a parameter it cannot check as blank.
        Blank = Unavailable
    }
}
