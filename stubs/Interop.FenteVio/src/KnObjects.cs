// Stand-in interop declarations: the three FenteVio types only part 123 carries
// (123_FenveZaSetupServicesCommunicatio/src/FenteVio/Kn_objects.cs, an embedded copy of the type
// library's types). That file is left out of 123's build because its other four types repeat
// 014's fuller FenteVio.cs, which is built here; these three are taken from it, so that every
// FenteVio type is built once, in this assembly. KN_ST_OK, the
// status 123 waits for, is added as another name of KN_ST_ACK (123's callers take ACK as success).
namespace FenteVio
{
    using System.Runtime.InteropServices;

    [Guid("B596FA69-510F-44C3-8D6F-9400C20CD68D")]
    public enum enmKnStatusCodes
    {
        KN_ST_ACK = 1, // 0x00000001
        KN_ST_OK = KN_ST_ACK,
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
    }

    [Guid("4FBB998D-AA25-45CE-8FBE-94CD6557F96B")]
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
    }

    [Guid("B24CDC32-3DCB-4804-899A-C2931A880288")]
    [StructLayout(LayoutKind.Sequential, Pack = 8)]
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
    }
}
