/*
 * Carries out encoder actions for EnDat encoders by building four-byte requests for the base
 * class's Exchange and decoding the answers. Select, Read and Write work within the memory area
 * last selected, so every area-based command in Perform selects first. The nameplate hooks select
 * the nameplate area once, at unit 0, and rely on the base class stepping through the units in
 * order. Results go straight to the tool's output box, and failures come back as messages for the
 * base class to show.
 */
using System;
using System.Threading;

namespace FenveZa.TorsaRex.EncoderCommsTool
{
    /// <summary>
    /// Communicates with an EnDat 2.1 (SC EnDat) or EnDat 2.2 encoder through the drive, with the EnDat mode
    /// commands. The frame the drive passes on is chosen (the tree gives none): request mode command, address
    /// (or memory area code), data high and low byte; answer address, data high and low byte (the position
    /// commands answer the position, low byte first, and with additional information its word after it). A
    /// memory area holds 64 words; the nameplate is kept in area 0xA5 (chosen).
    /// </summary>
    internal class EnDatComms : MemoryEncoderComms
    {
        private const byte EncoderSendPosition = 0x07, SelectMemoryArea = 0x0E, EncoderReceiveParameter = 0x1C,
            EncoderSendParameter = 0x23, EncoderSendPositionAndAdditionalData = 0x38;
        /// <summary>
        /// Sets both the length of a memory dump and the number of words the nameplate may use, so
        /// the nameplate can hold at most 128 bytes.
        /// </summary>
        private const int AreaWords = 64;
        private const byte NameplateArea = 0xA5;

        /// <summary>Bit meanings of the drive's encoder error status (the EnDat alarm bits).</summary>
        private static readonly string[] ErrorBits =
        {
            "Light source failure", "Signal amplitude too low", "Position value incorrect", "Supply overvoltage",
            "Supply undervoltage", "Supply overcurrent", "Battery charge low"
        };

        private readonly bool _isEnDat22;

        /// <param name="isEnDat22">False for SC EnDat (EnDat 2.1) encoders, which give no additional information.</param>
        public EnDatComms(bool isEnDat22)
        {
            _isEnDat22 = isEnDat22;
        }

        protected override int UnitSize => 2;

        protected override int NameplateUnits => AreaWords;

        protected override string Perform(EncoderCommands command, int area, int address, int writeData, bool decimalOutput, CancellationToken cancel)
        {
            byte[] answer;
            int length;
            switch (command)
            {
                case EncoderCommands.GetPosition:
                    if (Exchange(new byte[] { EncoderSendPosition, 0, 0, 0 }, out answer, out length) != ExchangeStatus.Okay)
                        return CommsFailed;
                    // The whole answer is read as the position, lowest byte first; ToNumber keeps
                    // at most eight bytes.
                    Tool.UpdateEncoderCommsOutputTextBox("Position: " + Format(ToNumber(answer, 0, length), decimalOutput));
                    return null;

                case EncoderCommands.GetAdditionalInformation:
                    if (!_isEnDat22)
                        return "Additional information is not supported by an SC EnDat encoder";
                    // Selects the given area before asking for the position with additional
                    // information; an answer shorter than two bytes cannot hold the extra word and
                    // counts as a failure.
                    if (Select(area) != ExchangeStatus.Okay
                        || Exchange(new byte[] { EncoderSendPositionAndAdditionalData, 0, 0, 0 }, out answer, out length) != ExchangeStatus.Okay || length < 2)
                        return CommsFailed;
                    // The last two bytes form the additional word, high byte first, and the bytes
                    // before them form the position, low byte first; for example, a six-byte
                    // answer gives the position from bytes 0 to 3 and the word from answer[4] << 8
                    // | answer[5].
                    Tool.UpdateEncoderCommsOutputTextBox("Position: " + Format(ToNumber(answer, 0, length - 2), decimalOutput)
                        + ", additional information: " + Format((ulong)((answer[length - 2] << 8) | answer[length - 1]), decimalOutput));
                    return null;

                case EncoderCommands.ReadData:
                    ushort word = 0;
                    // A failed selection is mapped to OtherFailure, so it leads to the
                    // comms-failed message and not to the address message.
                    switch (Select(area) == ExchangeStatus.Okay ? Read(address, out word) : ExchangeStatus.OtherFailure)
                    {
                        case ExchangeStatus.Okay:
                            Tool.UpdateEncoderCommsOutputTextBox("Word read = " + word + string.Format(" (0x{0:X4})", word));
                            return null;
                        case ExchangeStatus.DoesNotExist:
                            return "The address does not exist";
                        default:
                            return CommsFailed;
                    }

                case EncoderCommands.WriteData:
                    switch (Select(area) == ExchangeStatus.Okay ? Write(address, writeData) : ExchangeStatus.OtherFailure)
                    {
                        case ExchangeStatus.Okay:
                            Tool.UpdateEncoderCommsOutputTextBox("Word written successfully");
                            return null;
                        case ExchangeStatus.DoesNotExist:
                            return "The address does not exist or is read-only";
                        default:
                            return CommsFailed;
                    }

                case EncoderCommands.ReadMemoryArea:
                case EncoderCommands.ClearMemoryArea:
                    if (Select(area) != ExchangeStatus.Okay)
                        return "The memory area cannot be selected";
                    Tool.UpdateEncoderCommsOutputTextBox(string.Format("Memory area 0x{0:X2}", area));
                    // The read delegate pairs each status with its word for ReadOrClearMemory;
                    // clearing writes 0 to all 64 words one at a time, and Write checks each one
                    // by its echo.
                    return ReadOrClearMemory(command == EncoderCommands.ClearMemoryArea, AreaWords, decimalOutput, cancel,
                        unit => Tuple.Create(Read(unit, out ushort value), (int)value), unit => Write(unit, 0));

                default:
                    return "The selected action is not supported by this encoder";
            }
        }

        protected override ExchangeStatus ReadNameplateUnit(int unit, out int value)
        {
            value = 0;
            // The area is selected only for the first unit; later units rely on that selection
            // still being active, so units must be read from 0 upward.
            if (unit == 0 && Select(NameplateArea) != ExchangeStatus.Okay)
                return ExchangeStatus.OtherFailure;
            ExchangeStatus status = Read(unit, out ushort word);
            value = word;
            return status;
        }

        protected override ExchangeStatus WriteNameplateUnit(int unit, int value)
        {
            if (unit == 0 && Select(NameplateArea) != ExchangeStatus.Okay)
                return ExchangeStatus.OtherFailure;
            return Write(unit, value);
        }

        private ExchangeStatus Select(int area)
        {
            // The cast cuts the area code to one byte, and nothing in the answer is used except
            // its status.
            return Exchange(new byte[] { SelectMemoryArea, (byte)area, 0, 0 }, out _, out _);
        }

        private ExchangeStatus Read(int address, out ushort word)
        {
            ExchangeStatus status = Exchange(new byte[] { EncoderSendParameter, (byte)address, 0, 0 }, out byte[] answer, out int length);
            // A good answer is three bytes with the data in bytes 1 and 2; for example, { x, 0x12,
            // 0x34 } gives 0x1234 = 4660. Any other length turns an Okay status into OtherFailure
            // and leaves the word at 0.
            word = status == ExchangeStatus.Okay && length == 3 ? (ushort)((answer[1] << 8) | answer[2]) : (ushort)0;
            return status == ExchangeStatus.Okay && length != 3 ? ExchangeStatus.OtherFailure : status;
        }

        /// <summary>Okay only when the encoder echoes the word written.</summary>
        private ExchangeStatus Write(int address, int word)
        {
            // The word goes out high byte first, so 0x1234 sends 0x12 and then 0x34; only the low
            // 16 bits of word are sent.
            ExchangeStatus status = Exchange(new byte[] { EncoderReceiveParameter, (byte)address, (byte)(word >> 8), (byte)word }, out byte[] answer, out int length);
            if (status == ExchangeStatus.Okay && (length != 3 || ((answer[1] << 8) | answer[2]) != (ushort)word))
                return ExchangeStatus.OtherFailure;
            return status;
        }

        public override string ProcessErrorStatus(uint ErrorStatusValue, bool EncoderIsInitialised)
        {
            // Only the seven listed bits are described; any higher bits show only in the hex
            // value.
            return DescribeErrorBits(ErrorStatusValue, EncoderIsInitialised, ErrorBits);
        }
    }
}
