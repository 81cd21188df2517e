/*
 * Sends one IPv4 ICMP echo request through the Windows IP Helper function IcmpSendEcho2Ex via
 * P/Invoke and wraps the outcome in an immutable reply object. The static constructor probes once
 * for the library and that export and records the result in IsSupported; Send does not consult it,
 * so callers check it before sending. Each Send opens its own ICMP handle, allocates an unmanaged
 * reply buffer, blocks until a reply or the timeout, copies out the reply structure and echoed
 * bytes, and releases both in finally. NativeMethods holds the structure layouts and imports these
 * steps rely on.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.ComponentModel;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;

namespace Network
{
    internal static class IcmpEcho
    {
        static IcmpEcho()
        {
            // Loading is only a probe; if the library or its IcmpSendEcho2Ex export is missing,
            // IsSupported is left false.
            IntPtr modIpHlpApi = NativeMethods.LoadLibrary("Iphlpapi.dll");
            if (modIpHlpApi == IntPtr.Zero)
            {
                IsSupported = false;
                return;
            }

            // Check for IcmpSendEcho2Ex export in the library.

            if (NativeMethods.GetProcAddress(modIpHlpApi, "IcmpSendEcho2Ex") == UIntPtr.Zero)
            {
                IsSupported = false;
                return;
            }
            
            // Library exists and export can be found - OK!

            IsSupported = true;
        }

        public static bool IsSupported { get; private set; }

        /// <summary>
        /// Sends an ICMP echo request to the given address.
        /// </summary>
        public static IcmpEchoReply Send(IPAddress address, int timeout)
        {
            // Falls back to the defaults of the full overload: no source address, 32 zero bytes of
            // data and TTL 32.
            return Send(address, null, timeout, null, null);
        }

        /// <summary>
        /// Sends an ICMP echo request to the given address, optionally from a given source address and with given data and options.
        /// </summary>
        public static IcmpEchoReply Send(IPAddress address, IPAddress sourceAddress = null, int timeout = 5000, byte[] buffer = null, PingOptions pingOptions = null)
        {
            if (address == null)
                throw new ArgumentNullException("address");

            if (address.AddressFamily != AddressFamily.InterNetwork || address.Equals(IPAddress.Any))
                throw new ArgumentOutOfRangeException("address");

            uint source = sourceAddress == null ? 0u : BitConverter.ToUInt32(sourceAddress.GetAddressBytes(), 0);
            uint destination = BitConverter.ToUInt32(address.GetAddressBytes(), 0);

            // Only TTL and the flags byte are set; the flag becomes 2 when DontFragment is
            // requested, while type of service and option data stay zero.
            var requestOptions = new NativeMethods.Option
            {
                Ttl = pingOptions == null ? (byte)32 : (byte)pingOptions.Ttl,
                Flags = pingOptions == null ? (byte)0 : pingOptions.DontFragment ? (byte)2 : (byte)0
            };

            byte[] requestData = buffer ?? new byte[32];
            // Room for the reply structure, the echoed data and 8 bytes of ICMP error data; e.g.
            // in a 64-bit process the structure is 40 bytes, so 32 data bytes need 80 bytes.
            int replySize = NativeMethods.IcmpEchoReplySize + requestData.Length + NativeMethods.IcmpErrorMessageSize;
            IntPtr replyBuffer = Marshal.AllocHGlobal(replySize);
            IntPtr icmpHandle = NativeMethods.IcmpCreateFile();

            try
            {
                // Null event and APC arguments make the call synchronous; it returns the number of
                // replies written, or 0 on failure.
                uint result = NativeMethods.IcmpSendEcho2Ex(icmpHandle, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero, source, destination,
                                                            requestData, (short)requestData.Length, ref requestOptions,
                                                            replyBuffer, replySize, timeout);

                // Read even on failure so that the native status code is available.
                var reply = (NativeMethods.IcmpEchoReply)Marshal.PtrToStructure(replyBuffer, typeof(NativeMethods.IcmpEchoReply));

                byte[] replyData = null;
                // An empty request array leaves the reply data null.
                if (requestData.Length != 0)
                {
                    replyData = new byte[requestData.Length];
                    Marshal.Copy(replyBuffer + NativeMethods.IcmpEchoReplySize, replyData, 0, requestData.Length);
                }

                if (result == 0)
                {
                    int status = reply.Status;
                    uint errorCode = 0;
                    // A zero status on failure would read as Success, so it becomes -1, which
                    // casts to IPStatus.Unknown, and the Win32 error is kept for Exception;
                    // GetLastWin32Error works because the import sets SetLastError.
                    if (status == 0)
                    {
                        status = -1;
                        errorCode = (uint)Marshal.GetLastWin32Error();
                    }

                    return new IcmpEchoReply(errorCode, status, address);
                }

                // On success the reply count is stored as the result code, and the address is the
                // one the reply came from.
                return new IcmpEchoReply(result, reply.Status, new IPAddress(reply.Address), reply.RoundTripTime, replyData);
            }
            finally
            {
                NativeMethods.IcmpCloseHandle(icmpHandle);
                Marshal.FreeHGlobal(replyBuffer);
            }
        }

        /// <summary>
        /// ICMP (ping) response data.
        /// </summary>
        [Serializable]
        internal class IcmpEchoReply
        {
            private readonly uint _resultCode;
            private readonly byte[] _buffer;
            private readonly IPAddress _ipAddress;
            private readonly TimeSpan _roundTripTime;
            private readonly IPStatus _status;
            private Win32Exception _exception;

            /// <summary>
            /// Status is cast from the native value, so -1 maps to IPStatus.Unknown.
            /// </summary>
            internal IcmpEchoReply(uint resultCode, int replystatus, IPAddress ipAddress, int roundTripTime = 0, byte[] buffer = null)
            {
                _resultCode = resultCode;
                _ipAddress = ipAddress;
                _roundTripTime = TimeSpan.FromMilliseconds(roundTripTime);
                _buffer = buffer;
                _status = (IPStatus)replystatus;
            }

            /// <summary>
            /// Gets the status of the echo request as a value from the <see cref="IPStatus"/> enumeration.
            /// </summary>
            public IPStatus Status { get { return _status; } }

            /// <summary>
            /// Gets the IP address associated with the reply.
            /// </summary>
            public IPAddress IpAddress { get { return _ipAddress; } }

            /// <summary>
            /// Gets the data received in the Internet Control Message Protocol (ICMP) echo reply.
            /// </summary>
            public byte[] Buffer { get { return _buffer; }}

            /// <summary>
            /// Gets the amount of time needed to send and receive the Internet Control Message Protocol (ICMP) echo packet.
            /// </summary>
            public TimeSpan RoundTripTime { get { return _roundTripTime; } }

            /// <summary>
            /// Gets an object describing ICMP error of the last echo request.
            /// </summary>
            public Win32Exception Exception
            {
                get
                {
                    // Null for Success; otherwise built once from the result code and cached.
                    return Status == IPStatus.Success ? null : _exception ?? (_exception = new Win32Exception((int)_resultCode));
                }
            }

            public override string ToString()
            {
                if (Status == IPStatus.Success)
                {
                    // E.g. a round trip of 0 ms prints "time<1ms" and one of 12 ms prints
                    // "time=12ms".
                    string roundtripTime = RoundTripTime.TotalMilliseconds < 1 ? "time<1ms" : string.Format("time={0}ms", RoundTripTime.TotalMilliseconds);
                    return string.Format("Reply from {0}: bytes={1} {2}", IpAddress, Buffer == null ? 0 : Buffer.Length, roundtripTime);
                }

                // Unknown comes from the failure path that carries a Win32 error, so its message
                // is shown instead of the status name.
                if (Status == IPStatus.Unknown) return string.Format("{0} from {1}", Exception.Message, IpAddress);

                return Status + " from " + IpAddress;
            }
        }
    }

    internal static class NativeMethods
    {
        /// <summary>
        /// Field order and sizes mirror the native echo reply; PtrToStructure and IcmpEchoReplySize
        /// both depend on this layout.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct IcmpEchoReply
        {
            public readonly uint Address;
            public readonly int Status;
            public readonly int RoundTripTime;
            public readonly short DataSize;
            public readonly short Reserved;
            public readonly IntPtr DataPtr;
            public readonly Option Options;
        }

        //
        // IP_OPTION_INFORMATION structure - https://docs.microsoft.com/en-gb/windows/win32/api/ipexport/ns-ipexport-ip_option_informationc
        //

        #pragma warning disable 0649
        #pragma warning disable 0169

        [StructLayout(LayoutKind.Sequential)]
        public struct Option
        {
            /// <summary>
            /// Ttl and Flags are writable because Send fills them; the other fields stay zero.
            /// </summary>
            public byte Ttl;
            public readonly byte Tos;
            public byte Flags;
            public readonly byte OptionsSize;
            public readonly IntPtr OptionsData;
        }

        #pragma warning restore 0169
        #pragma warning restore 0649

        /// <summary>
        /// Extra reply-buffer space for an ICMP error message, added in Send's size calculation.
        /// </summary>
        public const int IcmpErrorMessageSize = 8;

        public static int IcmpEchoReplySize
        {
            // Depends on pointer width: 40 bytes in a 64-bit process and 28 in a 32-bit one.
            get { return Marshal.SizeOf(typeof(IcmpEchoReply)); }
        }

        [DllImport("kernel32", SetLastError = true)]
        public static extern IntPtr LoadLibrary(string lpFileName);

        /// <summary>
        /// ANSI with exact spelling because export names are plain byte strings; a zero result
        /// means the export is absent.
        /// </summary>
        [DllImport("kernel32", SetLastError = true, CharSet = CharSet.Ansi, ExactSpelling = true)]
        public static extern UIntPtr GetProcAddress(IntPtr hModule, string procName);

        [DllImport("Iphlpapi.dll", SetLastError = true)]
        public static extern IntPtr IcmpCreateFile();

        [DllImport("Iphlpapi.dll", SetLastError = true)]
        public static extern bool IcmpCloseHandle(IntPtr handle);

        /// <summary>
        /// replySize must cover the whole buffer allocated in Send, since the call writes the reply
        /// structure and data into it.
        /// </summary>
        [DllImport("Iphlpapi.dll", SetLastError = true)]
        public static extern uint IcmpSendEcho2Ex(
            IntPtr icmpHandle,
            IntPtr Event,
            IntPtr apcroutine,
            IntPtr apccontext,
            uint sourceAddress,
            uint destinationAddress,
            byte[] requestData,
            short requestSize,
            ref Option requestOptions,
            IntPtr replyBuffer,
            int replySize,
            int timeout);
    }

}
