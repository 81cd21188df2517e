namespace FenveZa.Connection
{
    /// <summary>
    /// The status a device reports for a file; values from OkStart up mean success.
    /// </summary>
    public enum FileStatus
    {
        /// <summary>The file did not fit in the memory the device has for it.</summary>
        LimitExceeded = -2,
        Timeout = -1,
        OkStart = 0,
        Ok = OkStart,
        // Failures the CMP file transfer (FenveZa.Services.Connections.ConnectionManager) reports.
        FlashProtected = -3,
        SDCardAccessError = -4,
        DriveError = -5,
        CouldNotReadFile = -6,
        // Names the transfer manager (FenveZa.Services.Transfer.TransferManager) uses; the drive's
        // warnings are the statuses above OkStart, up to 0x7F.
        Successful = OkStart,
        Read = OkStart,
        WarningLowerLimit = 1,
        WarningUpperLimit = 0x7F,
        TooManyFilesOpened = -7,
        // The name the simple transfer dialog (FenveZa.Services.TransferManager.UI) uses.
        FileProtected = FlashProtected,
        // Names the FPGA firmware deploy (FenveZa.Services.TransferManager.UI) tells apart; a checksum failure has a
        // value of its own (chosen).
        TransferTimeOut = Timeout,
        TransferCheckSumError = -8
    }
}
