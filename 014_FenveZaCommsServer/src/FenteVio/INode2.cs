/*
 * Extends the node interface with read-only details: node type, slot number, DHCP state, netmask,
 * gateway, and an Options property that returns a Nodes collection.
 */
namespace FenteVio
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Derives from INode, so Address and IPAddress stay reachable through this interface.
    /// </summary>
    [ComImport, Guid("FB971F85-1773-4BAD-B72B-0399C9FDCF12"), TypeIdentifier]
    public interface INode2 : INode
    {
        // Properties
        [DispId(2)]
        enmNodeTypes Type { [DispId(2), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; }
        /// <summary>
        /// Options returns the same Nodes collection type that the explorer's Nodes property
        /// returns.
        /// </summary>
        [DispId(5)]
        Nodes Options { [DispId(5), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)][return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(6)]
        int Slot { [DispId(6), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; }
        /// <summary>
        /// Redeclares MACAddress with the same dispatch id 7 as INode, which hides the inherited
        /// member when it is accessed through an INode2 reference.
        /// </summary>
        [DispId(7)]
        string MACAddress { [DispId(7), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)][return: MarshalAs(UnmanagedType.BStr)] get; }
        [DispId(13)]
        bool DHCPEnabled { [DispId(13), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; }
        [DispId(14)]
        bool DHCPAquired { [DispId(14), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; }
        [DispId(15)]
        string Netmask { [DispId(15), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)][return: MarshalAs(UnmanagedType.BStr)] get; }
        [DispId(0x10)]
        string Gateway { [DispId(0x10), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)][return: MarshalAs(UnmanagedType.BStr)] get; }
    }
}
