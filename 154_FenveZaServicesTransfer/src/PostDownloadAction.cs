/*
 * Bit flags for actions after a download. SaveAndResetDrive is 5, which contains the ResetDrive
 * bit 1, so a test for the ResetDrive flag also matches it.
 */
using System;


namespace FenveZa.Services.Transfer
{
    [Flags]
    public enum PostDownloadAction
    {
        None = 0,
        ResetDrive = 1,
        ResetOptions = 2,
        SaveAndResetDrive = 5
    }
}
