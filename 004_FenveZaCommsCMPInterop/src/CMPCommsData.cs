/*
 * Public enums that mirror the FenteVio library's protocol, baud rate, API return and status
 * codes. Most members take their numeric value straight from the matching library member, so a
 * value can pass between these enums and the library's enums by a plain cast. Some members are
 * aliases that share a value with another member of the same enum, and the status enum adds
 * link-level codes that the library values do not cover.
 */
using FenteVio;

namespace FenveZa.Comms.CMPInterop
{
  /// <summary>
  /// Specifies the protocol to use when talking to a device
  /// </summary>
  public enum Protocol
  {
    /// <summary>
    /// Each member here is the library protocol value itself. In the aliases below, NativeTcpIp and
    /// CTMODTCP are one value, and so are CTSL and ANSI. Because of this, two aliased names cannot
    /// both be case labels in one switch, and ToString on such a value may return either name.
    /// </summary>
    CTNet = enmKnProtocols.KN_PROTOCOL_CTNET, MD29MON = enmKnProtocols.KN_PROTOCOL_MD29MON, ANSI = enmKnProtocols.KN_PROTOCOL_ANSI, CTRTU = enmKnProtocols.KN_PROTOCOL_CTMODBUS, CTMODTCP = enmKnProtocols.KN_PROTOCOL_CTMODTCP,
    // Names the connection manager (041) uses: CMP over TCP/IP, the CT serial link (ANSI) and CAN,
    // which this comms server has no code for.
    NativeTcpIp = CTMODTCP, CTSL = ANSI, CANComm = 100
  }

  /// <summary>
  /// Specifies the baud rate, note some baud rates are not valid for CTNet
  /// </summary>
  public enum BaudRate
  {
    Baud5M = enmKnBaudRates.KN_BAUD_5M,
    Baud2M5 = enmKnBaudRates.KN_BAUD_2M5,
    Baud1M25 = enmKnBaudRates.KN_BAUD_1M25,
    /// <summary>
    /// Unlike the other members, these two are literal numbers rather than values read from
    /// enmKnBaudRates.
    /// </summary>
    Baud115200 = 5,
    Baud57600 = 6,
    Baud38400 = enmKnBaudRates.KN_BAUD_38400,
    Baud19200 = enmKnBaudRates.KN_BAUD_19200,
    Baud9600 = enmKnBaudRates.KN_BAUD_9600,
    Baud4800 = enmKnBaudRates.KN_BAUD_4800,
    Buad2400 = enmKnBaudRates.KN_BAUD_2400,
    Baud1200 = enmKnBaudRates.KN_BAUD_1200,
    Baud600 = enmKnBaudRates.KN_BAUD_600,
    Baud300 = enmKnBaudRates.KN_BAUD_300
    }

  /// <summary>
  /// Return codes from API calls that signal success/usage error outside of transfer
  /// </summary>
  public enum ReturnCodes
  {
    /// <summary>
    /// Every member takes the value of the library code with the same name. This is what lets
    /// CMPComms cast a GetLoopValue result to ReturnCodes and test it against KN_E_TIMEOUT to flag
    /// a timed-out loop update.
    /// </summary>
    KN_E_OK = enmKnReturnCodes.KN_E_OK,
    KN_E_FAIL = enmKnReturnCodes.KN_E_FAIL,
    KN_E_BadFnArgs = enmKnReturnCodes.KN_E_BadFnArgs,
    KN_E_NoBuffersFree = enmKnReturnCodes.KN_E_NoBuffersFree,
    KN_E_FileOpen = enmKnReturnCodes.KN_E_FileOpen,
    KN_E_NotImplemented = enmKnReturnCodes.KN_E_NotImplemented,
    KN_E_MemAlloc = enmKnReturnCodes.KN_E_MemAlloc,
    KN_E_APINotInitialised = enmKnReturnCodes.KN_E_APINotInitialised,
    KN_E_CMPInitFail = enmKnReturnCodes.KN_E_CMPInitFail,
    KN_E_TimerInitFail = enmKnReturnCodes.KN_E_TimerInitFail,
    KN_E_LibMainNotInit = enmKnReturnCodes.KN_E_LibMainNotInit,
    KN_E_VXDInitFail = enmKnReturnCodes.KN_E_VXDInitFail,
    KN_E_NotRegistered = enmKnReturnCodes.KN_E_NotRegistered,
    KN_E_BUSY = enmKnReturnCodes.KN_E_BUSY,
    KN_E_NotDebugHost = enmKnReturnCodes.KN_E_NotDebugHost,
    KN_E_BaudRateError = enmKnReturnCodes.KN_E_BaudRateError,
    KN_E_DupNodeId = enmKnReturnCodes.KN_E_DupNodeId,
    KN_E_HardwareFIFOFull = enmKnReturnCodes.KN_E_HardwareFIFOFull,
    KN_E_NotRoutingRegistered = enmKnReturnCodes.KN_E_NotRoutingRegistered,
    KN_E_InvalidNodeId = enmKnReturnCodes.KN_E_InvalidNodeId,
    KN_E_InvalidIndex = enmKnReturnCodes.KN_E_InvalidIndex,
    KN_E_BadParameters = enmKnReturnCodes.KN_E_BadParameters,
    KN_E_WinSockStartFail = enmKnReturnCodes.KN_E_WinSockStartFail,
    KN_E_SocketCreateFail = enmKnReturnCodes.KN_E_SocketCreateFail,
    KN_E_SocketSetupFail = enmKnReturnCodes.KN_E_SocketSetupFail,
    KN_E_SocketConnectFail = enmKnReturnCodes.KN_E_SocketConnectFail,
    KN_E_BadIPAddress = enmKnReturnCodes.KN_E_BadIPAddress,
    KN_E_SocketLimitReached = enmKnReturnCodes.KN_E_SocketLimitReached,
    KN_E_BadAddrDelineators = enmKnReturnCodes.KN_E_BadAddrDelineators,
    KN_E_BadPort = enmKnReturnCodes.KN_E_BadPort,
    KN_E_BadGatewayUnitID = enmKnReturnCodes.KN_E_BadGatewayUnitID,
    KN_E_BadSlotID = enmKnReturnCodes.KN_E_BadSlotID,
    KN_E_BadSubNodeID = enmKnReturnCodes.KN_E_BadSubNodeID,
    KN_E_NodeDoesNotExist = enmKnReturnCodes.KN_E_NodeDoesNotExist,
    KN_E_ClientsRegistered = enmKnReturnCodes.KN_E_ClientsRegistered,
    /// <summary>
    /// The library's matching code ends the read loop in CMPComms' WndProc. That loop keeps calling
    /// GetLoopValue and posting a LoopUpdate for each result until this code comes back. Any other
    /// code, including a timeout, still produces an update.
    /// </summary>
    KN_E_NoLoopValues = enmKnReturnCodes.KN_E_NoLoopValues,
    KN_E_EOF = enmKnReturnCodes.KN_E_EOF,
    KN_E_UNKNOWN = enmKnReturnCodes.KN_E_UNKNOWN,
    KN_E_RDONLY = enmKnReturnCodes.KN_E_RDONLY,
    KN_E_WRONLY = enmKnReturnCodes.KN_E_WRONLY,
    KN_E_OVRANGE = enmKnReturnCodes.KN_E_OVRANGE,
    KN_E_UNAVAILABLE = enmKnReturnCodes.KN_E_UNAVAILABLE,
    KN_E_BAD_TYPE = enmKnReturnCodes.KN_E_BAD_TYPE,
    KN_E_PROTECTED = enmKnReturnCodes.KN_E_PROTECTED,
    KN_E_NOT_SUPP = enmKnReturnCodes.KN_E_NOT_SUPP,
    KN_E_SERVICE_FAIL = enmKnReturnCodes.KN_E_SERVICE_FAIL,
    KN_E_NOFILE = enmKnReturnCodes.KN_E_NOFILE,
    KN_E_FILERROR = enmKnReturnCodes.KN_E_FILERROR,
    KN_E_RESPONSE_TOO_LONG = enmKnReturnCodes.KN_E_RESPONSE_TOO_LONG,
    KN_E_MB_UNK_FC = enmKnReturnCodes.KN_E_MB_UNK_FC,
    KN_E_MB_BAD_DATA_ADDR = enmKnReturnCodes.KN_E_MB_BAD_DATA_ADDR,
    KN_E_MB_BAD_DATA_VAL = enmKnReturnCodes.KN_E_MB_BAD_DATA_VAL,
    KN_E_MB_SVR_FAIL = enmKnReturnCodes.KN_E_MB_SVR_FAIL,
    KN_E_MB_ACK = enmKnReturnCodes.KN_E_MB_ACK,
    KN_E_MB_SVR_BUSY = enmKnReturnCodes.KN_E_MB_SVR_BUSY,
    KN_E_MB_GW_PATH_ERR = enmKnReturnCodes.KN_E_MB_GW_PATH_ERR,
    KN_E_MB_GW_NO_RESP = enmKnReturnCodes.KN_E_MB_GW_NO_RESP,
    KN_E_NO_KN_SERVICE = enmKnReturnCodes.KN_E_NO_KN_SERVICE,
    KN_E_TIMEOUT = enmKnReturnCodes.KN_E_TIMEOUT
    }

  /// <summary>
  /// Status return codes (async and synchronous)
  /// </summary>
  public enum StatusCodes
  {
    /// <summary>
    /// Statuses use 1 for acknowledgement and a distinct negative number for each failure. The
    /// server's own statuses run from -1 down to -22.
    /// </summary>
    KN_ST_EOF = -1,
    KN_ST_UNKNOWN = -2,
    KN_ST_ACK = 1,
    KN_ST_RDONLY = -3,
    KN_ST_WRONLY = -4,
    KN_ST_OVRANGE = -5,
    KN_ST_UNAVAILABLE = -6,
    KN_ST_BAD_TYPE = -7,
    KN_ST_PROTECTED = -8,
    KN_ST_NOT_SUPP = -9,
    KN_ST_FAIL = -10,
    KN_ST_NOFILE = -11,
    KN_ST_FILERROR = -12,
    KN_ST_RESPONSE_TOO_LONG = -13,
    KN_ST_MB_UNK_FC = -14,
    KN_ST_MB_BAD_DATA_ADDR = -15,
    KN_ST_MB_BAD_DATA_VAL = -16,
    KN_ST_MB_SVR_FAIL = -17,
    KN_ST_MB_ACK = -18,
    KN_ST_MB_SVR_BUSY = -19,
    KN_ST_MB_GW_PATH_ERR = -20,
    KN_ST_MB_GW_NO_RESP = -21,
    KN_ST_NO_KN_SERVICE = -22,
    // Names the connection manager (041) uses. The first four match server statuses; the others
    // are link-level faults of other CMP transports that this comms server does not report.
    Ok = KN_ST_ACK,
    /// <summary>
    /// These aliases share values with the server statuses above. For example, ResponseTimeout is
    /// -10 like KN_ST_FAIL, so the two compare equal, and ToString on that value may print either
    /// name.
    /// </summary>
    NoSuchParameter = KN_ST_UNAVAILABLE,
    ResponseTimeout = KN_ST_FAIL,
    DataError = KN_ST_BAD_TYPE,
    /// <summary>
    /// The remaining link-level codes occupy -100 to -121. That is below -22, so none of them
    /// collides with a server status, and each of the 22 values is distinct.
    /// </summary>
    InvalidData = -121,
    NoSuchMenu = -100,
    TcpIpConnectOpenError = -101,
    TcpIpConnectTimeoutError = -102,
    TcpIpSocketError = -103,
    TcpIpTimeout = -104,
    ComChannelOpenError = -105,
    ComChannelError = -106,
    CannotCreateComThread = -107,
    CannotEncodeData = -108,
    CannotDecodeData = -109,
    WrongHeadSignature = -110,
    WrongDataChecksum = -111,
    CannotDecodeResponse = -112,
    WrongMessageSign = -113,
    WrongMessageParameters = -114,
    WrongMessageNumber = -115,
    LowLevelCommunicationError = -116,
    CommunicationProtocolError = -117,
    DriveIoInProgress = -118,
    SdCardAccessError = -119,
    DriveBootExecuteError = -120
  }
}
