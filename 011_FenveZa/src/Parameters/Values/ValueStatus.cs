using System;

namespace FenveZa.Parameters.Values
{
    /// <summary>
    /// Return results of value requests and sets
    /// </summary>
    public enum ValueStatus
    {
        /// <summary>
        /// Unknown status, e.g. start value
        /// </summary>
        Unknown = -200,

        /// <summary>
        /// Read or write successful
        /// </summary>
        Ok = 0x0000,

        /// <summary>
        /// Read successful, but the value has been converted
        /// </summary>
        OkConverted = 0x0001,

        /// <summary>
        /// Write successful, but the value has been clamped to the parameter's min./max values
        /// </summary>
        OkClamped = 0x0002,

        /// <summary>
        /// Value could not be read or set because the number referenced was not the correct address/parameter type
        /// </summary>
        FailAddressType = -0x1,

        /// <summary>
        /// Value could not be read or set because the operation timed out
        /// </summary>
        FailTimeout = -0x2,

        /// <summary>
        /// Value could not be set because the access rights to the parameter were insufficient
        /// </summary>
        FailAccessDenied = -0x3,

        /// <summary>
        /// Value could not be set because the parameters/thread does not exist
        /// </summary>
        FailDoesNotExist = -0x4,

        /// <summary>
        /// Value could not be set/read because the data type is incorrect
        /// </summary>
        FailDataType = -0x5,

        /// <summary>
        /// Could not read the value
        /// </summary>
        FailRead = -0x6,

        /// <summary>
        /// Could not write the value
        /// </summary>
        FailWrite = -0x7,

        /// <summary>
        /// Value not readable
        /// </summary>
        FailNotReadable = -0x8,

        /// <summary>
        /// Value not writable
        /// </summary>
        FailNotWritable = -0x9,

        /// <summary>
        /// Value set out of range
        /// </summary>
        FailOverRange = -0xA,

        /// <summary>
        /// Invalid request for value
        /// </summary>
        FailRequestInvalid = -0xB,

        /// <summary>
        /// Returned value too big
        /// </summary>
        FailResponseToBig = -0xC,

        /// <summary>
        /// Decimal place setting not valid
        /// </summary>
        FailDecimalPlace = -0xD,

        // Names FenveZa.Parameters uses for a value it does not have.
        Timeout = FailTimeout,
        Invalid = FailDoesNotExist,

        // The name 013's parameter controls use for Ok.
        OK = Ok,

        // Names the database client (FenveZa.DatabaseClient) uses.
        NoDataAvailable = FailRead,
        ParameterNotFound = FailDoesNotExist,
        // Setup drive proxies (068): the device is not the one the proxy expects, kept apart from ParameterNotFound.
        InvalidParameterId = FailAddressType,
        // Setup ECMP drive proxy (123).
        StatusOk = Ok,
        InvalidParameterNumber = FailAddressType,
        NotAccessible = FailAccessDenied,
        // Names device support (FenveZa.DeviceSupport) uses.
        VALUE_OK = Ok,
        COMMS_ERROR = FailRead,
        COMMS_NOT_ALLOWED = FailAccessDenied,
        Disconnected = FailTimeout,
        DATABASE_ERROR = FailDoesNotExist,
        Error = FailRequestInvalid,
        // Names the database plug-ins (FenveZa.Database.*Plugins) use for a successful set.
        Success = Ok,
        ValueOk = Ok,
        SetSuccess = Ok,
        NoProcessingError = Ok,
        Confirmed = Ok,
        // The start value of the device-support Save plug-in (FenveZa.DeviceSupport.OlympianPlugins).
        BadArguments = FailRequestInvalid,
        // Names the device-support plug-ins (FenveZa.DeviceSupport.*Plugins) use for a successful set.
        NoError = Ok,
        SetValid = Ok,
        eValueStatusOk = Ok,
        // The start value of the GT8 Elevator Save plug-in, replaced by the write's status.
        COMMS_NOT_SUPPORTED = FailRequestInvalid,
        // The start value of the OlympianRefresh Save plug-in, replaced by the write's status.
        Comms = FailRead,
        // Names the connection manager (FenveZa.Services.Connections.ConnectionManager) uses for
        // link and reply failures; TypeMismatch and NVMReadOnlyAzDbuBit are compared with the
        // status a drive returns for a write it refused (wrong data type, not writable).
        DeviceNotPresent = FailTimeout,
        ResponseTimeout = FailTimeout,
        ConnectionTimeout = FailTimeout,
        NoResponse = FailTimeout,
        ConnectionErrorTimeout = FailTimeout,
        CommunicationError = FailRead,
        ConnectionErrorComms = FailRead,
        CannotOpenConnection = FailRead,
        PortNotAvailable = FailRead,
        ResponseError = FailRequestInvalid,
        ConnectionErrorResponseReceived = FailRequestInvalid,
        InternalError = FailRequestInvalid,
        OtherError = FailRequestInvalid,
        DataConversionError = FailDataType,
        ConnectionErrorResponseTypeMismatch = FailDataType,
        TypeMismatch = FailDataType,
        NVMReadOnlyAzDbuBit = FailNotWritable,
        // Names the GT8 drive view tool parameters (FenveZa.Virgo.UI.Views.GT8.DriveViewCommon) use for a commit.
        ChangesAccepted = Ok,
        IncompletelyAccepted = OkConverted,
        ChangesLimited = OkClamped,
        NotParameterised = FailDoesNotExist,
        // Names the block diagrams view (FenveZa.Virgo.UI.Views.Common.BlockDiagrams) maps to the diagram's write results.
        CommsTimeout = FailTimeout,
        OverRange = FailOverRange,
        ReadOnly = FailNotWritable,
        CommsNotImplemented = FailRequestInvalid,
        // The name the extensions' connect device (FenveZa.Connect.Extensions.Impl) gives a write that found no parameter or value provider.
        Failed = FailWrite,
        // Names the scope upload (FenveZa.Virgo.UI.Views.Scope) gives a drive file that is missing or cannot be read.
        FILEMISSING_ERROR = FailDoesNotExist,
        FILEREAD_ERROR = FailRead,
        // Names the transfer manager (FenveZa.Services.Transfer.TransferManager) uses.
        Correct = Ok,
        Suspicious = OkConverted,
        ReadWriteTimeout = FailTimeout,
        OperationTimedOut = FailTimeout,
        ResponseTimeoutError = FailTimeout,
        ConnectionFailed = FailRead,
        SerialCommunicationError = FailRead,
        WriteToFileError = FailWrite,
        TooLarge = FailResponseToBig,
        ProtectedParameter = FailAccessDenied,
        NotSupported = FailRequestInvalid,
        NotImplemented = FailRequestInvalid,
        NotDefined = FailDoesNotExist,
        ConnectionActive = -0x20,
        ClassificationError = -0x21,
        TransferStateError = -0x22,
        TransferFailedUnread = -0x23,
        TransferFailedOverrun = -0x24,
        LoadFileTransferFailed = -0x25,
        NotInitialised = -0x26,
        Idle = 0x10,
        TransferStarted = 0x11,
        OperationInProgress = 0x12,
        // Names the GT8 ramps view (104) uses for a commit: not written, written with a changed
        // (clamped) value, written.
        ErrorWritingToParameter = FailWrite,
        ParameterWarning = OkClamped,
        ParameterWrittenToDevice = Ok,
        // The GT8 feedback view (107): a converted value whose data type could not be set.
        TypeNotSet = FailDataType,
        // The name the simple transfer dialog (FenveZa.Services.TransferManager.UI) uses.
        AccessDenied = FailAccessDenied,
        // The status the firmware transfer's (FenveZa.Virgo.Drive.FirmwareTransfer) plain parameters
        // report on a set (value chosen).
        Read = 0x13,
        // The keypad tool's (FenveZa.Connect.Views.KeypadTool) name for a value written.
        WriteOK = Ok,
        // The advanced transfer dialog (FenveZa.Services.TransferManager.UI): a job that failed on its parameter file.
        Parameters = WriteToFileError,
        // The safety views (FenveZa.Virgo.Views.Options.SafetyViews): a value below its minimum (set to the default), and
        // writes that succeeded but may not read back as written (values chosen).
        LowerThanMin = -0x27,
        WriteOnlyParam = 0x14,
        MenuUnapplied = 0x15
    }
}
