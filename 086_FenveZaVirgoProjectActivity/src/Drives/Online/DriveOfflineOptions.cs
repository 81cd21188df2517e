using System;

namespace FenveZa.Virgo.ProjectActivity.Drives.Online
{
    /// <summary>
    /// Default copies user-modified parameters without an NV save. Combining both flags gives 3.
    /// </summary>
    [Flags]
    public enum DriveOfflineOptions
    {
        None = 0,
        CopyUserModifiedParameters = 1 << 0,
        NVSave = 1 << 1,

        Default = CopyUserModifiedParameters,
        // Names callers use: SaveNonVolatile is the non-volatile save; SilentMode shows no dialogs;
        // DisableOutput disables the drive's output before it goes offline.
        SaveNonVolatile = NVSave,
        SilentMode = 1 << 2,
        DisableOutput = 1 << 3
    }
}
