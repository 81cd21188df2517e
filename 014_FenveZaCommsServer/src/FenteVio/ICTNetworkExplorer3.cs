/*
 * Extends the explorer interface with ExploreNetwork2, which takes the same arguments as
 * ExploreNetwork plus two extra BSTR address strings placed before the search flags.
 */
namespace FenteVio
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Derived from ICTNetworkExplorer2, so an object used through this interface also exposes all
    /// the earlier members.
    /// </summary>
    [ComImport, Guid("001EADAB-2FC2-44E7-A8EC-F90A0CFD1F29"), TypeIdentifier]
    public interface ICTNetworkExplorer3 : ICTNetworkExplorer2
    {
        [DispId(1610809358), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        enmExplorerStatus ExploreNetwork2([In, MarshalAs(UnmanagedType.BStr)] string AdapterMACAddress, [In, MarshalAs(UnmanagedType.BStr)] string NetworkOrStartAddress, [In, MarshalAs(UnmanagedType.BStr)] string NetMaskOrEndAddress, [In] bool SearchCTNet, [In] bool SearchEthernet, [In] bool SearchCTNetTokenRingOnce, [In] bool Ask1stLevelEthernetNodesForSubNodes, [In, MarshalAs(UnmanagedType.BStr)] string EthernetGroups);
    }
}
