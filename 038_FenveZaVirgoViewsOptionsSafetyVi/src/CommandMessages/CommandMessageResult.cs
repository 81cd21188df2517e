namespace FenveZa.Virgo.Views.Options.SafetyViews.CommandMessages
{
    /// <summary>
    /// The outcome of a command sent to the safety module, or of trying to send it.
    /// </summary>
    /// <remarks>
    /// The module's own result codes are given nowhere in the project; the values here are chosen. A module
    /// answers a tunnel command with a signed 24-bit result and a menu command with a signed byte, so the
    /// results a module gives are small: 0 for success, positive for the other accepted outcomes, negative
    /// for refusals. The results that only this side gives (no answer, nothing to send to) lie above the
    /// 24-bit range, where no module reply can reach.
    /// </remarks>
    public enum CommandMessageResult
    {
        // Module replies: accepted.
        Success = 0,
        ResetRequested = 1,
        ResetSuccess = 2,
        StopRequested = 3,
        AlreadyIdentified = 4,
        LogoutHandled = 5,
        Executing = 6,
        TestMode = 7,
        Signature = 8,

        // Module replies: refused.
        IdentityFail = -1,
        NotIdentified = -2,
        CodeFailure = -3,
        ConfigurationFail = -4,
        IdentityChangeFail = -5,
        IncorrectSessionId = -6,
        InvalidRequest = -7,

        // Given on this side, when no reply could be had.
        Timeout = 0x01000001,
        CommsBusy = 0x01000002,
        TransmitError = 0x01000003,
        CommandResponseError = 0x01000004,
        BlackChannelCommandError = 0x01000005,
        FileCommandError = 0x01000006,
        IncorrectFile = 0x01000007,
        NoConnectedDrive = 0x01000008,
        NotValidDrive = 0x01000009,
        Offline = 0x0100000A
    }
}
