/*
 * Declares a COM interface, extending ICTNetworkExplorer, for starting and stopping a network
 * exploration, checking whether it is in progress, reading the nodes it found, requesting one
 * node's identification, and getting or setting explorer options. Every member is marked
 * InternalCall with runtime code type, so calls are dispatched by the runtime's COM interop rather
 * than by managed method bodies. String arguments are marshalled as BSTRs and collection results
 * as COM interfaces.
 */
namespace FenteVio
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// ComImport with TypeIdentifier lets this type be matched by its GUID to an equivalent
    /// declaration of the same COM interface elsewhere.
    /// </summary>
    [ComImport, Guid("2EF39754-DFE9-498B-AD0B-F882E0FB9A33"), TypeIdentifier]
    public interface ICTNetworkExplorer2 : ICTNetworkExplorer
    {
        [DispId(1610809351), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void Stop();
        /// <summary>
        /// The adapter MAC address and EthernetGroups cross as BSTRs, and the four flags as plain
        /// booleans.
        /// </summary>
        [DispId(1610809357), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        enmExplorerStatus ExploreNetwork([In, MarshalAs(UnmanagedType.BStr)] string AdapterMACAddress, [In] bool SearchCTNet, [In] bool SearchEthernet, [In] bool SearchCTNetTokenRingOnce, [In] bool Ask1stLevelEthernetNodesForSubNodes, [In, MarshalAs(UnmanagedType.BStr)] string EthernetGroups);

        // Properties
        [DispId(1)]
        bool InProgress { [DispId(1), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; }
        [DispId(4)]
        Nodes Nodes { [DispId(4), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)][return: MarshalAs(UnmanagedType.Interface)] get; }

        // Methods
        [DispId(0x100), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void RequestNodeIdentification([In, MarshalAs(UnmanagedType.BStr)] string AdpaterMACAddress, [In, MarshalAs(UnmanagedType.BStr)] string TargetAddress);

        //Properties
        [DispId(0x101)]
        enmExplorerOptions ExplorerOptions { [DispId(0x101), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; [DispId(0x101), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)][param: In] set; }
        [DispId(0x103)]
        UnconfiguredNodes UnconfiguredNodes { [DispId(0x103), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)][return: MarshalAs(UnmanagedType.Interface)] get; }
    }
}
