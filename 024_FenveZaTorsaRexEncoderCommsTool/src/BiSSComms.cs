/*
 * Sends BiSS register requests as three-byte frames through Exchange and maps Perform's commands
 * onto them. Registers below 64 need a bank chosen first by writing register 0x40, and that choice
 * stays selected in the encoder between calls. Read and Write accept only a two-byte answer, and
 * Write also needs the data byte echoed. The nameplate is reached one byte per unit.
 * ReadNameplateUnit and WriteNameplateUnit select the next bank only when a unit starts one, so
 * units must be visited in rising order from a bank's start.
 */
using System;
using System.Threading;

namespace FenveZa.TorsaRex.EncoderCommsTool
{
    /// <summary>
    /// Communicates with a BiSS (or SC BiSS) encoder's registers through the drive. The frame the drive passes
    /// on is chosen (the tree gives none): request command (1 position, 2 read register, 3 write register),
    /// register address, data byte; answer address and data byte (the position command answers the position,
    /// low byte first). Registers 0 to 63 are those of the bank selected in register 0x40, 64 to 127 the fixed
    /// ones (the serial number in 0x44 to 0x47). The nameplate is kept in banks 2 to 5 (chosen).
    /// </summary>
    internal class BiSSComms : MemoryEncoderComms
    {
        private const byte Position = 0x01, ReadRegister = 0x02, WriteRegister = 0x03;
        private const int BankSelect = 0x40, SerialNumber = 0x44, BankSize = 64, NameplateFirstBank = 2, NameplateBanks = 4;

        /// <summary>Bit meanings of the drive's encoder error status (the BiSS error and warning bits).</summary>
        private static readonly string[] ErrorBits = { "Encoder error", "Encoder warning" };

        /// <summary>
        /// Each nameplate unit is one register byte.
        /// </summary>
        protected override int UnitSize => 1;

        /// <summary>
        /// 4 banks × 64 registers gives 256 nameplate bytes, held in banks 2 to 5.
        /// </summary>
        protected override int NameplateUnits => NameplateBanks * BankSize;

        protected override string Perform(EncoderCommands command, int bank, int address, int writeData, bool decimalOutput, CancellationToken cancel)
        {
            switch (command)
            {
                case EncoderCommands.GetPosition:
                    // The request's address and data bytes are unused and sent as zero; all length
                    // bytes of the answer form the position.
                    if (Exchange(new byte[] { Position, 0, 0 }, out byte[] answer, out int length) != ExchangeStatus.Okay)
                        return CommsFailed;
                    Tool.UpdateEncoderCommsOutputTextBox("Position: " + Format(ToNumber(answer, 0, length), decimalOutput));
                    return null;

                case EncoderCommands.ReadData:
                    byte value = 0;
                    // A failed bank selection becomes OtherFailure, so it is reported as a comms
                    // failure with value left at 0.
                    switch (Access(bank, address) ? Read(address, out value) : ExchangeStatus.OtherFailure)
                    {
                        case ExchangeStatus.Okay:
                            Tool.UpdateEncoderCommsOutputTextBox("Register read = " + value + string.Format(" (0x{0:X2})", value));
                            return null;
                        case ExchangeStatus.DoesNotExist:
                            return "The register does not exist";
                        default:
                            return CommsFailed;
                    }

                case EncoderCommands.WriteData:
                    switch (Access(bank, address) ? Write(address, writeData) : ExchangeStatus.OtherFailure)
                    {
                        case ExchangeStatus.Okay:
                            Tool.UpdateEncoderCommsOutputTextBox("Register written successfully");
                            return null;
                        case ExchangeStatus.DoesNotExist:
                            return "The register does not exist or is read-only";
                        default:
                            return CommsFailed;
                    }

                case EncoderCommands.ReadMemoryArea:
                case EncoderCommands.ClearMemoryArea:
                    // The bank is selected once here; the helper then walks registers 0 to 63 of
                    // it. Clearing writes 0 to each, and each write must be echoed to count.
                    if (Write(BankSelect, bank) != ExchangeStatus.Okay)
                        return "The bank cannot be selected";
                    Tool.UpdateEncoderCommsOutputTextBox("Bank " + bank);
                    return ReadOrClearMemory(command == EncoderCommands.ClearMemoryArea, BankSize, decimalOutput, cancel,
                        unit => Tuple.Create(Read(unit, out byte read), (int)read), unit => Write(unit, 0));

                case EncoderCommands.ReadSerialNumber:
                    uint serial = 0;
                    // The first register becomes the highest byte: reading 0x12, 0x34, 0x56, 0x78
                    // gives 0x12345678. Any failed read abandons the whole number.
                    for (int register = SerialNumber; register < SerialNumber + 4; register++)
                    {
                        if (Read(register, out byte part) != ExchangeStatus.Okay)
                            return CommsFailed;
                        serial = (serial << 8) | part;
                    }
                    Tool.UpdateEncoderCommsOutputTextBox("Serial number: " + Format(serial, decimalOutput));
                    return null;

                default:
                    return "The selected action is not supported by this encoder";
            }
        }

        protected override ExchangeStatus ReadNameplateUnit(int unit, out int value)
        {
            value = 0;
            // Unit 64 gives 64 % 64 = 0, so bank 2 + 1 = 3 is selected and register 0 is read.
            // Unit 65 reads register 1 without selecting, relying on bank 3 still being set from
            // unit 64.
            if (unit % BankSize == 0 && Write(BankSelect, NameplateFirstBank + (unit / BankSize)) != ExchangeStatus.Okay)
                return ExchangeStatus.OtherFailure;
            ExchangeStatus status = Read(unit % BankSize, out byte read);
            value = read;
            return status;
        }

        protected override ExchangeStatus WriteNameplateUnit(int unit, int value)
        {
            if (unit % BankSize == 0 && Write(BankSelect, NameplateFirstBank + (unit / BankSize)) != ExchangeStatus.Okay)
                return ExchangeStatus.OtherFailure;
            return Write(unit % BankSize, value);
        }

        /// <summary>Selects the bank for a banked register; the fixed registers need none.</summary>
        private bool Access(int bank, int address)
        {
            // Addresses 64 and up are fixed registers, and the short-circuit skips the bank write
            // for them.
            return address >= BankSize || Write(BankSelect, bank) == ExchangeStatus.Okay;
        }

        private ExchangeStatus Read(int address, out byte value)
        {
            ExchangeStatus status = Exchange(new byte[] { ReadRegister, (byte)address, 0 }, out byte[] answer, out int length);
            // The answer must be the address and the data byte, so the data is at index 1. Any
            // other status, such as DoesNotExist, passes through with value 0.
            value = status == ExchangeStatus.Okay && length == 2 ? answer[1] : (byte)0;
            // An exchange that reports Okay but returns the wrong length is turned into
            // OtherFailure.
            return status == ExchangeStatus.Okay && length != 2 ? ExchangeStatus.OtherFailure : status;
        }

        /// <summary>Okay only when the encoder echoes the byte written.</summary>
        private ExchangeStatus Write(int address, int value)
        {
            // Only the low byte of address and value is sent. The echo is compared with that same
            // low byte.
            ExchangeStatus status = Exchange(new byte[] { WriteRegister, (byte)address, (byte)value }, out byte[] answer, out int length);
            if (status == ExchangeStatus.Okay && (length != 2 || answer[1] != (byte)value))
                return ExchangeStatus.OtherFailure;
            return status;
        }

        public override string ProcessErrorStatus(uint ErrorStatusValue, bool EncoderIsInitialised)
        {
            // The error status is worded from the two BiSS bit names, error and warning, in that
            // order.
            return DescribeErrorBits(ErrorStatusValue, EncoderIsInitialised, ErrorBits);
        }
    }
}
