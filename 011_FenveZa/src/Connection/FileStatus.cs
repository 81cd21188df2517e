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
        // Names the FPGA firmware deploy (FenveZa.Services.TransferManager.UI) tells apart.
        TransferTimeOut = Timeout,
        // Statuses the safety views (FenveZa.Virgo.Views.Options.SafetyViews) give a safety module file write (values chosen):
        // the module refused the identity or session, no drive answered, the request or file was refused.
        NetworkFileId = -8,
        NetworkFileNoDrive = -9,
        NetworkFileFail = -10,
        NetworkFileError = -11,
        ReturnMessageIdMismatch = -12,
        ModuleNotInConfigMode = -13,
        FileNotCompatible = -14,
        ChecksumIncorrect = -15,
        ValidityFlagNotSet = -16,
        IdentityCodeMismatch = -17,
        // The FPGA firmware deploy's name for a checksum failure.
        TransferCheckSumError = ChecksumIncorrect
    }
}
