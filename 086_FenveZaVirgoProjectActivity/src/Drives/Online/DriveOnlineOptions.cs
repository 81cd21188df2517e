using System;

namespace FenveZa.Virgo.ProjectActivity.Drives.Online
{
    [Flags]
    public enum DriveOnlineOptions
    {
        /// <summary>
        /// Setting the NoUI bit suppresses the prompts that Default mode may show.
        /// </summary>
        Default = 0, // get live user and synchronize params, choose SymData version or ask user if ambigous. Publish SymCode parameter values
        NoUI = 1 << 0,
        // Names callers use: no dialogs shown.
        None = Default,
        SilentMode = NoUI,
        ShowNoDialogs = NoUI,
        // The name the extensions' connect device (FenveZa.Connect.Extensions.Impl) uses for a no-UI online call.
        Blocking = NoUI,
        // The name the add-drives command (FenveZa.Virgo.Project.Drives) passes for a drive just found on the network.
        UpdateHardwareVersion = 1 << 1
    }
}
