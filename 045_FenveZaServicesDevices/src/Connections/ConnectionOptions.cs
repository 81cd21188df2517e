using System;

namespace FenveZa.Connection
{
    /// <summary>
    /// Parameters that may be set when performing a connection
    /// </summary>
    [Flags]
    public enum ConnectionOptions
    {
        None = 0x0000,
        /// <summary>
        /// Bit flag; NoMonitor asks for the connection to be opened without a monitor.
        /// </summary>
        NoMonitor = 0x0001,
        // Name the connection manager (041) uses.
        SuppressMonitor = NoMonitor,
        // Names the transfer manager (FenveZa.Services.Transfer.TransferManager) uses.
        SkipIoAndMosiDataCollection = 0x0002,
        TransactionallySafe = 0x0004,
        UseConnectionSettingsParAccessRetries = 0x0008,
        // Asked for by the project overview (FenveZa.Connect.Views.ProjectOverview); this version polls as usual.
        PollConditionally = 0x0010,
        // The name the connected-drive finder (FenveZa.Virgo.Project.Drives) uses.
        Default = None,
        // Asked for by the keypad tool (FenveZa.Connect.Views.KeypadTool) for its keypad connections (values chosen);
        // this version treats them as usual.
        Background = 0x0020,
        FallbackToNonProtected = 0x0040
    }
}
