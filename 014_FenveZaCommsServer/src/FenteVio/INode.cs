/*
 * Declares a read-only COM interface for a discovered node, exposing its address, MAC address and
 * IP address as BSTR strings through runtime-dispatched getters.
 */
namespace FenteVio
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [ComImport, Guid("ECEE9791-6CC7-4E39-A84B-58F8D778689F"), TypeIdentifier]
    public interface INode
    {
        // Properties
        [DispId(1)]
        string Address { [DispId(1), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)][return: MarshalAs(UnmanagedType.BStr)] get; }
        /// <summary>
        /// Each getter is bound by the number in its DispId attribute, and the numbers need not be
        /// consecutive.
        /// </summary>
        [DispId(7)]
        string MACAddress { [DispId(7), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)][return: MarshalAs(UnmanagedType.BStr)] get; }
        [DispId(8)]
        string IPAddress { [DispId(8), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)][return: MarshalAs(UnmanagedType.BStr)] get; }
    }
}
