// Stand-in for the comms server's CMP interface (COM class CTComms of the FenteVio type library),
// which cannot be had. It keeps the server settings (KNM_PARAMETERS) and the per-user retry
// settings the eCMP layer reads. Parameter (register) reads and writes to Ethernet addresses in
// the comms address text form "(a.b.c.d[:port])[.slot]" (port 6160 when none is given) are carried
// over TCP to the drive, as the eCMP read/write frames the drive stand-in answers, one connection
// per request. A registered user learns the outcome either by PollForResponse or, when it asked
// for posted messages, by its notification message: wParam 0 with the status in lParam (KN_ST_ACK,
// KN_ST_UNAVAILABLE for a parameter the drive does not have, KN_ST_FAIL otherwise), or wParam 1
// when no reply came within the server's time-out. Read values are then in get_ObjectListData.
// The other CMP transports (CTNet, serial), check node, file transfers and the parameter loop are
// not available: they answer KN_E_NO_KN_SERVICE.
namespace FenteVio
{
    using System;
    using System.Collections.Generic;
    using System.Net.Sockets;
    using System.Threading;

    public class CTComms
    {
        private const int DefaultTimeout = 3000;
        private const int NotifyResponse = 0, NotifyTimeout = 1;
        private const byte MsgRead = 16, MsgWrite = 18, AddressingStandard = 2, TypeInt32 = 5;

        private sealed class User
        {
            public bool Post;
            public int WindowHandle;
            public int NotifyMessage;
            public bool Answered = true;
            public int Status;
            public KNM_OBJ[] Objects = new KNM_OBJ[0];
        }

        private static readonly object Sync = new object();
        private static KNM_PARAMETERS _parameters;
        private static readonly Dictionary<int, User> Users = new Dictionary<int, User>();
        private static int _lastUserId;
        private static byte _transaction;

        /// <summary>Server version, 0x00MMmmpp; the stand-in reports 0.0.0.</summary>
        public int GetVersion() => 0;

        /// <summary>Number of retries set for a registered user (none in the stand-in).</summary>
        public int this[int userId] => 0;

        /// <summary>Period between retries set for a registered user, in ms (none in the stand-in).</summary>
        public int get_InterRetryPeriod(int userId) => 0;

        public enmKnReturnCodes GetParameters(ref KNM_PARAMETERS parameters)
        {
            lock (Sync)
            {
                parameters = _parameters;
            }
            return enmKnReturnCodes.KN_E_OK;
        }

        public enmKnReturnCodes SetParameters(ref KNM_PARAMETERS parameters)
        {
            lock (Sync)
            {
                _parameters = parameters;
            }
            return enmKnReturnCodes.KN_E_OK;
        }

        /// <summary>Registers a user; the even signal methods post, the odd ones are polled.</summary>
        public int RegisterUser(int signalMethod, int windowHandle, int notifyMessage, string userName)
        {
            lock (Sync)
            {
                int id = ++_lastUserId;
                Users[id] = new User { Post = (signalMethod & 1) == 0, WindowHandle = windowHandle, NotifyMessage = notifyMessage };
                return id;
            }
        }

        public enmKnReturnCodes DeleteUser(int userId)
        {
            lock (Sync)
            {
                return Users.Remove(userId) ? enmKnReturnCodes.KN_E_OK : enmKnReturnCodes.KN_E_NotRegistered;
            }
        }

        /// <summary>False while the user's last request is outstanding.</summary>
        public bool PollForResponse(int userId, out int responseUserId, out int statusCode)
        {
            User user = Find(userId);
            responseUserId = 0;
            statusCode = (int)enmKnStatusCodes.KN_ST_FAIL;
            if (user == null)
            {
                return true;
            }
            lock (user)
            {
                if (!user.Answered)
                {
                    return false;
                }
                responseUserId = userId;
                statusCode = user.Status;
                return true;
            }
        }

        public enmKnReturnCodes ReadObject(int userId, string address, ref KNM_OBJ obj) => Carry(userId, address, new[] { obj }, 1, false);

        public enmKnReturnCodes WriteObject(int userId, string address, ref KNM_OBJ obj) => Carry(userId, address, new[] { obj }, 1, true);

        public enmKnReturnCodes ReadObjectList(int userId, string address, KNM_OBJ[] objects, int count) => Carry(userId, address, objects, count, false);

        public enmKnReturnCodes WriteObjectList(int userId, string address, KNM_OBJ[] objects, int count) => Carry(userId, address, objects, count, true);

        /// <summary>An object of the user's last answered read or write.</summary>
        public KNM_OBJ get_ObjectListData(int userId, int index)
        {
            User user = Find(userId);
            if (user == null)
            {
                return default(KNM_OBJ);
            }
            lock (user)
            {
                return index >= 0 && index < user.Objects.Length ? user.Objects[index] : default(KNM_OBJ);
            }
        }

        public enmKnReturnCodes CheckNode(int userId, string address) => enmKnReturnCodes.KN_E_NO_KN_SERVICE;

        public enmKnReturnCodes DownLoad(int userId, string address, string sourceFile, string destinationFile) => enmKnReturnCodes.KN_E_NO_KN_SERVICE;

        public enmKnReturnCodes UpLoad(int userId, string address, string sourceFile, string destinationFile) => enmKnReturnCodes.KN_E_NO_KN_SERVICE;

        /// <summary>No transfer is ever in progress.</summary>
        public enmKnReturnCodes CancelTransfer(int userId) => enmKnReturnCodes.KN_E_OK;

        public enmKnReturnCodes AddToLoop(int userId, string address, ref KNM_OBJ obj, int userInfo, int refreshInterval) => enmKnReturnCodes.KN_E_NO_KN_SERVICE;

        public enmKnReturnCodes DeleteFromLoop(int userId, string address, ref KNM_OBJ obj, int userInfo) => enmKnReturnCodes.KN_E_NO_KN_SERVICE;

        public enmKnReturnCodes GetLoopValue(int userId, out int userInfo, out string value, out KNM_OBJ obj)
        {
            userInfo = 0;
            value = null;
            obj = default(KNM_OBJ);
            return enmKnReturnCodes.KN_E_NoLoopValues;
        }

        public enmKnReturnCodes DPLRunControl(int userId, string address, int run) => enmKnReturnCodes.KN_E_NO_KN_SERVICE;

        private static User Find(int userId)
        {
            lock (Sync)
            {
                return Users.TryGetValue(userId, out User user) ? user : null;
            }
        }

        private static enmKnReturnCodes Carry(int userId, string address, KNM_OBJ[] objects, int count, bool write)
        {
            User user = Find(userId);
            if (user == null)
            {
                return enmKnReturnCodes.KN_E_NotRegistered;
            }
            if (count < 1 || objects == null || count > objects.Length)
            {
                return enmKnReturnCodes.KN_E_BadFnArgs;
            }
            if (!CTeCMP.TryParseEthernet(address, out string host, out int port))
            {
                return enmKnReturnCodes.KN_E_NO_KN_SERVICE;
            }
            int timeout;
            byte transaction;
            lock (Sync)
            {
                timeout = _parameters.TimeOut > 0 ? _parameters.TimeOut : DefaultTimeout;
                transaction = ++_transaction;
            }
            var request = new KNM_OBJ[count];
            Array.Copy(objects, request, count);
            lock (user)
            {
                if (!user.Answered)
                {
                    return enmKnReturnCodes.KN_E_BUSY;
                }
                user.Answered = false;
            }
            new Thread(() => Exchange(user, host, port, Frame(request, write, transaction), request, write, timeout)) { IsBackground = true }.Start();
            return enmKnReturnCodes.KN_E_OK;
        }

        /// <summary>
        /// eCMP request: prefix (length high, length low, route, check), network scheme, request
        /// type, transaction, largest response, message id, no options, then standard addressing,
        /// count and per object menu and parameter (and for a write: 32-bit type, decimal places
        /// from the exponent, value), big-endian.
        /// </summary>
        private static byte[] Frame(KNM_OBJ[] objects, bool write, byte transaction)
        {
            var frame = new List<byte> { 0, 0, 0, 0, 0, 0, transaction, 0x05, 0xDC, write ? MsgWrite : MsgRead, 0, AddressingStandard, (byte)objects.Length };
            foreach (KNM_OBJ obj in objects)
            {
                frame.AddRange(new[] { (byte)(obj.AddrHigh >> 8), (byte)obj.AddrHigh, (byte)(obj.AddrLow >> 8), (byte)obj.AddrLow });
                if (write)
                {
                    int value = obj.Value_I;
                    frame.AddRange(new[] { TypeInt32, (byte)obj.Exponent, (byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value });
                }
            }
            int length = frame.Count - 4;
            frame[0] = (byte)(length >> 8);
            frame[1] = (byte)length;
            frame[3] = (byte)(0xFF ^ frame[0] ^ frame[1] ^ frame[2]);
            return frame.ToArray();
        }

        private static void Exchange(User user, string host, int port, byte[] frame, KNM_OBJ[] objects, bool write, int timeout)
        {
            int status;
            try
            {
                byte[] reply;
                using (var client = new TcpClient())
                {
                    if (!client.ConnectAsync(host, port).Wait(timeout))
                    {
                        throw new TimeoutException();
                    }
                    client.ReceiveTimeout = timeout;
                    NetworkStream stream = client.GetStream();
                    stream.Write(frame, 0, frame.Length);
                    byte[] prefix = CTeCMP.ReadExactly(stream, 4);
                    reply = CTeCMP.ReadExactly(stream, (prefix[0] << 8) | prefix[1]);
                }
                status = Decode(reply, objects, write);
            }
            catch (Exception)
            {
                Answer(user, (int)enmKnStatusCodes.KN_ST_FAIL, objects, NotifyTimeout);
                return;
            }
            Answer(user, status, objects, NotifyResponse);
        }

        /// <summary>
        /// eCMP response: scheme, type, transaction, frame status, largest data, message id,
        /// options, count, then per object its access status (and for a read: data type and value).
        /// </summary>
        private static int Decode(byte[] reply, KNM_OBJ[] objects, bool write)
        {
            if ((sbyte)reply[3] != 0 || reply[7] != objects.Length)
            {
                return (int)enmKnStatusCodes.KN_ST_FAIL;
            }
            int status = (int)enmKnStatusCodes.KN_ST_ACK;
            int at = 8;
            for (int i = 0; i < objects.Length; i++)
            {
                sbyte access = (sbyte)reply[at++];
                if (!write)
                {
                    at++; // data type: the drive stand-in sends 32-bit values
                    objects[i].Value_I = (reply[at] << 24) | (reply[at + 1] << 16) | (reply[at + 2] << 8) | reply[at + 3];
                    objects[i].Exponent = 0;
                    at += 4;
                }
                if (access < 0)
                {
                    objects[i].ObjType = objects[i].ObjType | (enmKN_OBJ_Types)0x80;
                    status = access == -4 ? (int)enmKnStatusCodes.KN_ST_UNAVAILABLE : (int)enmKnStatusCodes.KN_ST_FAIL;
                }
            }
            return status;
        }

        private static void Answer(User user, int status, KNM_OBJ[] objects, int notification)
        {
            lock (user)
            {
                user.Objects = objects;
                user.Status = status;
                user.Answered = true;
            }
            if (user.Post)
            {
                CTeCMP.Post(user.WindowHandle, user.NotifyMessage, notification, status);
            }
        }
    }
}
