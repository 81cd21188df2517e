// Stand-in for the comms server's eCMP interface (COM class CTeCMP of the FenteVio type library),
// which cannot be had. It carries the frames the caller builds to the drive over TCP, for Ethernet
// addresses in the comms address text form "(a.b.c.d[:port])[.slot]" (port 6160 when none is
// given). Each transmit is answered by posting the user's notification message to the window it
// registered: MESSAGE_RX_OK once the reply frame (4-byte length/route/check prefix included) is
// there for ReceivedData, MESSAGE_TT_EXPIRED when no reply came in time, MESSAGE_TX_ERROR when the
// drive could not be reached. Serial and Bluetooth are not available: SetParameters and
// TransmitData answer KN_E_NO_KN_SERVICE for them.
namespace FenteVio
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Net.Sockets;
    using System.Reflection;
    using System.Threading;
    using System.Windows.Forms;

    /// <summary>Notification codes posted (as wParam) to a registered user's window.</summary>
    public enum T_CTECMP_WINDOWS_MESSAGES_FROM
    {
        MESSAGE_RX_OK = 1,
        MESSAGE_TX_ERROR = 2,
        MESSAGE_TT_EXPIRED = 3,
    }

    public class CTeCMP
    {
        private const int DefaultPort = 6160;

        private sealed class User
        {
            public int WindowHandle;
            public int NotifyMessage;
            public T_ECMP_PROTOCOL Protocol = T_ECMP_PROTOCOL.ECMP_ETHERNET;
            public byte[] Received = new byte[0];
            public TcpClient Client;
            public string ClientAddress;
        }

        private static readonly Dictionary<int, User> Users = new Dictionary<int, User>();
        private static int _lastUserId;

        public int RegisterUser(enmSIGNAL_METHOD signalMethod, int windowHandle, int notifyMessage)
        {
            if (signalMethod != enmSIGNAL_METHOD.KN_POST_MESSAGE)
            {
                return (int)enmKnReturnCodes.KN_E_NotImplemented;
            }
            lock (Users)
            {
                int id = ++_lastUserId;
                Users[id] = new User { WindowHandle = windowHandle, NotifyMessage = notifyMessage };
                return id;
            }
        }

        public int DeleteUser(int userId)
        {
            User user;
            lock (Users)
            {
                if (!Users.TryGetValue(userId, out user))
                {
                    return (int)enmKnReturnCodes.KN_E_NotRegistered;
                }
                Users.Remove(userId);
            }
            lock (user)
            {
                user.Client?.Close();
                user.Client = null;
            }
            return (int)enmKnReturnCodes.KN_E_OK;
        }

        public int SetParameters(T_ECMP_PROTOCOL protocol, int userId, int comPort, enmKnBaudRates baudRate)
        {
            User user = Find(userId);
            if (user == null)
            {
                return (int)enmKnReturnCodes.KN_E_NotRegistered;
            }
            user.Protocol = protocol;
            return protocol == T_ECMP_PROTOCOL.ECMP_ETHERNET ? (int)enmKnReturnCodes.KN_E_OK : (int)enmKnReturnCodes.KN_E_NO_KN_SERVICE;
        }

        public int BLEGetMTU(ulong address) => 0;

        public int BLEIsPaired(ulong address) => 0;

        public int BLEIsConnected(ulong address) => 0;

        /// <summary>JSON map of connected device address to name; none without Bluetooth.</summary>
        public string BLEGetConnectedDevices() => null;

        public int BLEWink(ulong address) => (int)enmKnReturnCodes.KN_E_NO_KN_SERVICE;

        public int TransmitData(int userId, string address, int length, byte[] data, int timeoutMs)
        {
            User user = Find(userId);
            if (user == null)
            {
                return (int)enmKnReturnCodes.KN_E_NotRegistered;
            }
            if (user.Protocol != T_ECMP_PROTOCOL.ECMP_ETHERNET || !TryParseEthernet(address, out string host, out int port))
            {
                return (int)enmKnReturnCodes.KN_E_NO_KN_SERVICE;
            }

            byte[] frame = new byte[length];
            Array.Copy(data, frame, length);
            new Thread(() => Exchange(user, host, port, frame, timeoutMs)) { IsBackground = true }.Start();
            return (int)enmKnReturnCodes.KN_E_OK;
        }

        public void ReceivedData(int userId, byte[] buffer, out int length)
        {
            User user = Find(userId);
            length = 0;
            if (user != null)
            {
                lock (user)
                {
                    length = Math.Min(buffer.Length, user.Received.Length);
                    Array.Copy(user.Received, buffer, length);
                }
            }
        }

        private static User Find(int userId)
        {
            lock (Users)
            {
                return Users.TryGetValue(userId, out User user) ? user : null;
            }
        }

        private static void Exchange(User user, string host, int port, byte[] frame, int timeoutMs)
        {
            T_CTECMP_WINDOWS_MESSAGES_FROM result;
            lock (user)
            {
                try
                {
                    string key = host + ":" + port.ToString(CultureInfo.InvariantCulture);
                    if (user.Client == null || !user.Client.Connected || user.ClientAddress != key)
                    {
                        user.Client?.Close();
                        user.Client = new TcpClient();
                        user.ClientAddress = key;
                        if (!user.Client.ConnectAsync(host, port).Wait(Math.Max(timeoutMs, 1)))
                        {
                            throw new IOException("Connect timed out.");
                        }
                    }
                    NetworkStream stream = user.Client.GetStream();
                    stream.Write(frame, 0, frame.Length);
                }
                catch (Exception)
                {
                    Drop(user);
                    result = T_CTECMP_WINDOWS_MESSAGES_FROM.MESSAGE_TX_ERROR;
                    goto post;
                }

                try
                {
                    user.Client.ReceiveTimeout = Math.Max(timeoutMs, 1);
                    NetworkStream stream = user.Client.GetStream();
                    byte[] prefix = ReadExactly(stream, 4);
                    int bodyLength = (prefix[0] << 8) | prefix[1];
                    byte[] body = ReadExactly(stream, bodyLength);
                    byte[] received = new byte[4 + bodyLength];
                    Array.Copy(prefix, received, 4);
                    Array.Copy(body, 0, received, 4, bodyLength);
                    user.Received = received;
                    result = T_CTECMP_WINDOWS_MESSAGES_FROM.MESSAGE_RX_OK;
                }
                catch (Exception)
                {
                    Drop(user);
                    result = T_CTECMP_WINDOWS_MESSAGES_FROM.MESSAGE_TT_EXPIRED;
                }
            }
        post:
            Post(user.WindowHandle, user.NotifyMessage, (int)result);
        }

        private static void Drop(User user)
        {
            user.Client?.Close();
            user.Client = null;
        }

        internal static byte[] ReadExactly(Stream stream, int count)
        {
            byte[] bytes = new byte[count];
            int read = 0;
            while (read < count)
            {
                int n = stream.Read(bytes, read, count - read);
                if (n <= 0)
                {
                    throw new IOException("Connection closed.");
                }
                read += n;
            }
            return bytes;
        }

        /// <summary>
        /// "(a.b.c.d)", "(a.b.c.d:port)", either followed by ".slot".
        /// </summary>
        internal static bool TryParseEthernet(string address, out string host, out int port)
        {
            host = null;
            port = DefaultPort;
            if (string.IsNullOrEmpty(address) || address[0] != '(')
            {
                return false;
            }
            int close = address.IndexOf(')');
            if (close < 0)
            {
                return false;
            }
            string inner = address.Substring(1, close - 1);
            int colon = inner.IndexOf(':');
            if (colon >= 0)
            {
                if (!int.TryParse(inner.Substring(colon + 1), NumberStyles.None, CultureInfo.InvariantCulture, out port))
                {
                    return false;
                }
                inner = inner.Substring(0, colon);
            }
            host = inner;
            return host.Length > 0;
        }

        private static readonly MethodInfo WndProc = typeof(Control).GetMethod("WndProc", BindingFlags.Instance | BindingFlags.NonPublic);

        /// <summary>
        /// Posts (message, wParam, lParam) to the registered window: the call runs on the window's
        /// own thread through its WndProc, as a posted Windows message would. A window that is not
        /// a WinForms control gets a real posted message on Windows.
        /// </summary>
        internal static void Post(int windowHandle, int message, int wParam, int lParam = 0)
        {
            Control window = Control.FromHandle(new IntPtr(windowHandle));
            if (window == null && Environment.OSVersion.Platform == PlatformID.Win32NT)
            {
                PostMessage(new IntPtr(windowHandle), message, new IntPtr(wParam), new IntPtr(lParam));
                return;
            }
            if (window == null || window.IsDisposed)
            {
                return;
            }
            try
            {
                window.BeginInvoke(new Action(() =>
                {
                    object[] args = { Message.Create(new IntPtr(windowHandle), message, new IntPtr(wParam), new IntPtr(lParam)) };
                    WndProc.Invoke(window, args);
                }));
            }
            catch (InvalidOperationException)
            {
                // The window has gone.
            }
        }

        [System.Runtime.InteropServices.DllImport("user32.dll")]
        private static extern bool PostMessage(IntPtr window, int message, IntPtr wParam, IntPtr lParam);
    }
}
