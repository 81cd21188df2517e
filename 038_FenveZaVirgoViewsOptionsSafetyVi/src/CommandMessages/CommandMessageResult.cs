namespace FenveZa.Virgo.Views.Options.SafetyViews.CommandMessages
{
    /// <summary>
    /// The outcome of a command sent to the safety module, or of trying to send it.
    /// </summary>
    /// <remarks>
    /// Written for the build: the module's own result codes are given nowhere in the project, so the values
    /// here are chosen, distinct, and all above the 24-bit range that module replies are read into (tunnel
    /// replies carry a sign-extended 24-bit result, menu replies a signed byte), so that no reply from a module
    /// is ever read as one of these results (in particular not as a success). Only the results the built code names are here.
    /// </remarks>
    public enum CommandMessageResult
    {
        Success = 0x01000001
    }
}
