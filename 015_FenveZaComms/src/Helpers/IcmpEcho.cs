/*
 * Wraps the Windows IP Helper ICMP echo API. A static constructor checks once whether Iphlpapi.dll
 * and its IcmpSendEcho2Ex export are available. Callers check IsSupported before sending, as the
 * Ethernet address updater does before choosing this path over the framework Ping class.
 * NativeMethods holds the P/Invoke signatures and the structs that mirror the native reply and
 * option layouts. IcmpEchoReply is the managed result, carrying status, address, round-trip time
 * and echoed data.
 */
using System;
using System.Runtime.InteropServices;
using System.Net;
using System.Net.NetworkInformation;
using System.ComponentModel;

namespace FenveZa.Comms.Helpers
{
    static partial class IcmpEcho
    {
        /// <summary>
        /// Runs once before the class is first used, so IsSupported is fixed for the process;
        /// either failed lookup leaves it false instead of throwing.
        /// </summary>
        static IcmpEcho()
        {
            IntPtr icmpModule = NativeMethods.LoadLibrary("Iphlpapi.dll"); // we need this to verify whether we are using something that is native for this platform or not
            if (icmpModule == IntPtr.Zero)
            {
                IsSupported = false;
                return;
            }
            UIntPtr icmpCheckpAddress = NativeMethods.GetProcAddress(icmpModule, "IcmpSendEcho2Ex"); // check if the that API is supported
            if (icmpCheckpAddress == UIntPtr.Zero) // if not, then we are on a non-IP stack capable OS
            {
                IsSupported = false;
                return;
            }
            IsSupported = true;
        }

        public static bool IsSupported { get; private set; }

        public static IcmpEchoReply Send(IPAddress address, int timeout)
        {
            // Convenience overload that passes no source adapter address and null for the last two
            // arguments.
            return Send(address, null, timeout, null, null);
        }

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
            /// replystatus is cast straight to IPStatus, which relies on the native status code
            /// using the same numbering; roundTripTime is in milliseconds and defaults to zero.
            /// </summary>
            internal IcmpEchoReply(
                uint resultCode,
                int replystatus,
                IPAddress ipAddress,
                int roundTripTime = default(int),
                byte[] buffer = default(byte[]))
            {
                _resultCode = resultCode;
                _ipAddress = ipAddress;
                _roundTripTime = TimeSpan.FromMilliseconds(roundTripTime);
                _buffer = buffer;
                _status = (IPStatus)replystatus;
            }

            public IPStatus Status { get { return _status; } }
            public IPAddress IpAddress { get { return _ipAddress; } }
            public byte[] Buffer { get { return _buffer; } }
            public TimeSpan RoundTripTime { get { return _roundTripTime; } }
            /// <summary>
            /// Returns null on success. Otherwise it builds a Win32Exception from the native result
            /// code on first read and caches it in _exception, so repeated reads return the same
            /// instance.
            /// </summary>
            public Win32Exception Exception { get { return Status == IPStatus.Success ? null : _exception ?? (_exception = new Win32Exception((int)_resultCode)); } }

            /// <summary>
            /// Mimics ping console output: a 32-byte reply taking 0.4 ms gives bytes=32
            /// time&lt;1ms, while one taking 12 ms gives time=12ms.
            /// </summary>
            public override string ToString()
            {
                if (Status == IPStatus.Success)
                {
                    const string pingResponseFormat = "Reply from {0}: bytes={1} {2}";
                    const string timeFormat = "time={0}ms";
                    string timeString = RoundTripTime.TotalMilliseconds < 1 ? "time<1ms" : string.Format(timeFormat, RoundTripTime.TotalMilliseconds);
                    return string.Format(pingResponseFormat, IpAddress, Buffer.Length, timeString);
                }
                // For Unknown, the message of the Win32 error built from the result code replaces
                // the status name.
                if (Status == IPStatus.Unknown)
                {
                    return string.Format("{0} from {1}", Exception.Message, IpAddress);
                }
                // IpAddress may be null here; the null-conditional then yields an empty string, so
                // the text ends with "from ".
                return Status.ToString() + " from " + IpAddress?.ToString();
            }
        }
    }

    /// <summary>
    /// SetLastError on these imports lets callers read the Win32 error through
    /// Marshal.GetLastWin32Error after a failed call.
    /// </summary>
    static class NativeMethods
    {
        public const int IcmpErrorMessageSize = 8;

        #region Kernel32
        [DllImport("kernel32", SetLastError = true)]
        public static extern IntPtr LoadLibrary(string lpFileName);
        [DllImport("kernel32", SetLastError = true, ExactSpelling = true, CharSet = CharSet.Ansi)]
        public static extern UIntPtr GetProcAddress(IntPtr hModule, string procName);
        #endregion

        #region ICMP.DLL
        [DllImport("Iphlpapi.dll", SetLastError = true)]
        public static extern IntPtr IcmpCreateFile();
        [DllImport("Iphlpapi.dll", SetLastError = true)]
        public static extern bool IcmpCloseHandle(IntPtr handle);
        /// <summary>
        /// Source and destination are IPv4 addresses packed into a uint. The reply buffer is
        /// unmanaged memory of replySize bytes that the native call fills.
        /// </summary>
        [DllImport("Iphlpapi.dll", SetLastError = true)]
        public static extern uint IcmpSendEcho2Ex(IntPtr icmpHandle,
        IntPtr Event,// this could be done by using IcmpSendEcho2 and passing IntPtr.Zero for this parameter
        IntPtr apcroutine, /// this paramter is also not supported on Wind98/98SE/ME, but is supported by NT
        IntPtr apccontext,
        uint sourceAddress,
        uint destinationAddress,
        byte[] requestData,
        short requestSize,
        ref Option requestOptions,
        IntPtr replyBuffer,
        int replySize,
        int timeout);
        #endregion

        /// <summary>
        /// Inside NativeMethods this name resolves to the nested struct below, not the managed
        /// class. Its IntPtr fields make the size differ between 32-bit and 64-bit processes.
        /// </summary>
        public static int IcmpEchoReplySize { get { return Marshal.SizeOf(typeof(IcmpEchoReply)); } }

        /// <summary>
        /// Field order and types follow the native ICMP_ECHO_REPLY layout and must stay in this
        /// order for marshalling to read it correctly.
        /// </summary>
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

        /// <summary>
        /// Mirrors IP_OPTION_INFORMATION, which is passed by ref to IcmpSendEcho2Ex; only Ttl and
        /// Flags are writable, so those are the settings a request can set.
        /// </summary>
        public struct Option
        {
            public byte Ttl;
            public readonly byte Tos;
            public byte Flags;
            public readonly byte OptionsSize;
            public readonly IntPtr OptionsData;
        }
    }
}
