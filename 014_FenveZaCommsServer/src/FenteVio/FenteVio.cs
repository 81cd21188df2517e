/*
 * Declares the managed view of a COM library that reports and sets network settings for nodes:
 * ComImport interfaces that the runtime binds to COM objects by their GUIDs, a fixed-layout
 * parameter structure for the native side, and enums for protocols, baud rates, return codes, node
 * types and signalling methods. None of the interface members has a managed body; each call goes
 * through the runtime callable wrapper, and the marshaller converts strings to and from BSTRs.
 * INode3 and IUnconfiguredNode2 extend their base interfaces with higher DispIds.
 * INodeConfiguration and IUnconfiguredNode.SetConfiguration read and write a node's addressing.
 * Enum values must equal the numbers the COM side uses, so none may be renumbered.
 */
namespace FenteVio
{
    using System;
    using System.Diagnostics;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;


    /// <summary>
    /// Adds three read-only properties to INode2. Late-bound callers find members by DispId, so
    /// changing 17, 19 or 21 breaks dispatch calls even when the name stays the same. The
    /// declaration order sets the slot each getter is called through, so new members belong at the
    /// end, never between existing ones.
    /// </summary>
    [Guid("112ECC86-D2DC-4E75-AD68-A1581EE57404")]
    [TypeLibType(4432)]
    [ComImport]
    public interface INode3 : INode2
    {
        /// Return Type: BSTR->OLECHAR*
        [DispId(17)]
        string TypeName
        {
            // InternalCall with the Runtime code type leaves the getter without a managed body, so
            // the call goes straight to the COM object. The BStr return attribute makes the
            // marshaller turn the returned BSTR into a managed string.
            [DispId(17), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), TypeLibFunc(64)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        /// Return Type: BSTR->OLECHAR*
        [DispId(19)]
        string DiscoveryAdapterMAC
        {
            // IUnconfiguredNode2 also has a DiscoveryAdapterMAC property, but at DispId 14. A
            // dispatch caller must use the id that belongs to the interface it holds.
            [DispId(19), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), TypeLibFunc(64)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        /// Return Type: int
        [DispId(21)]
        int DeviceTypeId
        {
            // No MarshalAs is needed here, because an int crosses the COM boundary unchanged.
            [DispId(21), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), TypeLibFunc(64)]
            get;
        }
    }


    /// <summary>
    /// Looks up a node by a pair of MAC addresses and returns nine results through out parameters
    /// in one call. The bool result and the two bool outputs use VARIANT_BOOL, the COM default.
    /// Each out string is converted from the BSTR the COM side returns, and a null BSTR arrives as
    /// null.
    /// </summary>
    [Guid("36CE8B81-EA1D-4C8C-94C7-6332E56D51C1")]
    [TypeLibType(4160)]
    [ComImport]
    public interface INodeConfiguration
    {

        /// Return Type: VARIANT_BOOL
        ///MasterMACAddress: BSTR->OLECHAR*
        ///NodeMACAddress: BSTR->OLECHAR*
        ///Relay: int*
        ///DHCPEnabled: VARIANT_BOOL*
        ///DHCPAcquired: VARIANT_BOOL*
        ///NodeIPAddress: BSTR*
        ///Netmask: BSTR*
        ///Gateway: BSTR*
        ///GroupID: int*
        ///NodeId: int*
        ///Type: BSTR*
        [DispId(2)]
        [return: MarshalAs(UnmanagedType.VariantBool)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), TypeLibFunc(64)]
        bool GetNodeConfiguration([In, MarshalAs(UnmanagedType.BStr)] string MasterMACAddress, [In, MarshalAs(UnmanagedType.BStr)] string NodeMACAddress, out int Relay, out bool DHCPEnabled, out bool DHCPAcquired, [Out, MarshalAs(UnmanagedType.BStr)] out string NodeIPAddress, [Out, MarshalAs(UnmanagedType.BStr)] out string Netmask, [Out, MarshalAs(UnmanagedType.BStr)] out string Gateway, out int GroupID, out int NodeId, [Out, MarshalAs(UnmanagedType.BStr)] out string Type);
    }


    /// <summary>
    /// Describes a node that has not yet been set up. Ten read-only getters use DispIds 1 to 10,
    /// and SetConfiguration follows at 11. The getters only report values; any change to the node's
    /// addressing goes through SetConfiguration, which takes DHCP, IP, netmask, gateway, group and
    /// node id together with the two credential strings.
    /// </summary>
    [Guid("6E5F0748-0CDD-415B-82D9-C5E1A2B8CA1B")]
    [TypeLibType(4112)]
    [ComImport]
    public interface IUnconfiguredNode
    {

        /// <summary>
        /// The MAC address comes back as a BSTR-converted string and is not parsed or validated on
        /// the managed side.
        /// </summary>
        [DispId(1)]
        string MACAddress
        {
            [DispId(1), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), TypeLibFunc(64)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        [DispId(2)]
        string TypeName
        {
            [DispId(2), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), TypeLibFunc(64)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        [DispId(3)]
        string Name
        {
            [DispId(3), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), TypeLibFunc(64)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        /// <summary>
        /// IPAddress, Netmask and Gateway are all returned as plain strings, so any parsing into
        /// address types is left to the caller.
        /// </summary>
        [DispId(4)]
        string IPAddress
        {
            [DispId(4), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), TypeLibFunc(64)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        [DispId(5)]
        string Netmask
        {
            [DispId(5), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), TypeLibFunc(64)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        [DispId(6)]
        string Gateway
        {
            [DispId(6), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), TypeLibFunc(64)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        /// <summary>
        /// EthernetGroupID and EthernetNodeID are plain ints. They are the read-side counterparts
        /// of the GroupID and NodeId arguments that SetConfiguration takes.
        /// </summary>
        [DispId(7)]
        int EthernetGroupID
        {
            [DispId(7), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), TypeLibFunc(64)]
            get;
        }

        [DispId(8)]
        int EthernetNodeID
        {
            [DispId(8), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), TypeLibFunc(64)]
            get;
        }

        /// <summary>
        /// A bool getter without MarshalAs is marshalled as VARIANT_BOOL under COM interop
        /// defaults, which matches the explicit VariantBool used on the method results.
        /// </summary>
        [DispId(9)]
        bool DHCPEnabled
        {
            [DispId(9), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), TypeLibFunc(64)]
            get;
        }

        /// <summary>
        /// This flag is separate from DHCPEnabled at DispId 9. Both are plain getters, so reading
        /// one does not refresh the other.
        /// </summary>
        [DispId(10)]
        bool DHCPAquired
        {
            [DispId(10), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), TypeLibFunc(64)]
            get;
        }

        /// Return Type: VARIANT_BOOL
        ///EnableDHCP: VARIANT_BOOL->VARIANT_BOOL
        ///NodeIPAddress: BSTR->OLECHAR*
        ///Netmask: BSTR->OLECHAR*
        ///Gateway: BSTR->OLECHAR*
        ///GroupID: int->int
        ///NodeId: int->int
        ///Username: BSTR->OLECHAR*
        ///Password: BSTR->OLECHAR*
        [DispId(11)]
        [return: MarshalAs(UnmanagedType.VariantBool)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), TypeLibFunc(64)]
        bool SetConfiguration([In] bool EnableDHCP, [In, MarshalAs(UnmanagedType.BStr)] string NodeIPAddress, [In, MarshalAs(UnmanagedType.BStr)] string Netmask, [In, MarshalAs(UnmanagedType.BStr)] string Gateway, [In] int GroupID, [In] int NodeId, [In, MarshalAs(UnmanagedType.BStr)] string Username, [In, MarshalAs(UnmanagedType.BStr)] string Password);
    }


    /// <summary>
    /// Adds three getters at DispIds 12 to 14. They continue on from the base interface's highest
    /// id, 11, so no two members on the same object share an id.
    /// </summary>
    [Guid("16D6555C-A511-4CBD-B5F4-3724A7169FDC")]
    [TypeLibType(4112)]
    [ComImport]
    public interface IUnconfiguredNode2 : IUnconfiguredNode
    {

        /// <summary>
        /// This DeviceTypeId is DispId 12, while INode3 exposes a property with the same name at
        /// DispId 21. Id-based callers must not mix them up.
        /// </summary>
        [DispId(12)]
        int DeviceTypeId
        {
            [DispId(12), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), TypeLibFunc(64)]
            get;
        }

        /// <summary>
        /// DeviceId is a separate value from DeviceTypeId and is also a plain int getter.
        /// </summary>
        [DispId(13)]
        int DeviceId
        {
            [DispId(13), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), TypeLibFunc(64)]
            get;
        }

        [DispId(14)]
        string DiscoveryAdapterMAC
        {
            [DispId(14), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), TypeLibFunc(64)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }
    }


    /// <summary>
    /// Sequential layout with Pack = 4 keeps the fields in declared order. Every field is a 4-byte
    /// int or int-based enum, so there is no padding and the struct takes 19 × 4 = 76 bytes. Field
    /// order and types must match the native definition, since inserting, removing or reordering a
    /// field shifts every later value. As a struct it is copied on assignment and when passed by
    /// value.
    /// </summary>
    [Guid("83BD167E-7BC3-4361-BDC5-43C5E193FFA3")]
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    public struct KNM_PARAMETERS
    {

        /// enmKnProtocols->FenteVio.enmKnProtocols
        public enmKnProtocols Protocol;

        /// enmKnBaudRates->FenteVio.enmKnBaudRates
        public enmKnBaudRates BaudRate;

        /// int->int
        public int Port;

        /// int->int
        public int NodeId;

        /// int->int
        public int Adapter;

        /// int->int
        public int TimeOut;

        /// int->int
        public int EraseTimeOut;

        /// int->int
        public int SilentPeriod;

        /// int->int
        public int TxSilentPeriod;

        /// int->int
        public int ProgTimeOut;

        /// int->int
        public int TurnAroundDelay;

        /// int->int
        public int TickRate;

        /// int->int
        public int BaseAddr;

        /// int->int
        public int OutputMode;

        /// int->int
        public int AdapterType;

        /// int->int
        public int Debug;

        /// int->int
        public int ReconDelay;

        /// int->int
        public int TCPIPTimeout;

        /// int->int
        public int TCPIPPort;
    }


    /// <summary>
    /// Three transport choices numbered 0 to 2. The TypeLibType attribute hides the enum from type
    /// library browsers but does not change its values.
    /// </summary>
    [Guid("258323B0-785E-42F8-9D1B-84AECD2C1EC2")]
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    public enum T_ECMP_PROTOCOL
    {

        ECMP_RTU = 0,

        ECMP_ETHERNET = 1,

        ECMP_BLUETOOTH = 2,
    }


    /// Order in which multiple Explorer flags are added determines order of
    /// execution.
    [Guid("CEB41769-D35A-4776-8C5C-AFA7F282D35A")]
    public enum enmExplorerOptions
    {

        /// No explorer specific options.
        None = 0,

        /// Results should be in hierarchical order. This includes Connections ->
        /// Gateways -> Nodes.
        HierarchicalECMPResults = 1,

        /// Use the Node's Drive ID (parameter 50000.1) to deteremine if the drive is
        /// hardware or software enabled. If software enabled, we may not be able
        /// to determine whether an option is fitted until runtime.
        ExtrapolateECMPDriveTargetId = 2,
    }


    /// Use to indicate explorer status when returning from success
    /// Explorer or when explorer returns KN_E_FAIL and an explorer
    /// status is necessary to determine the failure reason.
    [Guid("6E3E43A7-1830-4C26-A0C6-31EE0FE74DC2")]
    public enum enmExplorerStatus
    {

        /// Default status value.
        ExplorerOK = 0,

        /// Invalid argument passed to Explorer.
        ExplorerArgumentsInvalid = 1,

        /// Invalid protocol for an explorer option.
        ExplorerInvalidProtocol = 2,
    }


    /// <summary>
    /// These values are codes, not rates: KN_BAUD_9600 is 9, not 9600, so a rate must be mapped by
    /// name and never cast from its number. Codes 3 to 6 have no member, so casting an int in that
    /// range gives an unnamed value that Enum.IsDefined rejects. From 7 on, each step up by one
    /// halves the rate: 7 → 38400, 8 → 19200, down to 14 → 300.
    /// </summary>
    [Guid("22546D79-8908-47F2-B57D-64459358FCE6")]
    public enum enmKnBaudRates
    {

        /// <summary>
        /// The three fastest codes follow the same halving pattern: 0 is 5M, 1 is 2M5 and 2 is
        /// 1M25.
        /// </summary>
        KN_BAUD_5M = 0,

        KN_BAUD_2M5 = 1,

        KN_BAUD_1M25 = 2,

        KN_BAUD_38400 = 7,

        KN_BAUD_19200 = 8,

        KN_BAUD_9600 = 9,

        KN_BAUD_4800 = 10,

        KN_BAUD_2400 = 11,

        KN_BAUD_1200 = 12,

        KN_BAUD_600 = 13,

        KN_BAUD_300 = 14,
    }


    /// <summary>
    /// Values run from 0 to 6 without gaps. They fill the Protocol field of KNM_PARAMETERS, whose
    /// first slot is therefore a 4-byte protocol code.
    /// </summary>
    [Guid("9DEE7448-F9D6-47D2-8A72-E90E746F2261")]
    public enum enmKnProtocols
    {

        /// KN_PROTOCOL_DEF->KN_PROTOCOL_CTNET
        KN_PROTOCOL_CTNET = 0,

        /// KN_PROTOCOL_MD27->KN_PROTOCOL_MD29MON
        KN_PROTOCOL_MD29MON = 1,

        /// KN_PROTOCOL_ANSI_HP->KN_PROTOCOL_ANSI
        KN_PROTOCOL_ANSI = 2,

        /// KN_PROTOCOL_CTMODBUS->KN_PROTOCOL_CTMODBUS
        KN_PROTOCOL_CTMODBUS = 3,

        /// KN_PROTOCOL_CTMODTCP->KN_PROTOCOL_CTMODTCP
        KN_PROTOCOL_CTMODTCP = 4,

        /// KN_PROTOCOL_CTEMODRTU->KN_PROTOCOL_CTEMODRTU
        KN_PROTOCOL_CTEMODRTU = 5,

        /// KN_PROTOCOL_CTEMODTCP->KN_PROTOCOL_CTEMODTCP
        KN_PROTOCOL_CTEMODTCP = 6,
    }


    /// <summary>
    /// Zero is success and every failure is negative, so one comparison against KN_E_OK separates
    /// success from failure. The failures fall in three unbroken runs, -1 to -33, -100 to -101 and
    /// -150 to -172.
    /// </summary>
    [Guid("F6D314B9-15D2-4D31-AC72-711A0FF8C506")]
    public enum enmKnReturnCodes
    {

        /// KN_E_OK->KN_E_OK
        KN_E_OK = 0,

        // Names callers use for KN_E_OK.
        KN_RC_OK = KN_E_OK,
        /// <summary>
        /// All three names have the value 0 and compare equal. Enum.ToString on 0 may return any of
        /// them, so code should not branch on the returned text.
        /// </summary>
        KN_RETURN_SUCCESS = KN_E_OK,

        /// KN_E_FAIL->KN_E_FAIL
        KN_E_FAIL = -1,

        /// KN_E_BadFnArgs->KN_E_BadFnArgs
        KN_E_BadFnArgs = -2,

        /// KN_E_NoBuffersFree->KN_E_NoBuffersFree
        KN_E_NoBuffersFree = -3,

        /// KN_E_FileOpen->KN_E_FileOpen
        KN_E_FileOpen = -4,

        /// KN_E_NotImplemented->KN_E_NotImplemented
        KN_E_NotImplemented = -5,

        /// KN_E_MemAlloc->KN_E_MemAlloc
        KN_E_MemAlloc = -6,

        /// KN_E_APINotInitialised->KN_E_APINotInitialised
        KN_E_APINotInitialised = -7,

        /// KN_E_CMPInitFail->KN_E_CMPInitFail
        KN_E_CMPInitFail = -8,

        /// KN_E_TimerInitFail->KN_E_TimerInitFail
        KN_E_TimerInitFail = -9,

        /// KN_E_LibMainNotInit->KN_E_LibMainNotInit
        KN_E_LibMainNotInit = -10,

        /// KN_E_VXDInitFail->KN_E_VXDInitFail
        KN_E_VXDInitFail = -11,

        /// KN_E_NotRegistered->KN_E_NotRegistered
        KN_E_NotRegistered = -12,

        /// KN_E_BUSY->KN_E_BUSY
        KN_E_BUSY = -13,

        /// KN_E_NotDebugHost->KN_E_NotDebugHost
        KN_E_NotDebugHost = -14,

        /// KN_E_BaudRateError->KN_E_BaudRateError
        KN_E_BaudRateError = -15,

        /// KN_E_DupNodeId->KN_E_DupNodeId
        KN_E_DupNodeId = -16,

        /// KN_E_HardwareFIFOFull->KN_E_HardwareFIFOFull
        KN_E_HardwareFIFOFull = -17,

        /// KN_E_NotRoutingRegistered->KN_E_NotRoutingRegistered
        KN_E_NotRoutingRegistered = -18,

        /// KN_E_InvalidNodeId->KN_E_InvalidNodeId
        KN_E_InvalidNodeId = -19,

        /// KN_E_InvalidIndex->KN_E_InvalidIndex
        KN_E_InvalidIndex = -20,

        /// KN_E_BadParameters->KN_E_BadParameters
        KN_E_BadParameters = -21,

        /// KN_E_WinSockStartFail->KN_E_WinSockStartFail
        KN_E_WinSockStartFail = -22,

        /// KN_E_SocketCreateFail->KN_E_SocketCreateFail
        KN_E_SocketCreateFail = -23,

        /// KN_E_SocketSetupFail->KN_E_SocketSetupFail
        KN_E_SocketSetupFail = -24,

        /// KN_E_SocketConnectFail->KN_E_SocketConnectFail
        KN_E_SocketConnectFail = -25,

        /// KN_E_BadIPAddress->KN_E_BadIPAddress
        KN_E_BadIPAddress = -26,

        /// KN_E_SocketLimitReached->KN_E_SocketLimitReached
        KN_E_SocketLimitReached = -27,

        /// KN_E_BadAddrDelineators->KN_E_BadAddrDelineators
        KN_E_BadAddrDelineators = -28,

        /// KN_E_BadPort->KN_E_BadPort
        KN_E_BadPort = -29,

        /// KN_E_BadGatewayUnitID->KN_E_BadGatewayUnitID
        KN_E_BadGatewayUnitID = -30,

        /// KN_E_BadSlotID->KN_E_BadSlotID
        KN_E_BadSlotID = -31,

        /// KN_E_BadSubNodeID->KN_E_BadSubNodeID
        KN_E_BadSubNodeID = -32,

        /// KN_E_NodeDoesNotExist->KN_E_NodeDoesNotExist
        KN_E_NodeDoesNotExist = -33,

        /// KN_E_ClientsRegistered->KN_E_ClientsRegistered
        KN_E_ClientsRegistered = -100,

        /// KN_E_NoLoopValues->KN_E_NoLoopValues
        KN_E_NoLoopValues = -101,

        /// KN_E_EOF->KN_E_EOF
        KN_E_EOF = -150,

        /// KN_E_UNKNOWN->KN_E_UNKNOWN
        KN_E_UNKNOWN = -151,

        /// KN_E_RDONLY->KN_E_RDONLY
        KN_E_RDONLY = -152,

        /// KN_E_WRONLY->KN_E_WRONLY
        KN_E_WRONLY = -153,

        /// KN_E_OVRANGE->KN_E_OVRANGE
        KN_E_OVRANGE = -154,

        /// KN_E_NOTAVAIL->KN_E_UNAVAILABLE
        KN_E_UNAVAILABLE = -155,

        /// KN_E_BADTYPE->KN_E_BAD_TYPE
        KN_E_BAD_TYPE = -156,

        /// KN_E_PROTECTED->KN_E_PROTECTED
        KN_E_PROTECTED = -157,

        /// KN_E_NOT_SUPP->KN_E_NOT_SUPP
        KN_E_NOT_SUPP = -158,

        /// KN_E_SERVICE_FAIL->KN_E_SERVICE_FAIL
        KN_E_SERVICE_FAIL = -159,

        /// KN_E_NOFILE->KN_E_NOFILE
        KN_E_NOFILE = -160,

        /// KN_E_FILERROR->KN_E_FILERROR
        KN_E_FILERROR = -161,

        /// KN_E_RESPONSE_TOO_LONG->KN_E_RESPONSE_TOO_LONG
        KN_E_RESPONSE_TOO_LONG = -162,

        /// KN_E_MB_UNK_FC->KN_E_MB_UNK_FC
        KN_E_MB_UNK_FC = -163,

        /// KN_E_MB_BAD_DATA_ADDR->KN_E_MB_BAD_DATA_ADDR
        KN_E_MB_BAD_DATA_ADDR = -164,

        /// KN_E_MB_BAD_DATA_VAL->KN_E_MB_BAD_DATA_VAL
        KN_E_MB_BAD_DATA_VAL = -165,

        /// KN_E_MB_SVR_FAIL->KN_E_MB_SVR_FAIL
        KN_E_MB_SVR_FAIL = -166,

        /// KN_E_MB_ACK->KN_E_MB_ACK
        KN_E_MB_ACK = -167,

        /// KN_E_MB_SVR_BUSY->KN_E_MB_SVR_BUSY
        KN_E_MB_SVR_BUSY = -168,

        /// KN_E_MB_GW_PATH_ERR->KN_E_MB_GW_PATH_ERR
        KN_E_MB_GW_PATH_ERR = -169,

        /// KN_E_MB_GW_NO_RESP->KN_E_MB_GW_NO_RESP
        KN_E_MB_GW_NO_RESP = -170,

        /// KN_E_NO_KN_SERVICE->KN_E_NO_KN_SERVICE
        KN_E_NO_KN_SERVICE = -171,

        /// KN_E_TIMEOUT->KN_E_TIMEOUT
        KN_E_TIMEOUT = -172,
    }


    /// <summary>
    /// The hex in each member's comment matches its decimal value, e.g. 0x611 = 1553 and 0x0F0000 =
    /// 983040 = 15 &lt;&lt; 16. Two pairs of names share a value, NodeGT8 and NodeECMP at 2047, and
    /// NodeUnidriveM_GT8 and NodeECMPExtrapolationEnd at 2046, so ToString and switch labels cannot
    /// tell the names in a pair apart. The range from NodeECMPExtrapolationStart (1920) to End
    /// (2046) contains 2043 to 2046 but not 2047.
    /// </summary>
    [Guid("8E586D6E-90F6-45EA-807C-999041C56FD8")]
    public enum enmNodeTypes
    {

        /// 0x000
        NodePC = 0,

        /// 0x001
        NodeUD70 = 1,

        /// 0x002
        NodeUnidriveSP = 2,

        /// 0x003
        NodeSMAppsLite = 3,

        /// 0x004
        NodeSMApps = 4,

        /// 0x103
        NodeMD29Mentor = 259,

        /// 0x203
        NodeMD29Vector = 515,

        /// 0x303
        NodeMD29CDE750 = 771,

        /// 0x403
        NodeMD29CDE7500 = 1027,

        /// 0x611
        NodeBK7200 = 1553,

        /// 0x006
        NodeCommanderSK = 6,

        /// 0x00A
        NodeSMEthernet = 10,

        /// 0x00B
        NodeSMAppsLiteV2 = 11,

        /// 0x014
        NodeSMRegister = 20,

        /// 0x016
        NodeMentorMP = 22,

        /// 0x01A
        NodeSIAppsRA = 26,

        /// 0x0F
        NodeDigitAx = 15,

        /// 0x0F0000
        NodeDigitAxIndexer = 983040,

        /// 0x0F0001
        NodeDigitAxMotion = 983041,

        /// 0x7FF
        NodeGT8 = 2047,

        /// 0x310
        NodeMCi210 = 784,

        /// 0x311
        NodeMCi200 = 785,

        /// 0x312
        NodeMCi205 = 786,

        /// 0x430
        NodeEthernetFFM = 1072,

        /// 0x431
        NodeSIEtherCAT = 1073,

        /// 0x433
        NodeSIEthernet = 1075,

        /// 0x435
        NodeSIEtherCAT_FFM = 1077,

        /// 0x437
        NodeSIEthernet_RR_FFM = 1079,

        /// 0x0FF
        NodeUnknown = 255,

        // Used by NetworkExplorer.GetOptionInformation but missing from this declaration; values
        // chosen clear of the others (the comms server stand-in reports no nodes).
        NodeMissing = 254,

        /// <summary>
        /// 253, 254 and 255 are each used by only one member, so NodeCTSoftDrive, NodeMissing and
        /// NodeUnknown stay distinguishable from one another.
        /// </summary>
        NodeCTSoftDrive = 253,

        /// 0x7FF
        NodeECMP = 2047,

        /// 0x780
        NodeECMPExtrapolationStart = 1920,

        /// 0x7FE
        NodeUnidriveM_GT8 = 2046,

        /// 0x7FD
        NodeUnidriveM_OLY = 2045,

        /// 0x7FC
        NodeElevatorDrive = 2044,

        /// 0x7FB
        NodeM75XDrive = 2043,

        /// 0x7FE
        NodeECMPExtrapolationEnd = 2046,
    }


    /// <summary>
    /// Codes 0 to 7 alternate in pairs: the even value is the post-message form and the next odd
    /// value is the poll-for-response form of the same variant, e.g. 4 and 5 for loop stream.
    /// KN_RAISE_EVENT at 8 has no pair.
    /// </summary>
    [Guid("6E7DE267-78D7-41DC-86AE-B6F8EA23718D")]
    public enum enmSIGNAL_METHOD
    {

        /// KN_POST_MESSAGE -> KN_POST_MESSAGE
        KN_POST_MESSAGE = 0,

        /// KN_POLL_FOR_RESPONSE -> KN_POLL_FOR_RESPONSE
        KN_POLL_FOR_RESPONSE = 1,

        /// KN_POST_MESSAGE_LOOP_ERROR -> KN_POST_MESSAGE_LOOP_ERROR
        KN_POST_MESSAGE_LOOP_ERROR = 2,

        /// KN_POLL_FOR_RESPONSE_LOOP_ERROR -> KN_POLL_FOR_RESPONSE_LOOP_ERROR
        KN_POLL_FOR_RESPONSE_LOOP_ERROR = 3,

        /// KN_POST_MESSAGE_LOOP_STREAM -> KN_POST_MESSAGE_LOOP_STREAM
        KN_POST_MESSAGE_LOOP_STREAM = 4,

        /// KN_POLL_FOR_RESPONSE_LOOP_STREAM -> KN_POLL_FOR_RESPONSE_LOOP_STREAM
        KN_POLL_FOR_RESPONSE_LOOP_STREAM = 5,

        /// KN_POST_MESSAGE_LOOP_STREAM_ERROR -> KN_POST_MESSAGE_LOOP_STREAM_ERROR
        KN_POST_MESSAGE_LOOP_STREAM_ERROR = 6,

        /// KN_POLL_FOR_RESPONSE_LOOP_STREAM_ERROR -> KN_POLL_FOR_RESPONSE_LOOP_STREAM_ERROR
        KN_POLL_FOR_RESPONSE_LOOP_STREAM_ERROR = 7,

        /// KN_RAISE_EVENT -> KN_RAISE_EVENT
        KN_RAISE_EVENT = 8,
    }
}
