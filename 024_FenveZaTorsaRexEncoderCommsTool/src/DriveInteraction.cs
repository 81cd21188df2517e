using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using FenveZa.TorsaRex.Common;

namespace FenveZa.TorsaRex.EncoderCommsTool
{
    /// <summary>
    /// The drive's side of encoder user comms, through its parameters (020's DriveAccess). The parameters are
    /// given nowhere, so they are chosen: each feedback interface has a block in menu 3, from parameter 200
    /// (P1) or 220 (P2):
    /// +0 the encoder type on the interface (0 none, 1 SC EnDat, 2 EnDat 2.2, 3 BiSS, 4 SC Hiperface,
    ///    5 SMART-ABS/Sankyo, 6 EnDat 3, 7 communications-only EnDat 2.1);
    /// +1 1 when the feedback device is initialised; +2 user comms enable (1/0); +3 the encoder error status;
    /// +4 the number of bytes to send, written last to start an exchange, which the drive sets back to 0 once
    ///    the encoder's answer is in; +5 the number of bytes received; +6 the answer's status byte;
    /// +8 to +15 the buffer, 32 bytes four to a parameter, low byte first: the request goes there and the
    ///    answer comes back there.
    /// </summary>
    public class DriveInteraction
    {
        public const int Menu = 3, BufferSize = 32;
        private const int DeviceType = 0, Initialised = 1, Enable = 2, ErrorStatus = 3, Transfer = 4, ReceivedCount = 5, ReceivedStatus = 6, Buffer = 8;

        /// <summary>The longest the drive is given to bring back an encoder's answer (chosen).</summary>
        public static TimeSpan TransferTimeout { get; set; } = TimeSpan.FromSeconds(2);

        private static readonly DeviceTypes[] DriveDeviceTypes =
        {
            DeviceTypes.NotValid, DeviceTypes.SCEnDat, DeviceTypes.EnDat, DeviceTypes.BiSS, DeviceTypes.SCHiperface,
            DeviceTypes.SmartABSSankyo, DeviceTypes.EnDat3, DeviceTypes.EnDat21
        };

        public static int BaseParameter(FeedbackInterfaces feedbackInterface)
        {
            return feedbackInterface == FeedbackInterfaces.DriveP2 ? 220 : 200;
        }

        /// <summary>False when the drive could not be read; then the state is false too.</summary>
        public bool GetFeedbackDeviceInitialisationState(DriveAccess comms, FeedbackInterfaces feedbackInterface, out bool initialised)
        {
            bool read = comms.ReadParameter(Menu, BaseParameter(feedbackInterface) + Initialised);
            initialised = read && comms.ReadResponseInt != 0;
            return read;
        }

        public DeviceTypes GetDeviceTypeOnSelectedFeedbackInterface(DriveAccess comms, FeedbackInterfaces feedbackInterface)
        {
            if (!comms.ReadParameter(Menu, BaseParameter(feedbackInterface) + DeviceType))
            {
                return DeviceTypes.None_CommsError;
            }
            int type = comms.ReadResponseInt;
            return type >= 0 && type < DriveDeviceTypes.Length ? DriveDeviceTypes[type] : DeviceTypes.NotValid;
        }

        /// <summary>The encoder type on the drive's own P1 or P2 interface.</summary>
        public DeviceTypes GetDeviceTypeForSelectedDriveFeedbackInterface(DriveAccess comms, bool p2Interface)
        {
            return GetDeviceTypeOnSelectedFeedbackInterface(comms, p2Interface ? FeedbackInterfaces.DriveP2 : FeedbackInterfaces.Drive);
        }

        public bool GetDriveEncoderErrorParameter(DriveAccess comms, bool p2Interface, out uint errorStatus)
        {
            bool read = comms.ReadParameter(Menu, BaseParameter(p2Interface ? FeedbackInterfaces.DriveP2 : FeedbackInterfaces.Drive) + ErrorStatus);
            errorStatus = read ? (uint)comms.ReadResponseInt : 0;
            return read;
        }

        public bool EnableEncoderUserComms(DriveAccess comms, FeedbackInterfaces feedbackInterface, bool enable)
        {
            return comms.WriteParameter(Menu, BaseParameter(feedbackInterface) + Enable, enable ? 1 : 0);
        }

        /// <summary>
        /// Sends txLength bytes of txData to the encoder and waits for its answer: rxData holds the rxLength
        /// bytes received followed by the answer's status byte. False when the drive cannot be reached, the
        /// request does not fit the buffer or no answer comes in time.
        /// </summary>
        public bool TransferData(DriveAccess comms, FeedbackInterfaces feedbackInterface, ref byte[] txData, int txLength, out byte[] rxData, out int rxLength)
        {
            rxData = new byte[1];
            rxLength = 0;
            if (txLength > BufferSize || txLength > txData.Length)
            {
                return false;
            }

            int first = BaseParameter(feedbackInterface);
            var writes = new List<MultipleWriteParams>();
            for (int word = 0; word * 4 < txLength; word++)
            {
                int value = 0;
                for (int b = 0; b < 4 && (word * 4) + b < txLength; b++)
                {
                    value |= txData[(word * 4) + b] << (8 * b);
                }
                writes.Add(new MultipleWriteParams(Menu, first + Buffer + word, value));
            }
            // The count goes last: writing it starts the exchange.
            writes.Add(new MultipleWriteParams(Menu, first + Transfer, txLength));
            if (!comms.WriteParameter(writes))
            {
                return false;
            }

            var waited = Stopwatch.StartNew();
            do
            {
                if (!comms.ReadParameter(Menu, first + Transfer))
                {
                    return false;
                }
                if (comms.ReadResponseInt == 0)
                {
                    break;
                }
                if (waited.Elapsed > TransferTimeout)
                {
                    return false;
                }
                Thread.Sleep(1);
            }
            while (true);

            if (!comms.ReadParameter(Menu, first + ReceivedCount))
            {
                return false;
            }
            rxLength = Math.Max(0, Math.Min(BufferSize, comms.ReadResponseInt));
            if (!comms.ReadParameter(Menu, first + ReceivedStatus))
            {
                return false;
            }
            rxData = new byte[rxLength + 1];
            rxData[rxLength] = (byte)comms.ReadResponseInt;
            for (int word = 0; word * 4 < rxLength; word++)
            {
                if (!comms.ReadParameter(Menu, first + Buffer + word))
                {
                    return false;
                }
                for (int b = 0; b < 4 && (word * 4) + b < rxLength; b++)
                {
                    rxData[(word * 4) + b] = (byte)(comms.ReadResponseInt >> (8 * b));
                }
            }
            return true;
        }
    }
}
