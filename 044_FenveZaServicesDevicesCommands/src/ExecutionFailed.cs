namespace FenveZa.Services.Devices.Commands
{
    /// <summary>
    /// Event raised when command execution fails
    /// </summary>
    internal delegate void ExecutionFailed(string failureText);
}
