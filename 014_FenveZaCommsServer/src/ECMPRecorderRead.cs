/*
 * Defines the request and reply for reading values captured by the parameter recorder. The request
 * has no payload, so CreateFrom does the work. It decodes an overall status byte and, when that
 * status is OK or OK_FALLBACK, a run of definition blocks. Each block holds a rate, a sample count
 * and a start time. Each sample names a slot, menu and parameter with a data size and a run of
 * values. Every sample becomes one ParameterRecordedValues entry that carries its block's rate and
 * start time. All reads are bounded by the clamped frame end and stop early rather than read past
 * it.
 */
using NLog;
using System;
using System.Collections.Generic;

namespace FenveZa.CommsServer
{
    public class ECMPRecorderReadRequest : ECMPUserRequest
    {
    }

    public class ECMPRecorderReadResponse : ECMPUserResponse
    {
        public ECMPRecorderReadRequest Request { get; internal set; }
        public T_PARAMETER_RECORDER_STATUS OverallStatus { get; internal set; }
        public List<ParameterRecordedValues> RecordedValues { get; internal set; }

        public ECMPRecorderReadResponse(ECMPRecorderReadRequest TheRequest)
            : base()
        {
            Request = TheRequest;
            // Filled only by CreateFrom, and only when the overall status is OK or OK_FALLBACK.
            // Any other status leaves it empty.
            RecordedValues = new List<ParameterRecordedValues>();
        }
    }

    internal class ECMPRecorderReadMessageRequest : ECMPMessageRequestBase
    {
        public ECMPRecorderReadRequest Request { get; set; }

        public ECMPRecorderReadMessageRequest()
            : base()
        {
            Request = new ECMPRecorderReadRequest();
        }

        public ECMPRecorderReadMessageRequest(ECMPRecorderReadRequest TheRequest)
        {
            Request = TheRequest;
        }

        internal override byte[] ToBytes()
        {
            byte[] b = new byte[0];

            return b;
        }

        internal static ECMPRecorderReadRequest UserRequestFromBytes
            (
                byte[] b,
                ref int From
            )
        {
            ECMPRecorderReadRequest Request = new ECMPRecorderReadRequest();

            return Request;
        }

        public override T_MESSAGE_ID MessageID()
        {
            return T_MESSAGE_ID.REQ_RECORDER_READ_MESSAGE_ID;
        }

        public override string ToString()
        {
            return "RecorderRead ";
        }
    }

    internal class ECMPRecorderReadMessageResponse : ECMPMessageResponseBase
    {
        public ECMPRecorderReadResponse Response { get; set; }

        public ECMPRecorderReadMessageResponse()
            : base()
        {
            Response = new ECMPRecorderReadResponse(null);
        }

        public static ECMPRecorderReadMessageResponse CreateFrom(byte[] Frame, int From, int Length)
        {
            ECMPRecorderReadMessageResponse MessageResponse = new ECMPRecorderReadMessageResponse();

            // The end is clamped to the frame length, so every later bounds check compares against
            // bytes that really exist.
            int End = From + Length;
            if (End > Frame.Length)
            {
                End = Frame.Length;
            }

            if (From >= End)
            {
                return MessageResponse;
            }

            // The first byte is the overall recorder status, and its value decides whether any
            // recorded data follows.
            MessageResponse.Response.OverallStatus = (T_PARAMETER_RECORDER_STATUS)Frame[From++];

            if ((MessageResponse.Response.OverallStatus == T_PARAMETER_RECORDER_STATUS.OK) ||
                (MessageResponse.Response.OverallStatus == T_PARAMETER_RECORDER_STATUS.OK_FALLBACK))
            {
                // A status byte with nothing after it is treated as zero blocks rather than as an
                // error.
                int NumberOfParameterDefinitionBlocks = (From < End) ? Frame[From++] : 0;

                for (int ParamCount = 0; ParamCount < NumberOfParameterDefinitionBlocks; ParamCount++)
                {
                    // Six bytes cover the rate, the sample count and the four-byte start time read
                    // just below.
                    if (From + 6 > End)
                    {
                        break;
                    }

                    ParameterRecorderDefinition.T_RATE Rate = (ParameterRecorderDefinition.T_RATE)Frame[From++];
                    int NumSamples = Frame[From++];

                    int StartTime;
                    // The start time is read as a big-endian 32-bit value, so bytes 00 00 01 F4
                    // give 500.
                    ByteManipulators.FromBigEndianBytesINT32(Frame, ref From, out StartTime);

                    for (int SampleNumber = 0; SampleNumber < NumSamples; SampleNumber++)
                    {
                        // Five bytes cover the data size, slot, menu, parameter and value count.
                        // The values themselves are bounds-checked one at a time below.
                        if (From + 5 > End)
                        {
                            break;
                        }

                        ParameterRecordedValues RecordedValues = new ParameterRecordedValues();
                        RecordedValues.StartTime = StartTime;
                        RecordedValues.Rate = Rate;

                        ParameterRecorderDefinition.T_DATA_SIZE DataSize = (ParameterRecorderDefinition.T_DATA_SIZE)Frame[From++];

                        RecordedValues.Slot = Frame[From++];
                        RecordedValues.Menu = Frame[From++];
                        RecordedValues.Parameter = Frame[From++];

                        int NumberOfValues = Frame[From++];

                        // Width in bytes of each value: SIZE1 and SIZE8 take one byte, SIZE16 two
                        // and SIZE32 four. An unrecognised size gives 0, so each counted value is
                        // added as 0 without consuming any frame bytes.
                        int ValueSize;
                        switch (DataSize)
                        {
                            case ParameterRecorderDefinition.T_DATA_SIZE.SIZE8:
                            case ParameterRecorderDefinition.T_DATA_SIZE.SIZE1:
                                ValueSize = 1;
                                break;
                            case ParameterRecorderDefinition.T_DATA_SIZE.SIZE16:
                                ValueSize = 2;
                                break;
                            case ParameterRecorderDefinition.T_DATA_SIZE.SIZE32:
                                ValueSize = 4;
                                break;
                            default:
                                ValueSize = 0;
                                break;
                        }

                        for (int ValueCount = 0; ValueCount < NumberOfValues; ValueCount++)
                        {
                            // If the frame ends partway through, the values read so far are kept
                            // and the sample is still added below.
                            if (From + ValueSize > End)
                            {
                                break;
                            }

                            Int32 RecordedValue = 0;

                            switch (DataSize)
                            {
                                case ParameterRecorderDefinition.T_DATA_SIZE.SIZE8:
                                case ParameterRecorderDefinition.T_DATA_SIZE.SIZE1:
                                {
                                    // The cast to sbyte sign-extends one-byte values, so 0xFF is
                                    // stored as -1 and 0x7F as 127.
                                    RecordedValue = (sbyte)Frame[From];
                                    From++;
                                    break;
                                }
                                case ParameterRecorderDefinition.T_DATA_SIZE.SIZE16:
                                {
                                    // Sixteen-bit values are read big-endian into the same Int32,
                                    // so bytes 01 00 give 256.
                                    ByteManipulators.FromBigEndianBytesINT16(Frame, ref From, out RecordedValue);
                                    break;
                                }
                                case ParameterRecorderDefinition.T_DATA_SIZE.SIZE32:
                                {
                                    ByteManipulators.FromBigEndianBytesINT32(Frame, ref From, out RecordedValue);
                                    break;
                                }
                            }

                            RecordedValues.Values.Add(RecordedValue);
                        }

                        MessageResponse.Response.RecordedValues.Add(RecordedValues);
                    }
                }
            }

            return MessageResponse;
        }
    }
}
