/*
 * Runs one user-requested encoder operation through the drive and reports the outcome to the tool
 * control. PerformEncoderAction stores the drive handle and feedback port in fields and enables
 * user comms. It then runs a state machine whose first state depends on the command, and it checks
 * on each pass that the port is initialised. The states call Read, Write and GetCustomFIDData,
 * which build short request buffers, send them through DriveInteraction.TransferData and map the
 * response frame type to an ExchangeStatus. ProcessErrorStatus separately turns a packed status
 * value into text, and CalculateCRC checks the eight-byte FID response.
 */
using FenveZa.TorsaRex.Common;
using System;
using System.Threading;

namespace FenveZa.TorsaRex.EncoderCommsTool
{
  /// <summary>
  /// One instance keeps its Nameplate and DriveInteraction helpers for its whole life, while the
  /// drive handle, port and output control are replaced on every PerformEncoderAction call.
  /// </summary>
  internal class EnDat3Comms : IEncoderCommsInterface
    {
        /// <summary>
        /// Turns nameplate parameter tables into the byte image written to the encoder, and turns a
        /// partly read byte image back into parameters.
        /// </summary>
        private readonly Nameplate _nameplate;
        /// <summary>
        /// Every request in this class goes through this helper: enabling and disabling user comms,
        /// the initialisation check, and each TransferData exchange.
        /// </summary>
        private readonly DriveInteraction _driveInteraction;
        /// <summary>
        /// Receives all user-visible output. It is reassigned at the start of every
        /// PerformEncoderAction, so output always goes to the control passed in the current call.
        /// </summary>
        public EncoderCommsToolControl _tc;
        /// <summary>
        /// Together with _feedbackInterface, this is read by Read, Write and GetCustomFIDData, so
        /// those helpers only work after PerformEncoderAction has assigned both fields.
        /// </summary>
        private DriveAccess _comms;
        private FeedbackInterfaces _feedbackInterface;

        /// <summary>
        /// Indexed directly by the low byte of the status value in ProcessErrorStatus. The array
        /// holds 11 elements for codes 0x00 to 0x0A, because the two texts split with + still count
        /// as one element each. Inserting an entry would shift every later code.
        /// </summary>
        private readonly string[] ErrorStatusDescription =
        {
            "No detected error - system is healthy",                                                                                             // 0x00
            "Encoder error - fault with encoder (i.e. encoder system failure, single or multi-turn position faulty, electrical" +                // 0x01
            " operating conditions exceeded, over-temperature etc.)",                                                                            // 0x01
            "Encoder error - position not valid",                                                                                                // 0x02
            "Encoder error - request not valid",                                                                                                 // 0x03
            "CRC error - high priority frame (i.e. position data)",                                                                             // 0x04
            "Timeout error - a valid pre-amble and all of the high priority frame has not been received in time during normal operation",       // 0x05
            "Discovery error – excessive response jitter measured during initialisation",                                                        // 0x06
            "Discovery error - not enough consecutive valid HELLO responses were received during the allowed 4s discovery time",                 // 0x07
            "Configuration error - device type not supported (i.e. linear encoder is detected but these are not supported by the firmware)",     // 0x08
            "Configuration error - during initialisation reading or writing to the encoder has failed",                                          // 0x09
            "Configuration error - the turns or position bits read from the encoder are greater than 16 or 32 respectively,"+                   // 0x0A
            " so this encoder cannot be supported by the drive. See drive trip for indication on which has failed"                               // 0x0A
        };

        /// <summary>
        /// Lookup table for CalculateCRC, indexed by (running CRC XOR data byte). It must keep
        /// exactly 256 entries so that every possible byte index is in range.
        /// </summary>
        private readonly byte[] CRCLookup =
        {
             0x00, 0x6B, 0xD6, 0xBD,  0x67, 0x0C, 0xB1, 0xDA,  0xCE, 0xA5, 0x18, 0x73,  0xA9, 0xC2, 0x7F, 0x14,
             0x57, 0x3C, 0x81, 0xEA,  0x30, 0x5B, 0xE6, 0x8D,  0x99, 0xF2, 0x4F, 0x24,  0xFE, 0x95, 0x28, 0x43,
             0xAE, 0xC5, 0x78, 0x13,  0xC9, 0xA2, 0x1F, 0x74,  0x60, 0x0B, 0xB6, 0xDD,  0x07, 0x6C, 0xD1, 0xBA,
             0xF9, 0x92, 0x2F, 0x44,  0x9E, 0xF5, 0x48, 0x23,  0x37, 0x5C, 0xE1, 0x8A,  0x50, 0x3B, 0x86, 0xED,
             0x97, 0xFC, 0x41, 0x2A,  0xF0, 0x9B, 0x26, 0x4D,  0x59, 0x32, 0x8F, 0xE4,  0x3E, 0x55, 0xE8, 0x83,
             0xC0, 0xAB, 0x16, 0x7D,  0xA7, 0xCC, 0x71, 0x1A,  0x0E, 0x65, 0xD8, 0xB3,  0x69, 0x02, 0xBF, 0xD4,
             0x39, 0x52, 0xEF, 0x84,  0x5E, 0x35, 0x88, 0xE3,  0xF7, 0x9C, 0x21, 0x4A,  0x90, 0xFB, 0x46, 0x2D,
             0x6E, 0x05, 0xB8, 0xD3,  0x09, 0x62, 0xDF, 0xB4,  0xA0, 0xCB, 0x76, 0x1D,  0xC7, 0xAC, 0x11, 0x7A,
             0xE5, 0x8E, 0x33, 0x58,  0x82, 0xE9, 0x54, 0x3F,  0x2B, 0x40, 0xFD, 0x96,  0x4C, 0x27, 0x9A, 0xF1,
             0xB2, 0xD9, 0x64, 0x0F,  0xD5, 0xBE, 0x03, 0x68,  0x7C, 0x17, 0xAA, 0xC1,  0x1B, 0x70, 0xCD, 0xA6,
             0x4B, 0x20, 0x9D, 0xF6,  0x2C, 0x47, 0xFA, 0x91,  0x85, 0xEE, 0x53, 0x38,  0xE2, 0x89, 0x34, 0x5F,
             0x1C, 0x77, 0xCA, 0xA1,  0x7B, 0x10, 0xAD, 0xC6,  0xD2, 0xB9, 0x04, 0x6F,  0xB5, 0xDE, 0x63, 0x08,
             0x72, 0x19, 0xA4, 0xCF,  0x15, 0x7E, 0xC3, 0xA8,  0xBC, 0xD7, 0x6A, 0x01,  0xDB, 0xB0, 0x0D, 0x66,
             0x25, 0x4E, 0xF3, 0x98,  0x42, 0x29, 0x94, 0xFF,  0xEB, 0x80, 0x3D, 0x56,  0x8C, 0xE7, 0x5A, 0x31,
             0xDC, 0xB7, 0x0A, 0x61,  0xBB, 0xD0, 0x6D, 0x06,  0x12, 0x79, 0xC4, 0xAF,  0x75, 0x1E, 0xA3, 0xC8,
             0x8B, 0xE0, 0x5D, 0x36,  0xEC, 0x87, 0x3A, 0x51,  0x45, 0x2E, 0x93, 0xF8,  0x22, 0x49, 0xF4, 0x9F
        };

        /// <summary>
        /// Only the stateless helpers are created here. Drive access and output targets arrive
        /// later through PerformEncoderAction.
        /// </summary>
        public EnDat3Comms()
        {
            _nameplate = new Nameplate();
            _driveInteraction = new DriveInteraction();
        }

        // Get and Set Parameters - User Encoder Comms Tool
        public void PerformEncoderAction(EncoderCommsToolControl TC, DriveAccess Comms, FeedbackInterfaces FeedbackInterface,
            EncoderCommands EncoderCommand, int MemoryArea, int AddressOffset, int WriteData,
            int[,] NameplateParametersToWrite, bool DecimalOutput, CancellationToken Cancel)
        {
            // These three fields must be set before the first Read, Write or GetCustomFIDData
            // call, since those helpers take their drive handle and port from the fields rather
            // than from parameters.
            _tc = TC;
            _comms = Comms;
            _feedbackInterface = FeedbackInterface;

            // Enable encoder comms tool
            _driveInteraction.EnableEncoderUserComms(_comms, _feedbackInterface, true);

            // The starting state decides the route through the machine: single-word commands and
            // the FID query go straight to their own state, and every other command first fetches
            // the memory area size.
            States CurrentState;
            switch (EncoderCommand)
            {
                case EncoderCommands.WriteData:
                    CurrentState = States.WriteWord;
                    break;
                case EncoderCommands.ReadData:
                    CurrentState = States.ReadWord;
                    break;
                case EncoderCommands.GetUserCustomFIDData:
                    // ignore the other EnDat v3 options as this encoder type only has a single fid command
                    CurrentState = States.GetUserCustomFIDData;
                    break;
                // Covers ReadMemoryArea, ClearMemoryArea, WriteNameplate, ReadNameplate and any
                // other value, all of which need the area size before they can loop over the area.
                default:
                    CurrentState = States.GetMemoryAreaSize;
                    break;
            }

            // For nameplate commands, the caller's MemoryArea is replaced before MemoryAddress is
            // formed. With an AddressOffset of 4, for example, MemoryAddress becomes 0x50004.
            if (EncoderCommand == EncoderCommands.WriteNameplate || EncoderCommand == EncoderCommands.ReadNameplate)
            {
                // we are working with the nameplate, so use the standard memory address for that
                MemoryArea = 0x50000;
            }

            // remember - AddressOffset means something different depending on EncoderCommand
            // For GetUserCustomFIDData, AddressOffset is actually the user channel requested for the query
            // For all other commands, AddressOffset is actually an offset in words from the start of the memory area in MemoryArea
            int MemoryAddress = MemoryArea + AddressOffset;

            // Filled in by GetMemoryAreaSize. It bounds every loop over the area and sizes the
            // nameplate read buffer.
            ushort MemoryWords = 0;
            // Only a placeholder; WriteNameplate and ReadNameplate replace it on their first pass,
            // before any element is used.
            byte[] NameplateData = new byte[1];
            // Word offset into the area, shared by the memory-area and nameplate states. The Error
            // and cancel paths also read it to decide whether a partly filled output row needs a
            // closing line break.
            int NameplateDataIterator = 0;
            string ErrorMessage = string.Empty;
            // Set only by the Error and Complete states. After the loop, a false value therefore
            // means the loop ended because cancellation was requested.
            bool Exit = false;

            // Each pass performs one step, such as one exchange or one chunk of up to three words.
            // Cancellation is therefore checked between exchanges and never interrupts one.
            while (!Cancel.IsCancellationRequested && !Exit) // loop this state machine until told to cancel or it has ended
            {
                // The initialisation check is skipped once the machine is in Error, so the pending
                // error is reported on this pass instead of being rechecked.
                if (CurrentState != States.Error)
                {
                    // If the query itself fails, no message is set, so the Error state later falls
                    // back to its generic communication failure text.
                    if (!_driveInteraction.GetFeedbackDeviceInitialisationState(_comms, _feedbackInterface, out bool EncoderInitialisedStatus))
                    {
                        CurrentState = States.Error;
                    }

                    // A port that answers but reports itself as not initialised gets a specific
                    // message and moves to Error before any encoder exchange is attempted.
                    if (EncoderInitialisedStatus == false)
                    {
                        ErrorMessage = "The selected feedback port is not initialised";
                        CurrentState = States.Error;
                    }
                }

                ExchangeStatus ReadWriteOperation;
                switch (CurrentState)
                {
                    // Read always returns a three-word array, but only the first element is
                    // meaningful here because exactly one word is requested.
                    case States.ReadWord:
                        ReadWriteOperation = this.Read(MemoryAddress, 1, out ushort[] SingleReadWord);
                        switch (ReadWriteOperation)
                        {
                            case ExchangeStatus.Okay:
                                // Shows the value in decimal and four-digit hex. For example, a
                                // word of 4660 is shown as 4660 (0x1234).
                                _tc.UpdateEncoderCommsOutputTextBox("Word read = " + SingleReadWord[0] + " (0x" +
                                    $"{SingleReadWord[0]:X4})", false, true);
                                CurrentState = States.Complete;
                                break;
                            // Only AddressDoesNotExist gets its own text here. Other failures
                            // reach Error with an empty message and are reported with the generic
                            // text.
                            case ExchangeStatus.AddressDoesNotExist:
                                ErrorMessage = "Access not allowed: the location does not exist";
                                CurrentState = States.Error;
                                break;
                            default:
                                CurrentState = States.Error;
                                break;
                        }
                        break;

                    case States.WriteWord:
                        // The cast keeps only the low 16 bits of WriteData in the default
                        // unchecked context. For example, 0x12345 is sent as 0x2345.
                        ReadWriteOperation = this.Write(MemoryAddress, (ushort)WriteData);
                        switch (ReadWriteOperation)
                        {
                            case ExchangeStatus.Okay:
                                _tc.UpdateEncoderCommsOutputTextBox("Write word success: " + WriteData + " (0x" +
                                    $"{WriteData:X4})" + " has been written to the selected memory area (0x" +
                                    $"{MemoryArea:X6}) with word offset " + AddressOffset + " (0x" +
                                    $"{AddressOffset:X4})", false, true);
                                CurrentState = States.Complete;
                                break;
                            case ExchangeStatus.AddressDoesNotExist:
                                ErrorMessage = "Access not allowed: the location does not exist";
                                CurrentState = States.Error;
                                break;
                            case ExchangeStatus.AccessNotAllowed:
                                ErrorMessage = "Access not allowed: the location is read-only or protected";
                                CurrentState = States.Error;
                                break;
                            // The drive rejects the write command for this area, which is reported
                            // with a different message from an encoder-side refusal.
                            case ExchangeStatus.CommandCodeIsNotSupported:
                                ErrorMessage = "Access prevented by the drive firmware: the memory area cannot be" +
                                    " written to by a user as this area is set up during initialisation by the" +
                                    " drive and must not be changed.";
                                CurrentState = States.Error;
                                break;
                            default:
                                CurrentState = States.Error;
                                break;
                        }
                        break;

                    case States.GetMemoryAreaSize:
                        // For nameplate commands, progress text is suppressed here because those
                        // commands report through the nameplate status box instead.
                        if(EncoderCommand != EncoderCommands.WriteNameplate &&
                            EncoderCommand != EncoderCommands.ReadNameplate)
                        {
                            _tc.UpdateEncoderCommsOutputTextBox("Getting information for the selected memory area (0x" +
                                $"{MemoryArea:X6})", false, true);
                        }
                        // Takes the size word's address from the upper bits of MemoryArea and
                        // drops the low 16 bits. For the nameplate area 0x50000, 0x50000 >> 16 =
                        // 5, giving address 7.
                        int MemInfoAddr = 2 + (MemoryArea >> 16);
                        // A failed size read ends the operation. Access refusal and a missing
                        // address share one message, and other failures use the generic text.
                        if ((ReadWriteOperation = Read(MemInfoAddr, 1, out ushort[] MemInfoWord)) != ExchangeStatus.Okay)
                        {
                            switch (ReadWriteOperation)
                            {
                                case ExchangeStatus.AccessNotAllowed:
                                case ExchangeStatus.AddressDoesNotExist:

                                    ErrorMessage = "Error has occurred: electronic ID label does not exist" +
                                        " or access is not allowed so memory area size cannot be established";
                                    CurrentState = States.Error;
                                    break;
                                default:
                                    CurrentState = States.Error;
                                    break;
                            }
                        }
                        else
                        {
                            // The size is counted in 16-bit words. Every later loop compares
                            // NameplateDataIterator against this value.
                            MemoryWords = MemInfoWord[0];
                            if (EncoderCommand != EncoderCommands.WriteNameplate &&
                                EncoderCommand != EncoderCommands.ReadNameplate)
                            {
                                _tc.UpdateEncoderCommsOutputTextBox("", false, true);
                                _tc.UpdateEncoderCommsOutputTextBox("Memory area size: " + MemoryWords + " words", false, true);
                            }
                            // A zero-sized area would leave nothing to read or write, so the
                            // operation stops with an explanation rather than reporting success.
                            if (MemoryWords == 0)
                            {
                                ErrorMessage = "Selected memory area size is zero so the operation has been terminated";
                                CurrentState = States.Error;
                            }
                            else
                            {
                                // Chooses the loop state for the command. ClearMemoryArea and the
                                // two nameplate commands get their own states, and everything else
                                // dumps the area.
                                switch (EncoderCommand)
                                {
                                    case EncoderCommands.ReadData:
                                    case EncoderCommands.WriteData:
                                    case EncoderCommands.ReadMemoryArea:
                                        CurrentState = States.ReadMemoryArea;
                                        break;

                                    case EncoderCommands.ClearMemoryArea:
                                        CurrentState = States.ClearMemoryArea;
                                        break;

                                    case EncoderCommands.WriteNameplate:
                                        CurrentState = States.WriteNameplate;
                                        break;

                                    case EncoderCommands.ReadNameplate:
                                        CurrentState = States.ReadNameplate;
                                        break;

                                    default:
                                        CurrentState = States.ReadMemoryArea;
                                        break;
                                }
                            }
                        }

                        // we always need to use 0 as that is the first word of the selected memory area
                        NameplateDataIterator = 0;
                        break;

                    // Reads the area three words per pass, because Read cannot return more. For a
                    // 10-word area the passes read 3, 3, 3 and then 1 word.
                    case States.ReadMemoryArea:
                        // Loop for up to 3 words to read, don't go past the end of the memory area

                        int WordsLeft = MemoryWords - NameplateDataIterator;
                        if (WordsLeft > 3)
                        {
                            WordsLeft = 3;
                        }
                        // Each chunk starts at the area base plus the running word offset. Any
                        // non-Okay result ends the dump with the generic message.
                        if (Read(MemoryArea + NameplateDataIterator, (byte)WordsLeft, out ushort[] MemoryWordData) != ExchangeStatus.Okay)
                        {
                            CurrentState = States.Error;
                        }
                        else
                        {
                            // Prints eight words per row. The header is written before word 0, and
                            // a row label is written whenever the offset is a multiple of 8.
                            for (int i = 0; i < WordsLeft; i++)
                            {
                                // Hex mode prints each word as four hex digits, with row labels
                                // also in hex.
                                if (DecimalOutput == false)
                                {
                                    if (NameplateDataIterator == 0)
                                    {
                                        _tc.UpdateEncoderCommsOutputTextBox("", false, true);
                                        _tc.UpdateEncoderCommsOutputTextBox("Word      0    1    2    3    4    5    6    7", false, true);
                                        _tc.UpdateEncoderCommsOutputTextBox("-----  ---- ---- ---- ---- ---- ---- ---- ----", false, true);
                                    }
                                    // Masking with 0x07 detects offsets 0, 8, 16 and so on, which
                                    // start a new row. For example, offset 8 gets the label 0008.
                                    if ((NameplateDataIterator & 0x07) == 0)
                                    {
                                        _tc.UpdateEncoderCommsOutputTextBox($"{NameplateDataIterator:X4}:  ", false, false);
                                    }
                                    _tc.UpdateEncoderCommsOutputTextBox($"{MemoryWordData[i]:X4} ", false, false);
                                }
                                else
                                {
                                    if (NameplateDataIterator == 0)
                                    {
                                        _tc.UpdateEncoderCommsOutputTextBox("", false, true);
                                        _tc.UpdateEncoderCommsOutputTextBox("Word        0     1     2     3     4     5     6     7", false, true);
                                        _tc.UpdateEncoderCommsOutputTextBox("------  ----- ----- ----- ----- ----- ----- ----- -----", false, true);
                                    }
                                    // Decimal mode uses five-digit padding, because a 16-bit word
                                    // can reach 65535.
                                    if ((NameplateDataIterator & 0x07) == 0)
                                    {
                                        _tc.UpdateEncoderCommsOutputTextBox($"{NameplateDataIterator:D5}:  ", false, false);
                                    }
                                    _tc.UpdateEncoderCommsOutputTextBox($"{MemoryWordData[i]:D5} ", false, false);
                                }

                                // After the eighth word of a row (offset & 7 == 7), the row is
                                // closed with a line break.
                                if ((NameplateDataIterator & 0x07) == 0x07)
                                {
                                    _tc.UpdateEncoderCommsOutputTextBox("", false, true);
                                }
                                NameplateDataIterator++;
                            }

                            // Once the offset reaches the size, the dump is finished. With 10
                            // words, the final offset of 10 gives 10 & 7 = 2, so the half-filled
                            // last row is closed before the success text.
                            if (NameplateDataIterator >= MemoryWords) // all words read from memory area, task complete
                            {
                                if ((NameplateDataIterator & 0x07) != 0)
                                {
                                    _tc.UpdateEncoderCommsOutputTextBox("", false, true);
                                }
                                _tc.UpdateEncoderCommsOutputTextBox("", false, true);
                                _tc.UpdateEncoderCommsOutputTextBox("Memory area read successfully", false, true);
                                CurrentState = States.Complete;
                            }
                        }
                        break;
                    // Writes one zero word per pass, so the operation can be cancelled between
                    // words.
                    case States.ClearMemoryArea:
                        switch (ReadWriteOperation = Write(MemoryArea + NameplateDataIterator, 0))
                        {
                            case ExchangeStatus.Okay:
                                // Reports the running count of cleared words, with the second
                                // argument set once at least one word has already been reported.
                                _tc.UpdateEncoderCommsOutputTextBox((NameplateDataIterator + 1) + " words cleared to 0x0000.",
                                    NameplateDataIterator > 0, false);
                                break;
                            case ExchangeStatus.AccessNotAllowed:
                                ErrorMessage = "Writing to a read only or protected area may have been attempted." +
                                    " Verify the area selected.";
                                CurrentState = States.Error;
                                break;
                            case ExchangeStatus.CommandCodeIsNotSupported:
                                ErrorMessage = "Access prevented by the drive firmware: the memory area cannot be" +
                                    " written to by a user as this area is set up during initialisation by the" +
                                    " drive and must not be changed.";
                                CurrentState = States.Error;
                                break;
                            default:
                                CurrentState = States.Error;
                                break;
                        }
                        // The offset advances whatever the Write result was, and the end-of-area
                        // check runs only when no error has occurred.
                        NameplateDataIterator++;
                        if (CurrentState != States.Error && NameplateDataIterator >= MemoryWords)
                        {
                            _tc.UpdateEncoderCommsOutputTextBox("", false, true);
                            _tc.UpdateEncoderCommsOutputTextBox("Memory area cleared successfully", false, true);
                            CurrentState = States.Complete;
                        }
                        break;

                    // On the first pass, the parameters are converted to bytes and checked against
                    // the area size before anything is written.
                    case States.WriteNameplate:
                        if (NameplateDataIterator == 0)
                        {
                            _tc.UpdateNameplateStatusTextBox("Writing Electronic Nameplate");

                            NameplateData = _nameplate.ConvertNameplateParametersToByteArray(
                                NameplateParametersToWrite, out int NameplateDataLength);
                            int AvailableBytes = MemoryWords * 2;
                            // A byte image of 16 bytes or fewer is treated as having no parameters
                            // to write.
                            if (NameplateDataLength <= 16)
                            {
                                ErrorMessage = "There are no parameters to write to the nameplate";
                                CurrentState = States.Error;
                                // The break leaves the switch with the state set to Error, so the
                                // message is reported on the next pass and nothing is written.
                                break;
                            }
                            else if (NameplateDataLength > AvailableBytes)
                            {
                                // Capacity is reported in 6-byte parameters after a 16-byte
                                // overhead. For example, a 20-word area gives 40 bytes, so (40 -
                                // 16) / 6 = 4 parameters, while a 70-byte image needs (70 - 16) /
                                // 6 = 9.
                                int AvailableParams = (AvailableBytes < 16) ? (0) : ((AvailableBytes - 16) / 6);
                                int NeededParams = (NameplateDataLength - 16) / 6;
                                ErrorMessage = "Not enough memory in the encoder. " + Environment.NewLine +
                                    $"{NameplateDataLength} bytes or {NeededParams} parameters needed, " +
                                           $"but only {AvailableBytes} bytes available or enough for {AvailableParams} parameters.";
                                CurrentState = States.Error;
                                break;
                            }
                        }

                        // The word count comes from the buffer length, with integer division
                        // dropping an odd trailing byte.
                        int NameplateWords = NameplateData.Length / 2;
                        if (NameplateDataIterator < NameplateWords)
                        {
                            // Packs two bytes high byte first. For example, bytes 0x12 and 0x34
                            // become the word 0x1234, and ReadNameplate reverses this when
                            // splitting words.
                            ushort WriteWordData = (ushort)((NameplateData[NameplateDataIterator * 2] << 8) |
                                                    NameplateData[(NameplateDataIterator * 2) + 1]);
                            // Writes exactly one word per pass. An AccessNotAllowed result gets a
                            // message about the nameplate area being read-only.
                            switch (Write(MemoryArea + NameplateDataIterator, WriteWordData))
                            {
                                case ExchangeStatus.Okay:
                                    _tc.UpdateNameplateStatusTextBox("Writing: " + (NameplateDataIterator + 1).ToString()
                                         + " / " + NameplateWords.ToString() + " words written");
                                    break;

                                case ExchangeStatus.AccessNotAllowed:
                                    ErrorMessage = "Write failed most likely due to the nameplate user memory area (OEM1)" +
                                        " in the encoder being read-only";
                                    CurrentState = States.Error;
                                    break;

                                default:
                                    CurrentState = States.Error;
                                    break;
                            }
                        }
                        else
                        {
                            // This extra pass runs after the last word has been written, so
                            // success is only reported once every word has been accepted.
                            _tc.UpdateNameplateStatusTextBox("Nameplate written successfully");
                            CurrentState = States.Complete;
                        }
                        // The offset advances on every pass, including the one that completes or
                        // fails, which the Error path relies on for its line-break decision.
                        NameplateDataIterator++;
                        break;

                    // Reads the nameplate area in chunks of up to three words and tries to decode
                    // after every word, so reading can stop as soon as a complete nameplate is
                    // recognised.
                    case States.ReadNameplate:
                        {
                            if (NameplateDataIterator == 0)
                            {
                                _tc.UpdateNameplateStatusTextBox("Reading Electronic Nameplate");

                                // If only need wake keyword (8 bytes) and one parameter min size is 6 bytes, therefore min size is 14 bytes
                                // We know that the OEM1 memory area must be at least 16 bytes, because the VALID_NAMEPLATE_WRITES area
                                // can't take up less than 16 so if the OEM1 memory area (the nameplate area) is less than 16 bytes
                                // then we will never have a valid nameplate to read. So reject immediately.
                                if (MemoryWords < 8)
                                {
                                    // Areas smaller than 8 words are rejected before any data read
                                    // is attempted.
                                    ErrorMessage = "The encoder does not support a nameplate as there is not enough space in OEM1" +
                                        " to even contain the nameplate header";
                                    CurrentState = States.Error;
                                    break;
                                }
                                else
                                {
                                    // The buffer covers the whole area, so every prefix passed to
                                    // the converter below fits inside it.
                                    NameplateData = new byte[2 * MemoryWords]; // 1 word = 16 bits = 2 bytes
                                }
                            }

                            // At most three words are read per pass, and fewer are read at the end
                            // of the area.
                            int WordsLeftToRead = MemoryWords - NameplateDataIterator;
                            if (WordsLeftToRead > 3)  // can only read up to three words per loop
                            {
                                WordsLeftToRead = 3;
                            }

                            // we need to read the rest of the nameplate memory area so it can be converted and error checked later
                            if (NameplateDataIterator < MemoryWords)
                            {
                                if (Read(MemoryArea + NameplateDataIterator, (byte)WordsLeftToRead, out ushort[] ReadWord) != ExchangeStatus.Okay)
                                {
                                    CurrentState = States.Error;
                                }
                                else
                                {
                                    for (int i = 0; i < WordsLeftToRead; i++)
                                    {
                                        _tc.UpdateNameplateStatusTextBox(string.Format("Reading: {0} words read", NameplateDataIterator + 1));

                                        // Each word is stored high byte first at twice its offset.
                                        // For example, 0x1234 at offset 3 fills bytes 6 and 7 with
                                        // 0x12 and 0x34.
                                        NameplateData[NameplateDataIterator << 1] = (byte)(ReadWord[i] >> 8);
                                        NameplateData[(NameplateDataIterator << 1) + 1] = (byte)ReadWord[i];

                                        // Decodes the prefix read so far, (offset + 1) * 2 bytes,
                                        // which is 16 bytes after offset 7. Statuses other than
                                        // Complete and Failed leave the state unchanged, so
                                        // reading continues.
                                        switch (_nameplate.ConvertNamePlateByteArrayToParameters(NameplateData, null, (NameplateDataIterator + 1) << 1,
                                            false, out int[,] NameplateParameters, out string ErrorText))
                                        {
                                            case Nameplate.Status.Complete:
                                                // Only a fully decoded nameplate reaches the grid,
                                                // and a partial result is never shown.
                                                _tc.UpdateNameplateParameterDataGrid(NameplateParameters);
                                                _tc.UpdateNameplateStatusTextBox("Nameplate read successfully");
                                                CurrentState = States.Complete;
                                                break;
                                            case Nameplate.Status.Failed:
                                                ErrorMessage = "Nameplate read failed: " + ErrorText;
                                                CurrentState = States.Error;
                                                break;
                                        }
                                        NameplateDataIterator++;
                                    }
                                }
                            }
                            else // we got to the end of the memory area without completing the nameplate operation
                            {
                                // The whole area was read without the converter reporting Complete
                                // or Failed, so the nameplate is treated as truncated.
                                ErrorMessage = "The end of the memory has been reached before the end of the nameplate";
                                CurrentState = States.Error;
                            }
                            break;
                        }

                    // For this command, AddressOffset carries the user channel number and is
                    // narrowed to a byte for the request.
                    case States.GetUserCustomFIDData:
                        switch (ReadWriteOperation = GetCustomFIDData((byte)AddressOffset, out byte[] LPFResponseBytes))
                        {
                            case ExchangeStatus.Okay:
                                // The first response byte packs the valid flag in bit 7 and the
                                // frame ID in the low 7 bits. For example, 0xA1 gives FID 0x21
                                // with the valid flag set.
                                byte FID_And_VALIDFlag = LPFResponseBytes[0];
                                byte FID = (byte)(FID_And_VALIDFlag & 0x7F);
                                bool ValidFlag = (FID_And_VALIDFlag & 0x80) > 0;
                                string FIDDescription;
                                // Maps known frame IDs to text, and any other value gets the
                                // default description. 0x12 and 0x13 share one description.
                                switch (FID)
                                {
                                    case 0x00: FIDDescription = "Empty content (NOP)"; break;
                                    case 0x01: FIDDescription = "POS1 (Position 1)"; break;
                                    case 0x02: FIDDescription = "POS2 (Position 2)"; break;
                                    case 0x03: FIDDescription = "TOUCHPROBE (Probe signal and timestamp for touch probes)"; break;
                                    case 0x04: FIDDescription = "POS_ABS (Absolute position for incremental encoders)"; break;
                                    case 0x05: FIDDescription = "ZERODATA (Data values 0)"; break;
                                    case 0x0A: FIDDescription = "ERRMSG (Error messages and warning messages)"; break;
                                    case 0x11: FIDDescription = "EVALNUM (Valuation numbers)"; break;
                                    case 0x12:
                                    case 0x13: FIDDescription = "MOUNT0/1 (Mounting parameters)"; break;
                                    case 0x1A: FIDDescription = "COMMU (Commutation and limit position)"; break;
                                    case 0x20: FIDDescription = "SENSOR_TEMP_MAX (Maximum value from motor winding temperature external 1, 2, and 3 sensors)"; break;
                                    case 0x21: FIDDescription = "SENSOR_TEMP_INT (Internal temperature of the encoder)"; break;
                                    case 0x22: FIDDescription = "SENSOR_TEMP_M1 (Motor winding temperature external 1)"; break;
                                    case 0x23: FIDDescription = "SENSOR_TEMP_M2 (Motor winding temperature external 2)"; break;
                                    case 0x24: FIDDescription = "SENSOR_TEMP_M3 (Motor winding temperature external 3)"; break;
                                    case 0x50: FIDDescription = "SF_POS1 (Safety frame for validation of the FID POS1 [0x01])"; break;
                                    case 0x60: FIDDescription = "BGRSP (Most recently generated BG response)"; break;
                                    case 0x68: FIDDescription = "BGREQ (Most recently processed BG request)"; break;
                                    case 0x70: FIDDescription = "BUS_ADDR (Bus address)"; break;
                                    default:   FIDDescription = "unknown to this tool or was specified as reserved by Heidenhain when the tool was last updated"; break;
                                }
                                _tc.UpdateEncoderCommsOutputTextBox($"Frame ID (FID) for user channel {AddressOffset} is: 0x{FID:X2} ({FID}).", false, true);
                                _tc.UpdateEncoderCommsOutputTextBox("FID description is " + FIDDescription + ".", false, true);
                                if (!ValidFlag)
                                {
                                    // The 16-bit error code is printed byte 2 first, then byte 1,
                                    // so bytes 1 = 0x00 and 2 = 0x02 print as 0x0200.
                                    _tc.UpdateEncoderCommsOutputTextBox($"Frame is INVALID. Payload contains no valid" +
                                        $" LPF data, just the error code 0x{LPFResponseBytes[2]:X2}{LPFResponseBytes[1]:X2}." +
                                        " See help file for error codes.",
                                        false, true);
                                }
                                else
                                {
                                    _tc.UpdateEncoderCommsOutputTextBox("Frame is VALID.", false, true);
                                }

                                // The CRC covers bytes 0 to 6 and is compared with byte 7, so the
                                // check needs all eight bytes that GetCustomFIDData copies.
                                byte CalculatedChecksum = CalculateCRC(LPFResponseBytes, 7);
                                byte ExpectedChecksum = LPFResponseBytes[7];
                                bool CRCIsValid = CalculatedChecksum == ExpectedChecksum;
                                if (CRCIsValid)
                                {
                                    _tc.UpdateEncoderCommsOutputTextBox("CRC of "
                                        + $"0x{ExpectedChecksum:X2} ({ExpectedChecksum}) is VALID.",
                                        false, true);
                                }
                                else
                                {
                                    _tc.UpdateEncoderCommsOutputTextBox("CRC of "
                                        + $"0x{ExpectedChecksum:X2} ({ExpectedChecksum}) is INVALID. Expected CRC based on" +
                                        $" received data is 0x{CalculatedChecksum:X2} ({CalculatedChecksum})."
                                        + " The above FID information may be incorrect.",
                                        false, true);
                                }

                                // The raw bytes are printed whether or not the CRC matched, so a
                                // mismatch can be inspected by hand.
                                _tc.UpdateEncoderCommsOutputTextBox("Raw LPF data (Hexadecimal) = "
                                    + $"{LPFResponseBytes[0]:X2} "
                                    + $"{LPFResponseBytes[1]:X2} "
                                    + $"{LPFResponseBytes[2]:X2} "
                                    + $"{LPFResponseBytes[3]:X2} "
                                    + $"{LPFResponseBytes[4]:X2} "
                                    + $"{LPFResponseBytes[5]:X2} "
                                    + $"{LPFResponseBytes[6]:X2} "
                                    + $"{LPFResponseBytes[7]:X2}", false, true);

                                // Complete is set only when the CRC matches. With a mismatch, the
                                // state stays GetUserCustomFIDData and the next pass repeats the
                                // query until it succeeds, fails or is cancelled.
                                if (CRCIsValid)
                                {
                                    // Frame IDs 0x20 to 0x24 carry a temperature in bytes 1 and 2.
                                    if (FID >= 0x20 && FID <= 0x24)
                                    {
                                        // Little-endian: byte 2 is the high byte and byte 1 the
                                        // low byte.
                                        ushort LPFTemperatureData = (ushort)((LPFResponseBytes[2] << 8) | LPFResponseBytes[1]);
                                        if (ValidFlag)
                                        {
                                            // Subtracts 2730 and divides by ten. For example, a
                                            // raw value of 2980 gives (2980 - 2730) / 10 = 25.0°C.
                                            float ThermistorTemp = (LPFTemperatureData - 2730) / 10.0f;
                                            _tc.UpdateEncoderCommsOutputTextBox("Thermistor temperature: " + ThermistorTemp.ToString("N1") + "°C", false, true);
                                        }
                                        else
                                        {
                                            // When the frame is invalid, the same bytes hold the
                                            // error code. Only code 0x0200 gets an extra
                                            // explanation here.
                                            if(LPFTemperatureData == 0x0200)
                                            {
                                                _tc.UpdateEncoderCommsOutputTextBox("Thermistor temperature: cannot be calculated as" +
                                                    " frame is not valid. The error code indicates that the thermistor type set up" +
                                                    " in the encoder may not be supported by the encoder.", false, true);
                                            }
                                        }
                                    }
                                    CurrentState = States.Complete;
                                }
                                break;
                            // The drive rejects this channel number. The message repeats the
                            // channel so the user can compare it with the number the drive
                            // supports.
                            case ExchangeStatus.CommandCodeIsNotSupported:
                                ErrorMessage = $"Error: the custom FID channel specified (user channel {AddressOffset}) is" +
                                    " not supported by the drive. Please refer to the parameter reference guide for the" +
                                    " drive firmware to verify the number of custom FID channels supported.";
                                CurrentState = States.Error;
                                break;
                            default:
                                CurrentState = States.Error;
                                break;
                        }
                        break;

                    // Reports the stored message once and ends the loop. Any path that reached
                    // Error without a message gets the generic text.
                    case States.Error:
                        // If communication failed and no error been associated set the error message to a generic failure message
                        if (String.IsNullOrEmpty(ErrorMessage))
                        {
                            ErrorMessage = "Communication with drive and/or encoder failed";
                        }

                        if (EncoderCommand != EncoderCommands.WriteNameplate &&
                            EncoderCommand != EncoderCommands.ReadNameplate)
                        {
                            // If a dump stopped partway through a row (offset not a multiple of
                            // 8), the row is closed first so the error starts on its own line.
                            if (NameplateDataIterator > 0)
                            {
                                if ((NameplateDataIterator & 0x07) != 0)
                                {
                                    _tc.UpdateEncoderCommsOutputTextBox("", false, true);
                                }
                                _tc.UpdateEncoderCommsOutputTextBox(ErrorMessage + Environment.NewLine, false, true);
                            }
                            else
                            {
                                _tc.UpdateEncoderCommsOutputTextBox(ErrorMessage + Environment.NewLine, false, true);
                            }
                        }
                        else
                        {
                            _tc.UpdateNameplateStatusTextBox(ErrorMessage);
                        }
                        // Setting Exit stops the loop. It also tells the code after the loop that
                        // this was not a cancellation.
                        Exit = true; // finished and cannot continue so now exit
                        break;

                    // The default branch also ends the loop, so an unexpected state cannot keep
                    // the loop running.
                    case States.Complete:
                    default:
                        if (EncoderCommand != EncoderCommands.WriteNameplate &&
                            EncoderCommand != EncoderCommands.ReadNameplate)
                        {
                            _tc.UpdateEncoderCommsOutputTextBox("", false, true);
                        }
                        Exit = true; // finished successfully so now exit
                        break;
                }
            }

            // Disable encoder comms tool
            _driveInteraction.EnableEncoderUserComms(_comms, _feedbackInterface, false);

            // Reached only when the cancellation token stopped the loop. User comms have already
            // been disabled above, whichever way the loop ended.
            if (!Exit)
            {
                // Cancel has been requested
                if (EncoderCommand != EncoderCommands.WriteNameplate &&
                            EncoderCommand != EncoderCommands.ReadNameplate)
                {
                    // Adds a line break when words have been printed and the count is not a
                    // multiple of four, so "Cancelled" starts on a new line.
                    if (NameplateDataIterator > 0 && (NameplateDataIterator & 0x03) != 0)
                    {
                        _tc.UpdateEncoderCommsOutputTextBox("", false, true);
                    }
                    _tc.UpdateEncoderCommsOutputTextBox("Cancelled" + Environment.NewLine, false, true);
                }
                else
                {
                    _tc.UpdateNameplateStatusTextBox("Cancelled");
                }
            }
        }

        /// <summary>
        /// States of the PerformEncoderAction loop. Error and Complete are the only states that end
        /// it.
        /// </summary>
        private enum States
        {
            Idle = 0,
            ReadWord,
            WriteWord,
            GetMemoryAreaSize,
            ReadMemoryArea,
            ClearMemoryArea,
            ReadNameplate,
            WriteNameplate,
            GetUserCustomFIDData,
            Error,
            Complete
        }

        /// <summary>
        /// Result of one exchange. It is derived from the response frame type, plus the echoed data
        /// in Write.
        /// </summary>
        private enum ExchangeStatus
        {
            Okay = 0,
            AccessNotAllowed,
            AddressDoesNotExist,
            CommandCodeIsNotSupported,
            OtherFailure
        }

        // Process Errors For EnDatv3 
        public string ProcessErrorStatus(uint ErrorStatusValue, bool EncoderIsInitialised)
        {
            // Unpacks three bytes of the status value. For example, 0x00030205 gives status 5, 2
            // high priority errors and 3 low priority errors.
            byte CurrentErrorStatus = (byte)ErrorStatusValue;
            byte HP_Errors = (byte)(ErrorStatusValue >> 8);
            byte LP_Errors = (byte)(ErrorStatusValue >> 16);

            string ErrorMessage;
            // Status bytes from 11 upward have no entry in the table and get the fallback text
            // instead of indexing out of range.
            if (CurrentErrorStatus < ErrorStatusDescription.Length)
            {
                ErrorMessage = "Encoder error status: " + ErrorStatusDescription[CurrentErrorStatus] +
                    $" [{CurrentErrorStatus}].";
            }
            else
            {
                ErrorMessage = $"There is no description for the read error status value [{CurrentErrorStatus}]" +
     $" in this version of the tool. Please contact support.";
            }
            ErrorMessage += Environment.NewLine;

            ErrorMessage = ErrorMessage + "High priority errors since initialisation: " + $"{HP_Errors}" + ".";
            ErrorMessage += Environment.NewLine;

            ErrorMessage = ErrorMessage + "Low priority errors since initialisation: " + $"{LP_Errors}" + ".";
            ErrorMessage += Environment.NewLine;

            return ErrorMessage;
        }

        /// <summary>
        /// Requests up to three consecutive words from a 24-bit address and returns them with a
        /// status. Data always has three elements, and unread elements stay zero.
        /// </summary>
        private ExchangeStatus Read(int MemoryAddress, byte NumOfWordsToRead, out ushort[] Data)
        {
            // Larger requests are silently clamped to three, which is why callers loop in chunks.
            if (NumOfWordsToRead > 3)
            {
                NumOfWordsToRead = 3;
            }
            int TxLength;

            // Layout: word count, a zero byte, the address low byte first in bytes 2 to 4, then
            // 0x02 in the last byte. For example, address 0x50004 gives bytes 04 00 05.
            byte[] TxData = new byte[6];
            TxData[0] = NumOfWordsToRead;
            TxData[1] = 0;
            TxData[2] = (byte)MemoryAddress;
            TxData[3] = (byte)(MemoryAddress >> 8);
            TxData[4] = (byte)(MemoryAddress >> 16);
            TxData[5] = 0x02;
            TxLength = 6;

            Data = new ushort[3];

            // A failed transfer reports OtherFailure, which callers show as the generic
            // communication message.
            if (!_driveInteraction.TransferData(_comms, _feedbackInterface, ref TxData, TxLength, out byte[] LPFResponseBytes, out int LpfLength))
            {
                return ExchangeStatus.OtherFailure;
            }

            // The frame type is the byte just after the payload, at index LpfLength.
            byte ResponseFrameType = LPFResponseBytes[LpfLength];

            // A valid read returns six payload bytes, which form three little-endian words. For
            // example, bytes 34 12 give 0x1234 in Data[0].
            if (LpfLength == 6 && ResponseFrameType == 0x00) // frame valid
            {
                Data[0] = (ushort)((LPFResponseBytes[1] << 8) | LPFResponseBytes[0]);
                Data[1] = (ushort)((LPFResponseBytes[3] << 8) | LPFResponseBytes[2]);
                Data[2] = (ushort)((LPFResponseBytes[5] << 8) | LPFResponseBytes[4]);
                return ExchangeStatus.Okay;
            }
            // Both error checks rely only on the frame type, whatever the payload length.
            if (ResponseFrameType == 0x10) // error - address does not exist
            {
                return ExchangeStatus.AddressDoesNotExist;
            }
            if (ResponseFrameType == 0x04) // error - command is not supported
            {
                return ExchangeStatus.CommandCodeIsNotSupported;
            }
            return ExchangeStatus.OtherFailure;
        }

        /// <summary>
        /// Writes one word and treats the exchange as successful only if the response echoes the
        /// same value back.
        /// </summary>
        private ExchangeStatus Write(int MemoryAddress, ushort Data)
        {
            // Layout: data low byte then high byte, the 24-bit address low byte first, then 0x03
            // in the last byte, where Read uses 0x02.
            byte[] TxData = new byte[6];
            TxData[0] = (byte)Data;
            TxData[1] = (byte)(Data >> 8);
            TxData[2] = (byte)MemoryAddress;
            TxData[3] = (byte)(MemoryAddress >> 8);
            TxData[4] = (byte)(MemoryAddress >> 16);
            TxData[5] = 0x03;

            if (!_driveInteraction.TransferData(_comms, _feedbackInterface, ref TxData, 6, out byte[] LPFResponseBytes, out int LpfLength))
            {
                return ExchangeStatus.OtherFailure;
            }

            byte ResponseFrameType = LPFResponseBytes[LpfLength];
            // The echoed word is read low byte first, matching how the data was sent.
            ushort ReceivedData = (ushort)((LPFResponseBytes[1] << 8) | LPFResponseBytes[0]);

            if (LpfLength == 6 && ResponseFrameType == 0x00) // frame valid
            {
                // A valid frame with a different echo is treated as a failure, so the caller never
                // reports a write the encoder did not confirm.
                if (ReceivedData != Data)
                {
                    return ExchangeStatus.OtherFailure;
                }
                return ExchangeStatus.Okay;
            }
            else if (ResponseFrameType == 0x10) // error received
            {
                // A frame of type 0x10 with a 2-byte payload of 0x1104 is reported as a protected
                // location. Any other type 0x10 response means the address does not exist.
                if (LpfLength == 2 && ReceivedData == 0x1104) // special case for write protected area
                {
                    return ExchangeStatus.AccessNotAllowed;
                }
                return ExchangeStatus.AddressDoesNotExist;
            }
            else if (ResponseFrameType == 0x04) // error - command is not supported
            {
                return ExchangeStatus.CommandCodeIsNotSupported;
            }
            return ExchangeStatus.OtherFailure;
        }

        /// <summary>
        /// Queries a user FID channel with a one-byte request and returns the eight response bytes
        /// for PerformEncoderAction to decode and CRC-check.
        /// </summary>
        private ExchangeStatus GetCustomFIDData(byte CustomFIDChannelNum, out byte[] LPFResponseBytes)
        {
            byte[] TxData = new byte[1];
            TxData[0] = CustomFIDChannelNum;

            // Allocated before the transfer, so callers always get an eight-byte array, which
            // stays all zero unless the frame is valid.
            LPFResponseBytes = new byte[8];
            
            if (!_driveInteraction.TransferData(_comms, _feedbackInterface, ref TxData, 1, out byte[] LPFResponseBytesRaw, out int LpfLength))
            {
                return ExchangeStatus.OtherFailure;
            }

            byte ResponseFrameType = LPFResponseBytesRaw[LpfLength];

            // Only a valid frame with exactly eight payload bytes is accepted. The bytes are
            // copied element by element into the output array.
            if (LpfLength == 8 && ResponseFrameType == 0x00) // frame valid
            {
                for (int i = 0; i < 8; i++)
                {
                    LPFResponseBytes[i] = LPFResponseBytesRaw[i];
                }
                return ExchangeStatus.Okay;
            }
            else if (ResponseFrameType == 0x04) // error - command is not supported
            {
                return ExchangeStatus.CommandCodeIsNotSupported;
            }
            return ExchangeStatus.OtherFailure;
        }

        /// <summary>
        /// Starts at 0xFF and applies one table lookup per byte, using the running CRC XOR the data
        /// byte as the index. The byte-typed length limits the input to 255 bytes, and the FID
        /// check passes 7.
        /// </summary>
        private byte CalculateCRC(byte[] Buffer, byte BufferSize)
        {
            byte CRC = 0xFF;

            for (int i = 0; i < BufferSize; i++)
                CRC = CRCLookup[CRC ^ Buffer[i]];

            return CRC;
        }
    }
}
