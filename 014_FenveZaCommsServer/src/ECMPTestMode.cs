/*
 * Models the test mode commands: start, stop, status, set and get requests that share one message
 * ID and one response type. Each request serialises by calling its base ToBytes first, so every
 * payload starts with the command byte and each subclass appends its own fields.
 * ECMPTestModeMessageRequest just wraps one of these requests. CreateFrom decodes the reply, whose
 * first byte is a status that decides which further fields are present.
 */
using FenveZa.CommsServer.Internal;
using NLog;
using System;
using System.Collections.Generic;

namespace FenveZa.CommsServer
{
    public abstract class ECMPTestModeRequestBase : ECMPUserRequest
    {
        public abstract T_TESTMODE_COMMAND Command { get; }

        internal virtual byte[] ToBytes()
        {
            // Stop and status requests send only this single byte.
            return new byte[] { (byte)Command };
        }
    }

    public class ECMPTestModeStartRequest : ECMPTestModeRequestBase
    {
        public UInt32 SubCode { get; set; }
        public List<ParameterValue> Arguments { get; set; }

        public override T_TESTMODE_COMMAND Command { get { return T_TESTMODE_COMMAND.START; } }

        /// <summary>
        /// The list is stored as given, and ToBytes reads Arguments.Count, so the list must not be
        /// null.
        /// </summary>
        public ECMPTestModeStartRequest(UInt32 subCode, List<ParameterValue> arguments)
        {
            SubCode = subCode;
            Arguments = arguments;
        }

        public ECMPTestModeStartRequest(UInt32 subCode)
        {
            SubCode = subCode;
            Arguments = new List<ParameterValue>();
        }

        internal override byte[] ToBytes()
        {
            List<byte> Bytes = new List<byte>();
            // Scratch buffer reused for every argument, so each ParameterValue's encoding must fit
            // in its 128 bytes.
            byte[] TempBytes = new byte[128];

            Bytes.AddRange(base.ToBytes());

            // So far the layout is the command byte, then the encoded sub-code, then a one-byte
            // argument count.
            Bytes.AddRange(ByteConverter.GetBytes(SubCode));

            Bytes.Add((byte)Arguments.Count);
            foreach (ParameterValue PV in Arguments)
            {
                // No parameter data size checking at present
                int TempByteCount = 0;

                // Each argument is written as its data type byte followed by the bytes PV.ToBytes
                // produced, copied out of the scratch buffer up to TempByteCount.
                Bytes.Add((byte)PV.DataType);
                PV.ToBytes(TempBytes, ref TempByteCount);

                byte[] Temp = new byte[TempByteCount];
                for (int i = 0; i < TempByteCount; i++)
                {
                    Temp[i] = TempBytes[i];
                }

                Bytes.AddRange(Temp);
            }

            return Bytes.ToArray();
        }
    }

    public class ECMPTestModeStopRequest : ECMPTestModeRequestBase
    {
        public override T_TESTMODE_COMMAND Command { get { return T_TESTMODE_COMMAND.STOP; } }
    }

    public class ECMPTestModeStatusRequest : ECMPTestModeRequestBase
    {
        public override T_TESTMODE_COMMAND Command { get { return T_TESTMODE_COMMAND.STATUS; } }
    }

    public abstract class ECMPTestModeValueRequestBase : ECMPTestModeRequestBase
    {
        /// <summary>
        /// Identifies which test value a set or get acts on. It is sent straight after the command
        /// byte.
        /// </summary>
        public UInt32 ValueIdentifier { get; set; }

        public ECMPTestModeValueRequestBase(UInt32 valueIdentifier)
        {
            ValueIdentifier = valueIdentifier;
        }

        internal override byte[] ToBytes()
        {
            List<byte> Bytes = new List<byte>();

            // Set and get payloads are the command byte followed by the value identifier, and a
            // set then adds the value itself.
            Bytes.AddRange(base.ToBytes());

            Bytes.AddRange(ByteConverter.GetBytes(ValueIdentifier));

            return Bytes.ToArray();
        }
    }

    public class ECMPTestModeSetRequest : ECMPTestModeValueRequestBase
    {
        public UInt32 Value { get; set; }

        public override T_TESTMODE_COMMAND Command { get { return T_TESTMODE_COMMAND.SET; } }

        public ECMPTestModeSetRequest(UInt32 valueIdentifier) : base(valueIdentifier)
        { }

        public ECMPTestModeSetRequest(UInt32 valueIdentifier, UInt32 value)
            : base(valueIdentifier)
        {
            Value = value;
        }

        internal override byte[] ToBytes()
        {
            List<byte> Bytes = new List<byte>();

            Bytes.AddRange(base.ToBytes());

            Bytes.AddRange(ByteConverter.GetBytes(Value));

            return Bytes.ToArray();
        }
    }

    public class ECMPTestModeGetRequest : ECMPTestModeValueRequestBase
    {
        public override T_TESTMODE_COMMAND Command { get { return T_TESTMODE_COMMAND.GET; } }

        public ECMPTestModeGetRequest(UInt32 valueIdentifier)
            : base(valueIdentifier)
        { }
    }

    /// <summary>
    /// Which fields are filled depends on Status: Current, Max and Str for TESTING or FAIL, Value
    /// for GET_SUCCESS, and none for the other statuses.
    /// </summary>
    public class ECMPTestModeResponse : ECMPUserResponse
    {
        public ECMPTestModeRequestBase Request { get; set; }

        public T_TESTMODE_STATUS Status { get; set; }
        public UInt32 Current { get; set; }
        public UInt32 Max { get; set; }
        public String Str { get; set; }

        public UInt32 Value { get; set; }

        public ECMPTestModeResponse(ECMPTestModeRequestBase theRequest)
        {
            Request = theRequest;
        }
    }

    internal class ECMPTestModeMessageRequest : ECMPMessageRequestBase
    {
        public override T_MESSAGE_ID MessageID()
        {
            return T_MESSAGE_ID.REQ_TESTMODE_MESSAGE_ID;
        }

        internal override byte[] ToBytes()
        {
            // Request must be set before sending, because the payload comes entirely from it.
            return Request.ToBytes();
        }

        public ECMPTestModeRequestBase Request { get; set; }
    }

    internal class ECMPTestModeMessageResponse : ECMPMessageResponseBase
    {
        public ECMPTestModeResponse Response { get; internal set; }

        public ECMPTestModeMessageResponse()
            : base()
        {
            Response = new ECMPTestModeResponse(null);
        }

        public static ECMPTestModeMessageResponse CreateFrom(byte[] frame, int from, int length)
        {
            var response = new ECMPTestModeMessageResponse();

            // maxExtent is clamped to the frame length. An empty window returns a response whose
            // Status is left at the enum's default.
            var maxExtent = from + length;
            if (maxExtent > frame.Length)
            {
                maxExtent = frame.Length;
            }

            if (from >= maxExtent)
            {
                return response;
            }

            response.Response.Status = (T_TESTMODE_STATUS)frame[from++];

            // Successfully parsed basic packet
            if (from < maxExtent)
            {
                // With only the status byte present, every status-specific field keeps its
                // default.
                switch (response.Response.Status)
                {
                    case T_TESTMODE_STATUS.TESTING:
                    case T_TESTMODE_STATUS.FAIL:
                        // TESTING and FAIL need eight bytes for Current and Max. If fewer remain,
                        // both stay zero and no string is read.
                        if (from + 8 > maxExtent)
                        {
                            break;
                        }
                        response.Response.Current = ByteManipulators.FromBigEndianBytesUINT32(frame, ref from);
                        response.Response.Max = ByteManipulators.FromBigEndianBytesUINT32(frame, ref from);
                        // The string is optional and is read only when bytes remain after Max.
                        if (from < maxExtent)
                        {
                            response.Response.Str = ByteManipulators.FromBigEndianBytesSTRING(frame, ref from);
                        }
                        break;

                    case T_TESTMODE_STATUS.GET_SUCCESS:
                        // GET_SUCCESS fills Value only when all four bytes are present.
                        if (from + 4 <= maxExtent)
                        {
                            response.Response.Value = ByteManipulators.FromBigEndianBytesUINT32(frame, ref from);
                        }
                        break;

                    // These statuses carry no further data, and any status not listed here is
                    // handled the same way.
                    case T_TESTMODE_STATUS.SET_GET_FAIL:
                    case T_TESTMODE_STATUS.INVALID_TEST:
                        break;
                }
            }

            return response;
        }
    }
}
