/*
 * COM interop value types: enums for call return codes, reply status codes, protocols, baud rates
 * and object kinds, plus two sequential-layout structs for connection settings and for one
 * object's address and value. Each type has a Guid and a TypeIdentifier with the same scope GUID,
 * which lets the runtime treat it as an embedded interop type equivalent to a same-named type
 * elsewhere. Nothing here has behaviour, so the enum values and the struct field order are the
 * whole binary contract.
 */
using System.Runtime.InteropServices;

namespace FenteVio
{
  /// <summary>
  /// Zero is the only success value and every failure is negative, in three bands: -1 to -33, -100
  /// and -101, and -150 to -172. The trailing hex comments show each value as an unsigned 32-bit
  /// two's complement pattern, e.g. -2 is 0xFFFFFFFE.
  /// </summary>
  [Guid("F6D314B9-15D2-4D31-AC72-711A0FF8C506")]
  [TypeIdentifier("717741d0-c437-42b6-8b1b-85115df47dc0", "FenteVio.enmKnReturnCodes")]
  public enum enmKnReturnCodes
  {
    KN_E_OK = 0, // 0x00000000
    KN_E_FAIL = -1, // 0xFFFFFFFF
    KN_E_BadFnArgs = -2, // 0xFFFFFFFE
    KN_E_NoBuffersFree = -3, // 0xFFFFFFFD
    KN_E_FileOpen = -4, // 0xFFFFFFFC
    KN_E_NotImplemented = -5, // 0xFFFFFFFB
    KN_E_MemAlloc = -6, // 0xFFFFFFFA
    KN_E_APINotInitialised = -7, // 0xFFFFFFF9
    KN_E_CMPInitFail = -8, // 0xFFFFFFF8
    KN_E_TimerInitFail = -9, // 0xFFFFFFF7
    KN_E_LibMainNotInit = -10, // 0xFFFFFFF6
    KN_E_VXDInitFail = -11, // 0xFFFFFFF5
    KN_E_NotRegistered = -12, // 0xFFFFFFF4
    KN_E_BUSY = -13, // 0xFFFFFFF3
    KN_E_NotDebugHost = -14, // 0xFFFFFFF2
    KN_E_BaudRateError = -15, // 0xFFFFFFF1
    KN_E_DupNodeId = -16, // 0xFFFFFFF0
    KN_E_HardwareFIFOFull = -17, // 0xFFFFFFEF
    KN_E_NotRoutingRegistered = -18, // 0xFFFFFFEE
    KN_E_InvalidNodeId = -19, // 0xFFFFFFED
    KN_E_InvalidIndex = -20, // 0xFFFFFFEC
    KN_E_BadParameters = -21, // 0xFFFFFFEB
    KN_E_WinSockStartFail = -22, // 0xFFFFFFEA
    KN_E_SocketCreateFail = -23, // 0xFFFFFFE9
    KN_E_SocketSetupFail = -24, // 0xFFFFFFE8
    KN_E_SocketConnectFail = -25, // 0xFFFFFFE7
    KN_E_BadIPAddress = -26, // 0xFFFFFFE6
    KN_E_SocketLimitReached = -27, // 0xFFFFFFE5
    KN_E_BadAddrDelineators = -28, // 0xFFFFFFE4
    KN_E_BadPort = -29, // 0xFFFFFFE3
    KN_E_BadGatewayUnitID = -30, // 0xFFFFFFE2
    KN_E_BadSlotID = -31, // 0xFFFFFFE1
    KN_E_BadSubNodeID = -32, // 0xFFFFFFE0
    KN_E_NodeDoesNotExist = -33, // 0xFFFFFFDF
    KN_E_ClientsRegistered = -100, // 0xFFFFFF9C
    KN_E_NoLoopValues = -101, // 0xFFFFFF9B
    /// <summary>
    /// From here to -171, each name matches an enmKnStatusCodes member whose value is 149 higher.
    /// For example, KN_E_NOFILE -160 pairs with KN_ST_NOFILE -11, and KN_E_SERVICE_FAIL -159 lines
    /// up with KN_ST_FAIL -10.
    /// </summary>
    KN_E_EOF = -150, // 0xFFFFFF6A
    KN_E_UNKNOWN = -151, // 0xFFFFFF69
    KN_E_RDONLY = -152, // 0xFFFFFF68
    KN_E_WRONLY = -153, // 0xFFFFFF67
    KN_E_OVRANGE = -154, // 0xFFFFFF66
    KN_E_UNAVAILABLE = -155, // 0xFFFFFF65
    KN_E_BAD_TYPE = -156, // 0xFFFFFF64
    KN_E_PROTECTED = -157, // 0xFFFFFF63
    KN_E_NOT_SUPP = -158, // 0xFFFFFF62
    KN_E_SERVICE_FAIL = -159, // 0xFFFFFF61
    KN_E_NOFILE = -160, // 0xFFFFFF60
    KN_E_FILERROR = -161, // 0xFFFFFF5F
    KN_E_RESPONSE_TOO_LONG = -162, // 0xFFFFFF5E
    KN_E_MB_UNK_FC = -163, // 0xFFFFFF5D
    KN_E_MB_BAD_DATA_ADDR = -164, // 0xFFFFFF5C
    KN_E_MB_BAD_DATA_VAL = -165, // 0xFFFFFF5B
    KN_E_MB_SVR_FAIL = -166, // 0xFFFFFF5A
    KN_E_MB_ACK = -167, // 0xFFFFFF59
    KN_E_MB_SVR_BUSY = -168, // 0xFFFFFF58
    KN_E_MB_GW_PATH_ERR = -169, // 0xFFFFFF57
    KN_E_MB_GW_NO_RESP = -170, // 0xFFFFFF56
    KN_E_NO_KN_SERVICE = -171, // 0xFFFFFF55
    /// <summary>
    /// KN_E_TIMEOUT has no status-code counterpart.
    /// </summary>
    KN_E_TIMEOUT = -172, // 0xFFFFFF54
  } // enmKnReturnCodes

  /// <summary>
  /// KN_ST_ACK 1 is the only non-negative status and there is no zero member, so
  /// default(enmKnStatusCodes) holds an unnamed value.
  /// </summary>
  [Guid("B596FA69-510F-44C3-8D6F-9400C20CD68D")]
  [TypeIdentifier("717741d0-c437-42b6-8b1b-85115df47dc0", "FenteVio.enmKnStatusCodes")]
  public enum enmKnStatusCodes
  {
    KN_ST_ACK = 1, // 0x00000001
    KN_ST_EOF = -1, // 0xFFFFFFFF
    KN_ST_UNKNOWN = -2, // 0xFFFFFFFE
    KN_ST_RDONLY = -3, // 0xFFFFFFFD
    KN_ST_WRONLY = -4, // 0xFFFFFFFC
    KN_ST_OVRANGE = -5, // 0xFFFFFFFB
    KN_ST_UNAVAILABLE = -6, // 0xFFFFFFFA
    KN_ST_BAD_TYPE = -7, // 0xFFFFFFF9
    KN_ST_PROTECTED = -8, // 0xFFFFFFF8
    KN_ST_NOT_SUPP = -9, // 0xFFFFFFF7
    KN_ST_FAIL = -10, // 0xFFFFFFF6
    KN_ST_NOFILE = -11, // 0xFFFFFFF5
    KN_ST_FILERROR = -12, // 0xFFFFFFF4
    KN_ST_RESPONSE_TOO_LONG = -13, // 0xFFFFFFF3
    KN_ST_MB_UNK_FC = -14, // 0xFFFFFFF2
    KN_ST_MB_BAD_DATA_ADDR = -15, // 0xFFFFFFF1
    KN_ST_MB_BAD_DATA_VAL = -16, // 0xFFFFFFF0
    KN_ST_MB_SVR_FAIL = -17, // 0xFFFFFFEF
    KN_ST_MB_ACK = -18, // 0xFFFFFFEE
    KN_ST_MB_SVR_BUSY = -19, // 0xFFFFFFED
    KN_ST_MB_GW_PATH_ERR = -20, // 0xFFFFFFEC
    KN_ST_MB_GW_NO_RESP = -21, // 0xFFFFFFEB
    KN_ST_NO_KN_SERVICE = -22, // 0xFFFFFFEA
  } // enmKnStatusCodes

  /// <summary>
  /// Values run contiguously from 0 to 6, so a default value of 0 selects KN_PROTOCOL_CTNET.
  /// </summary>
  [Guid("9DEE7448-F9D6-47D2-8A72-E90E746F2261")]
  [TypeIdentifier("717741d0-c437-42b6-8b1b-85115df47dc0", "FenteVio.enmKnProtocols")]
  public enum enmKnProtocols
  {
    KN_PROTOCOL_CTNET = 0,
    KN_PROTOCOL_MD29MON = 1,
    KN_PROTOCOL_ANSI = 2,
    KN_PROTOCOL_CTMODBUS = 3,
    KN_PROTOCOL_CTMODTCP = 4,
    KN_PROTOCOL_CTEMODRTU = 5,
    KN_PROTOCOL_CTEMODTCP = 6,
  } // enmKnProtocols

  /// <summary>
  /// Values are not contiguous: no member is defined for 3 to 6, and a default of 0 reads as
  /// KN_BAUD_5M.
  /// </summary>
  [Guid("22546D79-8908-47F2-B57D-64459358FCE6")]
  [TypeIdentifier("717741d0-c437-42b6-8b1b-85115df47dc0", "FenteVio.enmKnBaudRates")]
  public enum enmKnBaudRates
  {
    KN_BAUD_5M = 0,
    KN_BAUD_2M5 = 1,
    KN_BAUD_1M25 = 2,
    KN_BAUD_38400 = 7,
    KN_BAUD_19200 = 8,
    KN_BAUD_9600 = 9,
    KN_BAUD_4800 = 10, // 0x0000000A
    KN_BAUD_2400 = 11, // 0x0000000B
    KN_BAUD_1200 = 12, // 0x0000000C
    KN_BAUD_600 = 13, // 0x0000000D
    KN_BAUD_300 = 14, // 0x0000000E
  } // enmKnBaudRates

  /// <summary>
  /// Each *_INVALID member is its valid counterpart with bit 0x80 set, e.g. KN_OBJ_VAR_INT 3
  /// becomes 131 (0x83). A value of 0 names no member.
  /// </summary>
  [Guid("4FBB998D-AA25-45CE-8FBE-94CD6557F96B")]
  [TypeIdentifier("717741d0-c437-42b6-8b1b-85115df47dc0", "FenteVio.enmKN_OBJ_Types")]
  public enum enmKN_OBJ_Types
  {
    KN_OBJ_REG = 1,
    KN_OBJ_VAR_FLOAT = 2,
    KN_OBJ_VAR_INT = 3,
    KN_OBJ_VAR_SINGLE = 4,
    KN_OBJ_REG_INVALID = 129, // 0x00000081
    KN_OBJ_VAR_FLOAT_INVALID = 130, // 0x00000082
    KN_OBJ_VAR_INT_INVALID = 131, // 0x00000083
    KN_OBJ_VAR_SINGLE_INVALID = 132, // 0x00000084
  } // enmKN_OBJ_Types

  /// <summary>
  /// Nineteen 4-byte fields, with both enums int-backed, laid out in declaration order give a
  /// 76-byte block with no padding under Pack = 4. Reordering, adding or removing a field changes
  /// that layout.
  /// </summary>
  [Guid("83BD167E-7BC3-4361-BDC5-43C5E193FFA3")]
  [StructLayout(LayoutKind.Sequential, Pack = 4)]
  [TypeIdentifier("717741d0-c437-42b6-8b1b-85115df47dc0", "FenteVio.KNM_PARAMETERS")]
  public struct KNM_PARAMETERS
  {
    public enmKnProtocols Protocol;
    public enmKnBaudRates BaudRate;
    public int Port;
    public int NodeId;
    public int Adapter;
    public int TimeOut;
    public int EraseTimeOut;
    public int SilentPeriod;
    public int TxSilentPeriod;
    public int ProgTimeOut;
    public int TurnAroundDelay;
    public int TickRate;
    public int BaseAddr;
    public int OutputMode;
    public int AdapterType;
    public int Debug;
    public int ReconDelay;
    public int TCPIPTimeout;
    public int TCPIPPort;
  } // KNM_PARAMETERS

  /// <summary>
  /// Pack = 8 lets Value_D sit on an 8-byte boundary. The five ints fill offsets 0-19 and four
  /// padding bytes follow. Value_D then takes 24-31, Exponent 32 and BitNumber 36, for a 40-byte
  /// struct.
  /// </summary>
  [Guid("B24CDC32-3DCB-4804-899A-C2931A880288")]
  [StructLayout(LayoutKind.Sequential, Pack = 8)]
  [TypeIdentifier("717741d0-c437-42b6-8b1b-85115df47dc0", "FenteVio.KNM_OBJ")]
  public struct KNM_OBJ
  {
    public enmKN_OBJ_Types ObjType;
    public int AddrHigh;
    public int AddrLow;
    public int Index;
    public int Value_I;
    public double Value_D;
    public int Exponent;
    public int BitNumber;
  } // KNM_OBJ
}
