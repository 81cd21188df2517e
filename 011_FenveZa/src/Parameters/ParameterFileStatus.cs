namespace FenveZa.Parameters
{
    /// <summary>
    /// Result of parameter file operations. OK is 1 and every failure is negative, so any value
    /// below zero is a failure.
    /// </summary>
    public enum ParameterFileStatus
    {
        /// <summary>
        /// Success. The enum has no zero member, so a default instance is not OK.
        /// </summary>
        OK = 1,
        UnrecognisedFile = -1,
        UnrecognisedVersion = -2,
        FileNotFound = -3,
        FileReadOnly = -4,
        PermissionDenied = -5,
        NotInitialised = -6,
        /// <summary>
        /// Failure codes -7 and below include read-format errors, unknown drive type or model, and
        /// user cancellation.
        /// </summary>
        FileLocationInvalid = -7,
        GeneralFail = -8,
        MalformedFile = -9,
        MissingConvertRulesFile = -10,
        UnrecognisedAlneViaParfile = -11,
        UnrecognisedDriveType = -12,
        UnrecognisedDriveModel = -13,
        /// <summary>
        /// The user cancelled the operation.
        /// </summary>
        UserCancelled = -14,
        UnsupportedClientVersion = -15,
        // Names the XML and raw parameter files of FenveZa.Parameters use.
        Ok = OK,
        Serialise_Succesful = OK,
        FileMissing = FileNotFound,
        ReadOnly = FileReadOnly,
        Cancelled = UserCancelled,
        UnknownError = GeneralFail,
        InvalidFormat = MalformedFile,
        /// <summary>The file's format version is older than the oldest one still read.</summary>
        UnsupportedVersion = -16,
        /// <summary>The file's format version is newer than this program reads.</summary>
        FutureVersion = -17,
        /// <summary>Saving was asked for with no file name.</summary>
        NoFilename = -18,
        /// <summary>A raw file of this type cannot be converted to that kind of file.</summary>
        Serialise_Failed_Invalid_FileDataType = -19,
        // Results of saving a drive to its project folder (FenveZa.Services.Database.MarvinDeviceData).
        GlobalCacheAccessDenied = -20,
        OtherSaveError = -21,
        // Names the parameter services and file converters (FenveZa.Services.Parameters.*) use.
        Success = OK,
        LOADED = OK,
        FILE_OK = OK,
        ERR_FILE_NOT_FOUND = FileNotFound,
        ERR_UNKNOWN_PARFILE_TYPE = MalformedFile,
        ERR_UNRECOGNISED_FILE_TYPE = UnrecognisedFile,
        ERR_UNRECOGNISED_DRIVE_TYPE = UnrecognisedDriveType,
        ERR_UNRECOGNISED_DRIVE_MODEL = UnrecognisedDriveModel,
        ERR_MISSING_CONVERT_RULES_FILE = MissingConvertRulesFile,
        ERR_USER_CANCELLED = UserCancelled,
        CONVERSION_CANCELED = UserCancelled,
        MatchingIssue = UserCancelled,
        FileReadError = MalformedFile,
        ConvertFileUnSupportException = GeneralFail,
        ERR_MISSING_PARAMETER_NO = -22,
        // Names the transfer manager (FenveZa.Services.Transfer.TransferManager) uses.
        Failed = GeneralFail,
        ConversionError = -23,
        // The safety views (FenveZa.Virgo.Views.Options.SafetyViews): a file that does not match the module, or is of another device family (values chosen).
        ErrFileMismatch = -24,
        ErrFamilyMismatch = -25
    }
}
