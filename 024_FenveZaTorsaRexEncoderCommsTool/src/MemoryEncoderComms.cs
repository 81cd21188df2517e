/*
 * Runs one encoder action from start to end for the EnDat and BiSS subclasses.
 * PerformEncoderAction stores the tool, drive access and feedback port in fields, switches the
 * drive's encoder user comms on and checks that the port is initialised. It then sends nameplate
 * actions to the shared read and write loops and every other action to the subclass's Perform, and
 * it always switches the comms off again. Subclasses reach the encoder only through Exchange,
 * which relies on those stored fields, so they work only inside a PerformEncoderAction call. Each
 * step returns null on success or an error text, and PerformEncoderAction alone picks the text box
 * that shows it.
 */
using System;
using System.Text;
using System.Threading;
using FenveZa.TorsaRex.Common;

namespace FenveZa.TorsaRex.EncoderCommsTool
{
    /// <summary>
    /// What the EnDat and BiSS comms share: running an action with the drive's user comms switched on, one
    /// request and answer through the drive (status byte 0 done, 0x10 address does not exist, as chosen for
    /// both), and the memory dump and nameplate read and write over the encoder's memory units (EnDat words,
    /// BiSS register bytes).
    /// </summary>
    internal abstract class MemoryEncoderComms : IEncoderCommsInterface
    {
        /// <summary>
        /// DoesNotExist is kept separate so that callers can report a missing address instead of a
        /// general comms failure.
        /// </summary>
        protected enum ExchangeStatus { Okay, DoesNotExist, OtherFailure }

        protected const string CommsFailed = "Communication with drive and/or encoder failed";
        private const byte StatusOk = 0x00, StatusDoesNotExist = 0x10;

        private readonly Nameplate _nameplate = new Nameplate();
        private readonly DriveInteraction _driveInteraction = new DriveInteraction();
        private DriveAccess _comms;
        private FeedbackInterfaces _feedbackInterface;

        protected EncoderCommsToolControl Tool { get; private set; }

        /// <summary>Bytes in one memory unit (high byte first).</summary>
        protected abstract int UnitSize { get; }

        /// <summary>How many units the nameplate may use.</summary>
        protected abstract int NameplateUnits { get; }

        public void PerformEncoderAction(EncoderCommsToolControl TC, DriveAccess Comms, FeedbackInterfaces FeedbackInterface, EncoderCommands EncoderCommand,
            int MemoryArea, int Address, int WriteData, int[,] NameplateParametersToWrite, bool DecimalOutput, CancellationToken Cancel)
        {
            Tool = TC;
            _comms = Comms;
            _feedbackInterface = FeedbackInterface;

            // Comms are switched on before the try, so the finally turns them off again whatever
            // the action does, including when it throws.
            _driveInteraction.EnableEncoderUserComms(_comms, _feedbackInterface, true);
            string error;
            try
            {
                if (!_driveInteraction.GetFeedbackDeviceInitialisationState(_comms, _feedbackInterface, out bool initialised) || !initialised)
                    error = "The selected feedback port is not initialised";
                else if (EncoderCommand == EncoderCommands.ReadNameplate)
                    error = ReadNameplate(Cancel);
                else if (EncoderCommand == EncoderCommands.WriteNameplate)
                    error = WriteNameplate(NameplateParametersToWrite, Cancel);
                else
                    error = Perform(EncoderCommand, MemoryArea, Address, WriteData, DecimalOutput, Cancel);
            }
            finally
            {
                _driveInteraction.EnableEncoderUserComms(_comms, _feedbackInterface, false);
            }

            // Cancellation overrides the outcome, even a success, so a cancelled run always
            // reports "Cancelled".
            if (Cancel.IsCancellationRequested)
                error = "Cancelled";
            if (error == null)
                return;
            if (EncoderCommand == EncoderCommands.ReadNameplate || EncoderCommand == EncoderCommands.WriteNameplate)
                Tool.UpdateNameplateStatusTextBox(error);
            else
                Tool.UpdateEncoderCommsOutputTextBox(error + Environment.NewLine);
        }

        public abstract string ProcessErrorStatus(uint ErrorStatusValue, bool EncoderIsInitialised);

        /// <summary>Runs an action other than the nameplate's: null once its results are shown, else the message to show.</summary>
        protected abstract string Perform(EncoderCommands command, int area, int address, int writeData, bool decimalOutput, CancellationToken cancel);

        protected abstract ExchangeStatus ReadNameplateUnit(int unit, out int value);

        protected abstract ExchangeStatus WriteNameplateUnit(int unit, int value);

        protected ExchangeStatus Exchange(byte[] request, out byte[] answer, out int length)
        {
            // The status byte is read at answer[length], just past the length payload bytes that
            // callers decode; a failed transfer, or any byte other than the two known codes, gives
            // OtherFailure.
            if (!_driveInteraction.TransferData(_comms, _feedbackInterface, ref request, request.Length, out answer, out length))
                return ExchangeStatus.OtherFailure;
            switch (answer[length])
            {
                case StatusOk:
                    return ExchangeStatus.Okay;
                case StatusDoesNotExist:
                    return ExchangeStatus.DoesNotExist;
                default:
                    return ExchangeStatus.OtherFailure;
            }
        }

        /// <summary>Shows (or clears to 0) units 0 to count - 1, eight a line.</summary>
        protected string ReadOrClearMemory(bool clear, int count, bool decimalOutput, CancellationToken cancel,
            Func<int, Tuple<ExchangeStatus, int>> read, Func<int, ExchangeStatus> write)
        {
            var line = new StringBuilder();
            // On cancel the loop stops without a message: the partial line is dropped, no success
            // text is shown and null is returned, which leaves PerformEncoderAction to report the
            // cancel.
            for (int unit = 0; unit < count && !cancel.IsCancellationRequested; unit++)
            {
                if (clear)
                {
                    if (write(unit) != ExchangeStatus.Okay)
                        return CommsFailed;
                    continue;
                }
                Tuple<ExchangeStatus, int> value = read(unit);
                if (value.Item1 != ExchangeStatus.Okay)
                    return CommsFailed;
                // Every eighth unit starts a new line with its index, in four decimal or three hex
                // digits; for example, unit 8 in hex gives "008: ".
                if ((unit & 7) == 0)
                    line.Append(decimalOutput ? string.Format("{0:D4}: ", unit) : string.Format("{0:X3}: ", unit));
                // Values are padded to the unit size: three decimal or two hex digits for bytes,
                // five decimal or four hex digits for words.
                line.Append(decimalOutput ? value.Item2.ToString(UnitSize == 1 ? "D3" : "D5") : value.Item2.ToString("X" + (UnitSize * 2))).Append(' ');
                // A line is sent after units 7, 15, 23 and so on, and after the last unit, so a
                // count that is not a multiple of eight still shows its last units.
                if ((unit & 7) == 7 || unit == count - 1)
                {
                    Tool.UpdateEncoderCommsOutputTextBox(line.ToString());
                    line.Clear();
                }
            }
            if (!cancel.IsCancellationRequested)
                Tool.UpdateEncoderCommsOutputTextBox(clear ? "Memory area cleared successfully" : "Memory area read successfully");
            return null;
        }

        private string ReadNameplate(CancellationToken cancel)
        {
            Tool.UpdateNameplateStatusTextBox("Reading Electronic Nameplate");
            // Sized for the most the nameplate may use; bytes not yet read stay 0, but only the
            // count read so far is passed to the converter.
            var data = new byte[NameplateUnits * UnitSize];
            for (int unit = 0; unit < NameplateUnits && !cancel.IsCancellationRequested; unit++)
            {
                if (ReadNameplateUnit(unit, out int value) != ExchangeStatus.Okay)
                    return CommsFailed;
                for (int b = 0; b < UnitSize; b++)
                    data[(unit * UnitSize) + b] = (byte)(value >> (8 * (UnitSize - 1 - b)));
                Tool.UpdateNameplateStatusTextBox("Reading: " + ((unit + 1) * UnitSize) + " bytes read");
                // The bytes read so far are parsed after every unit, so reading stops as soon as
                // the converter reports Complete or Failed; any other status goes on to read the
                // next unit.
                switch (_nameplate.ConvertNamePlateByteArrayToParameters(data, null, (unit + 1) * UnitSize, false, out int[,] parameters, out string errorText))
                {
                    case Nameplate.Status.Complete:
                        Tool.UpdateNameplateParameterDataGrid(parameters);
                        Tool.UpdateNameplateStatusTextBox("Nameplate read successfully");
                        return null;
                    case Nameplate.Status.Failed:
                        return "Nameplate read failed: " + errorText;
                }
            }
            return cancel.IsCancellationRequested ? null : "The end of the memory has been reached before the end of the nameplate";
        }

        private string WriteNameplate(int[,] parameters, CancellationToken cancel)
        {
            Tool.UpdateNameplateStatusTextBox("Writing Electronic Nameplate");
            byte[] data = _nameplate.ConvertNameplateParametersToByteArray(parameters, out int size);
            int available = NameplateUnits * UnitSize;
            // The messages count 16 bytes before the parameters and 6 bytes per parameter, so 16
            // bytes or fewer means there is nothing to write; for example, 128 available bytes fit
            // (128 - 16) / 6 = 18 parameters.
            if (size <= 16)
                return "There are no parameters to write to the nameplate";
            if (size > available)
                return "Not enough memory in the encoder. " + Environment.NewLine
                    + string.Format("{0} bytes or {1} parameters needed, ", size, (size - 16) / 6)
                    + string.Format("but only {0} bytes available or enough for {1} parameters.", available, (available - 16) / 6);
            // Rounds up to whole units, and bytes past size are padded with 0xFF; for example, 23
            // bytes in two-byte units gives 12 units, and the last one holds data[22] followed by
            // 0xFF.
            int units = (size + UnitSize - 1) / UnitSize;
            for (int unit = 0; unit < units && !cancel.IsCancellationRequested; unit++)
            {
                int value = 0;
                for (int b = 0; b < UnitSize; b++)
                {
                    int at = (unit * UnitSize) + b;
                    value = (value << 8) | (at < size ? data[at] : 0xFF);
                }
                if (WriteNameplateUnit(unit, value) != ExchangeStatus.Okay)
                    return CommsFailed;
                Tool.UpdateNameplateStatusTextBox("Writing: " + (unit + 1) + " / " + units + " written");
            }
            if (!cancel.IsCancellationRequested)
                Tool.UpdateNameplateStatusTextBox("Nameplate written successfully");
            return null;
        }

        protected static ulong ToNumber(byte[] bytes, int start, int count)
        {
            ulong value = 0;
            // Bytes are taken lowest first, and at most eight fit in the ulong; for example, {
            // 0x34, 0x12 } with count 2 gives 0x1234.
            for (int i = Math.Min(count, 8) - 1; i >= 0; i--)
                value = (value << 8) | bytes[start + i];
            return value;
        }

        protected static string Format(ulong value, bool decimalOutput)
        {
            return decimalOutput ? value.ToString() : string.Format("0x{0:X}", value);
        }

        /// <summary>The status value, then the meaning of each set bit (or "No errors").</summary>
        protected static string DescribeErrorBits(uint value, bool initialised, string[] bits)
        {
            var text = new StringBuilder(string.Format("Encoder error status: 0x{0:X4}", value) + Environment.NewLine);
            if (!initialised)
                text.AppendLine("The encoder is not initialised");
            for (int bit = 0; bit < bits.Length; bit++)
            {
                if ((value & (1u << bit)) != 0)
                    text.AppendLine(bits[bit]);
            }
            // The mask keeps only the described bits (0x7F for seven texts), so a value with only
            // higher bits set still reports "No errors".
            if ((value & ((1u << bits.Length) - 1)) == 0)
                text.AppendLine("No errors");
            return text.ToString();
        }
    }
}
