/*
 * Talks to an encoder through a drive link. It reads position and serial data, reads, writes,
 * clears, creates and deletes memory data fields, and reads or writes an electronic nameplate,
 * reporting progress to a tool control. PerformEncoderAction runs a looping state machine: each
 * pass checks that the feedback port is still initialised, then performs one step of the requested
 * action, while a Counter variable tracks sub-steps such as fields or bytes still to handle. Every
 * encoder exchange goes through SendCommand, which checks the echoed command byte and the reply
 * length; Read and Write wrap it for 8-byte block transfers. PerformEncoderAction stores the
 * drive, port and control in fields before any command is sent, so the private helpers rely on
 * that call having run first. ProcessErrorStatus stands apart and turns an error status value into
 * a text description.
 */
using System;
using System.Threading;
using FenveZa.TorsaRex.Common;

namespace FenveZa.TorsaRex.EncoderCommsTool
{
    /// <summary>
    /// Class to communiate with a Hiperface encoder. Note some functions require that the encoderis initialised.
    /// </summary>
    internal class HiperfaceComms : IEncoderCommsInterface
    {
        /// <summary>
        /// Result of SendCommand. The numeric order of these members is used directly as an index
        /// into SendCommandErrorMessages, so adding or reordering members must be mirrored in that
        /// array.
        /// </summary>
        private enum SendCommandStatus
        {
            OK,
            CommsError,
            MessageLengthInvalid,
            CommandDoesNotMatch,
            ChecksumError
        }

        /// <summary>
        /// States for the actions the finite state machine performs.
        /// </summary>
        private enum States
        {
            /// <summary>
            /// Entry state for every action; it picks the first working state from the requested
            /// command.
            /// </summary>
            Idle,
            /// <summary>
            /// Shared prelude for every action except position and serial number reads: queries
            /// free memory, the field count and each field's status byte.
            /// </summary>
            GetDatafieldInformation,
            GetPosition,
            ReadByte,
            WriteByte,
            ReadSerialNumber,
            ReadDataField,
            CreateDataField,
            DeleteDataField,
            ClearDataField,
            ReadNameplate,
            WriteNameplate,
            /// <summary>
            /// Terminal state that reports ErrorString, or a generic message if it is empty, and
            /// ends the loop.
            /// </summary>
            Error,
            /// <summary>
            /// Terminal success state; it only writes a closing empty entry and ends the loop.
            /// </summary>
            Complete
        }

        /// <summary>
        /// Error messages to be output to EncoderCommsOutputTextBox for each SendCommandStatus type.
        /// </summary>
        private readonly string[] SendCommandErrorMessages = new string[]
        {
            "OK",
            "Communication with drive and/or encoder failed",
            "The length of the message received from the encoder was not as expected",
            "The command in the message received from the encoder did not match the command in the request",
            "The checksum for the message received from the encoder was not correct" 
        };

        /// <summary>
        /// Converts between the nameplate parameter table and its byte image; used by the write and
        /// read nameplate states.
        /// </summary>
        private readonly Nameplate _nameplate;
        /// <summary>
        /// Carries out the raw data transfers, the port enable and disable, and the initialisation
        /// queries; all encoder traffic passes through it.
        /// </summary>
        private readonly DriveInteraction _driveInteraction;
        /// <summary>
        /// Output target for progress and results, reassigned on every PerformEncoderAction call.
        /// </summary>
        public EncoderCommsToolControl _tc;
        /// <summary>
        /// Connection used by SendCommand; it is only set once PerformEncoderAction starts, so the
        /// helpers have no connection before that.
        /// </summary>
        private DriveAccess _comms;
        /// <summary>
        /// Port selector passed with every transfer; set together with _comms at the start of each
        /// action.
        /// </summary>
        private FeedbackInterfaces _feedbackInterface;
        /// <summary>
        /// Nameplate byte image that is kept across loop passes: the first pass of a nameplate
        /// state allocates it, and later passes write it out or fill it 8 bytes at a time.
        /// </summary>
        private byte[] _nameplateData;

        /// <summary>
        /// Create an instance of the class specialized for communicating with Hiperface encoders. 
        /// </summary>
        public HiperfaceComms()
        {
            _nameplate = new Nameplate();
            _driveInteraction = new DriveInteraction();
        }

        /// <summary>
        /// Performs an action on a Hiperface encoder.
        /// </summary>
        /// <param name="TC">The EncoderCommsToolControl instance.</param>
        /// <param name="Comms">The DriveAccess instance.</param>
        /// <param name="FeedbackInterface">The feedback interface.</param>
        /// <param name="EncoderCommand">The encoder command.</param>
        /// <param name="DatafieldNumber">The datafield number.</param>
        /// <param name="ByteAddress">The byte address.</param>
        /// <param name="WriteData">The byte data to write.</param>
        /// <param name="NameplateParametersToWrite">The nameplate parameters to write.</param>
        /// <param name="DecimalOutput">The flag indicating that the output data should be shown as decimal.</param>
        /// <param name="Cancel">The CancellationToken instance the cancelling the action.</param>
        public void PerformEncoderAction(EncoderCommsToolControl TC, DriveAccess Comms, FeedbackInterfaces FeedbackInterface, EncoderCommands EncoderCommand, int DatafieldNumber, int ByteAddress, int WriteData, Int32[,] NameplateParametersToWrite, bool DecimalOutput, CancellationToken Cancel)
        {
            // The control, connection and port are stored in fields so that SendCommand, Read and
            // Write, which take no connection arguments, can reach them.
            _tc = TC;
            _comms = Comms;
            _feedbackInterface = FeedbackInterface;
            // User comms are enabled before the loop and disabled again after it exits, whether
            // the action completed, failed or was cancelled.
            _driveInteraction.EnableEncoderUserComms(_comms, _feedbackInterface, true);

            // Each loop pass runs exactly one state; a state either moves Counter on within itself
            // or changes EncoderState for the next pass.
            States EncoderState = States.Idle;
            SendCommandStatus SendCommandStatus = SendCommandStatus.CommsError;
            // Counter is the sub-step marker shared by all states. -1 means a state's first pass,
            // a positive value counts fields or bytes still to process, and 0 means the state's
            // work is done. WriteNameplate also uses -2 and -3 for its delete and create phases.
            int Counter = 0;
            // Stays empty when Read or Write fails, since they set no message; the Error state
            // then substitutes a generic communications message.
            string ErrorString = "";

            byte[] comm, resp, syncpos;
            int cnt;
            bool UserOutputDone = false;
            // Only the first 16 fields have their sizes and status bytes stored; a size of 0 marks
            // a field that does not exist or was not queried.
            int[] DataFieldSizes = new int[16];
            byte[] DataFieldStatus = new byte[16];
            // After the datafield query, TotalMemory is free memory plus all stored field sizes.
            // The byte states reuse it for a single field's size, and CreateDataField reuses it
            // for a size in 16-byte units.
            int TotalMemory = 0;
            int FreeMemory = 0;
            int NumberOfDataFields = 0;
            int TotalNameplateSize = 0;
            int NameplateAddress = 0;

            // Cancellation is checked once per pass, so a cancel takes effect between encoder
            // exchanges and never interrupts one.
            while (!Cancel.IsCancellationRequested)
            {
                //If not in Error state, check that the feedback device is initialised. If not, cannot continue.
                if (EncoderState != States.Error)
                {
                    // The initialisation check runs on every pass, so a port that loses
                    // initialisation stops the action mid-way. Skipping the check in the Error
                    // state lets the error message still be shown.
                    if (!_driveInteraction.GetFeedbackDeviceInitialisationState(_comms, _feedbackInterface, out bool FeedbackDeviceInitialisedState))
                    {
                        EncoderState = States.Error;
                    }
                    if (!FeedbackDeviceInitialisedState)
                    {
                        ErrorString = "The selected feedback port is not initialised";
                        EncoderState = States.Error;
                    }
                }

                // Each case performs one step and sets either the next state or a new Counter
                // value for the following pass.
                switch (EncoderState)
                {
                    case States.Idle:
                        //Common state to any action when initialising
                        for (int i = 0; i < 16; ++i)
                        {
                            DataFieldSizes[i] = 0;
                        }
                        // Position and serial number reads need no field information, so they skip
                        // the datafield query.
                        switch (EncoderCommand)
                        {
                            case EncoderCommands.GetPosition:
                                EncoderState = States.GetPosition;
                                break;
                            case EncoderCommands.ReadSerialNumber:
                                EncoderState = States.ReadSerialNumber;
                                break;
                            default:
                                //All actions needing information about datafield configuration
                                EncoderState = States.GetDatafieldInformation;
                                break;
                        }
                        // Counter -1 makes the next state begin with its first sub-step.
                        Counter = -1; 
                        break;

                    case States.GetDatafieldInformation:
                        //Common state to any action which requires previous datafield configuratuin, all except GetPosition and ReadSerialNumber
                        if (Counter < 0)
                        {
                            //Get number of data fields command (0x4e)
                            if ((EncoderCommand != EncoderCommands.GetPosition) && (EncoderCommand != EncoderCommands.WriteNameplate))
                            {
                                // Progress text is suppressed for WriteNameplate, whose messages
                                // go to the nameplate status box instead.
                                _tc.UpdateEncoderCommsOutputTextBox("Getting data field information", false, true);
                            }
                            // Field count query. Its 5-byte reply holds free memory in 16-byte
                            // units at index 2 and the number of fields at index 3.
                            comm = new byte[] { 255, 78 };
                            if ((SendCommandStatus = SendCommand(comm, out resp, 5, out cnt)) != SendCommandStatus.OK)
                            {
                                ErrorString = SendCommandErrorMessages[(int)SendCommandStatus];
                                EncoderState = States.Error;
                            }
                            else
                            {
                                // Example: resp[2] = 12 gives 192 bytes free.
                                FreeMemory = resp[2] * 16;
                                NumberOfDataFields = resp[3];
                                // Counter now counts the fields still to query, capped at the 16
                                // the arrays can hold.
                                Counter = (NumberOfDataFields > 16) ? 16 : NumberOfDataFields;
                            }
                        }
                        else if (Counter > 0)
                        {
                            //Get data field info (command 0x4c)
                            comm = new byte[] { 255, 76, 0 };
                            // Fields are queried in ascending order. With 3 fields, Counter runs
                            // 3, 2, 1, which gives field numbers 0, 1, 2.
                            byte FieldNumber = (byte)(((NumberOfDataFields > 16) ? 16 : NumberOfDataFields) - Counter);
                            comm[2] = FieldNumber;
                            if ((SendCommandStatus = SendCommand(comm, out resp, 5, out cnt)) != SendCommandStatus.OK)
                            {
                                ErrorString = SendCommandErrorMessages[(int)SendCommandStatus];
                                EncoderState = States.Error;
                            }
                            else
                            {
                                // The low three bits of the status byte hold the size in 16-byte
                                // units minus one. Low bits 7 give 128 bytes, and low bits 0 give
                                // 16 bytes.
                                DataFieldSizes[FieldNumber] = ((resp[3] & 0x07) + 1) * 16;
                                DataFieldStatus[FieldNumber] = resp[3];
                                Counter--;
                            }
                        }
                        else
                        {
                            // Example: 192 bytes free plus fields of 128 and 64 bytes gives a
                            // total of 384.
                            TotalMemory = FreeMemory;
                            for (int i = 0; i < NumberOfDataFields && i < 16; i++)
                            {
                                TotalMemory += DataFieldSizes[i];
                            }
                            // Dispatches to the state for the requested action; ReadNameplate and
                            // any command not listed here both read the nameplate.
                            switch (EncoderCommand)
                            {
                                case EncoderCommands.WriteData:
                                    EncoderState = States.WriteByte;
                                    break;
                                case EncoderCommands.ReadData:
                                    EncoderState = States.ReadByte;
                                    break;
                                case EncoderCommands.ReadMemoryArea:
                                    EncoderState = States.ReadDataField;
                                    break;
                                case EncoderCommands.CreateDataField:
                                    EncoderState = States.CreateDataField;
                                    break;
                                case EncoderCommands.DeleteDataField:
                                    EncoderState = States.DeleteDataField;
                                    break;
                                case EncoderCommands.ClearMemoryArea:
                                    EncoderState = States.ClearDataField;
                                    break;
                                case EncoderCommands.WriteNameplate:
                                    EncoderState = States.WriteNameplate;
                                    break;
                                case EncoderCommands.ReadNameplate:
                                default:
                                    EncoderState = States.ReadNameplate;
                                    break;

                            }
                            // Reset so the chosen state starts from its first sub-step.
                            Counter = -1;
                        }
                        break;

                    case States.GetPosition:
                        //Get position command (0x42)
                        comm = new byte[] { 255, 66 };
                        // The position reply must be exactly 7 bytes; bytes 2 to 5 hold the
                        // position, most significant byte first.
                        if ((SendCommandStatus = SendCommand(comm, out resp, 7, out cnt)) != SendCommandStatus.OK)
                        {
                            ErrorString = SendCommandErrorMessages[(int)SendCommandStatus];
                            EncoderState = States.Error;
                        }
                        else
                        {
                            // Example: bytes 00 01 02 03 give 0x00010203.
                            int Position = (resp[2] << 24) | (resp[3] << 16) | (resp[4] << 8) | resp[5];
                            _tc.UpdateEncoderCommsOutputTextBox("Position: " + String.Format("0x{0:X4}", Position), false, true);
                            EncoderState = States.Complete;
                        }
                        break;

                    case States.ReadSerialNumber:
                        //Read serial number command
                        comm = new byte[] { 255, 86 };
                        // The length of this reply varies. SendCommand accepts 20 to 40 bytes for
                        // this command and returns the actual count in cnt.
                        if ((SendCommandStatus = SendCommand(comm, out resp, 40, out cnt)) != SendCommandStatus.OK)
                        {
                            ErrorString = SendCommandErrorMessages[(int)SendCommandStatus];
                            EncoderState = States.Error;
                        }
                        else
                        {
                            // Bytes 2 to 10 are shown as a 9-character ASCII serial number.
                            _tc.UpdateEncoderCommsOutputTextBox("Serial Number: " + System.Text.Encoding.ASCII.GetString(resp, 2, 9), false, true);
                            // The firmware version fills the gap between index 11 and the final
                            // nine bytes. With 30 bytes received it is 10 characters from index
                            // 11, and the date is the 8 bytes from index 21. Because SendCommand
                            // rejects replies shorter than 20 bytes, the length is never negative.
                            int FirmwareVersionLength = cnt - 9 - 11;
                            _tc.UpdateEncoderCommsOutputTextBox("Firmware Version: " + System.Text.Encoding.ASCII.GetString(resp, 11, FirmwareVersionLength), false, true);
                            _tc.UpdateEncoderCommsOutputTextBox("Firmware Date (DD.MM.YY): " + System.Text.Encoding.ASCII.GetString(resp, cnt - 9, 8), false, true);
                            EncoderState = States.Complete;
                        }
                        break;

                    case States.WriteByte:
                        //Write byte command (0x4b)
                        TotalMemory = DataFieldSizes[DatafieldNumber];
                        // A size of 0 means the field does not exist or lies beyond the 16 fields
                        // that were queried.
                        if (TotalMemory == 0)
                        {
                            ErrorString = "Selected data field does not exist";
                            EncoderState = States.Error;
                        }
                        else if (ByteAddress >= TotalMemory)
                        {
                            ErrorString = "The address is too large" + Environment.NewLine + "Maximum address for selected data field: " + (TotalMemory - 1);
                            EncoderState = States.Error;
                        }
                        else
                        {
                            // Writing is a read-modify-write of the 8-byte block containing the
                            // address, because Write always sends a whole block.
                            if (!Read((byte)DatafieldNumber, (byte)ByteAddress, out syncpos))
                            {
                                EncoderState = States.Error;
                            }
                            else
                            {
                                byte[] WriteBuffer = new byte[8];  // 8-byte buffer in which to insert data.
                                // The block's data starts at index 5 of the 14-byte read reply.
                                Array.Copy(syncpos, 5, WriteBuffer, 0, 8);  // Load data from read only 
                                // Example: address 13 lies in the block starting at 8, and 13 & 7
                                // = 5 selects the sixth byte of that block.
                                WriteBuffer[ByteAddress & 0x07] = (byte)WriteData;  // Insert changed byte 

                                // Write data to encoder. 
                                if (!Write((byte)DatafieldNumber, (byte)ByteAddress, WriteBuffer))
                                {
                                    EncoderState = States.Error;
                                }
                                else
                                {
                                    _tc.UpdateEncoderCommsOutputTextBox("Byte written successfully", false, true);
                                    EncoderState = States.Complete;
                                }
                            }
                        }
                        break;

                    case States.ReadByte:
                        //Read byte command (0x4a)
                        TotalMemory = DataFieldSizes[DatafieldNumber];
                        if (TotalMemory == 0)
                        {
                            ErrorString = "Selected data field does not exist";
                            EncoderState = States.Error;
                        }
                        else if (ByteAddress >= TotalMemory)
                        {
                            ErrorString = "The address is too large" + Environment.NewLine + "Maximum address for selected data field: " + (TotalMemory - 1);
                            EncoderState = States.Error;
                        }
                        else
                        {
                            // Read returns the whole block containing ByteAddress.
                            if (!Read((byte)DatafieldNumber, (byte)ByteAddress, out syncpos))
                            {
                                EncoderState = States.Error;
                            }
                            else
                            {
                                // Example: address 13 gives index (13 & 7) + 5 = 10 in the reply.
                                int SingleByte = syncpos[(ByteAddress & 0x07) + 5];
                                _tc.UpdateEncoderCommsOutputTextBox("Byte read = " + SingleByte + " (0x" + string.Format("{0:X2})", SingleByte), false, true);
                                EncoderState = States.Complete;
                            }
                        }
                        break;

                    case States.ReadDataField:
                        //Reading all the bytes in the data field when Read Memory Area selected
                        if (Counter < 0)
                        {
                            //Update output status
                            _tc.UpdateEncoderCommsOutputTextBox("Total memory: " + TotalMemory + " bytes", false, true);
                            _tc.UpdateEncoderCommsOutputTextBox("Free memory: " + FreeMemory + " bytes", false, true);
                            _tc.UpdateEncoderCommsOutputTextBox("Number of data fields: " + NumberOfDataFields, false, true);
                            for (int i = 0; i < NumberOfDataFields && i < 16; ++i)
                            {
                                _tc.UpdateEncoderCommsOutputTextBox("Data field:" + i + ", Size: " + DataFieldSizes[i] + " bytes, Status: " + String.Format("0x{0:X2}", DataFieldStatus[i]), false, true);
                            }
                            _tc.UpdateEncoderCommsOutputTextBox("Reading data field: " + DatafieldNumber, false, true);
                            // Counter becomes the field size in bytes and counts down 8 per pass;
                            // a size of 0 means the field cannot be read.
                            Counter = DataFieldSizes[DatafieldNumber];
                            if (Counter == 0)
                            {
                                ErrorString = "Data field cannot be read because it does not exist";
                                EncoderState = States.Error;
                            }
                        }
                        else if (Counter > 0)
                        {
                            // Example: a 32-byte field reads start addresses 0, 8, 16, 24 as
                            // Counter goes 32, 24, 16, 8.
                            byte StartAddress = (byte)(DataFieldSizes[DatafieldNumber] - Counter);
                            if (!Read((byte)DatafieldNumber, StartAddress, out syncpos))
                            {
                                EncoderState = States.Error;
                            }
                            else
                            {
                                // Each pass prints one row: the block address, then its 8 bytes,
                                // in hex or in decimal.
                                if (!DecimalOutput)
                                {
                                    _tc.UpdateEncoderCommsOutputTextBox($"{StartAddress:X3}: ", false, false);
                                    for (int i = 0; i < 8; i++)
                                    {
                                        _tc.UpdateEncoderCommsOutputTextBox($"{syncpos[i + 5]:X2} ", false, false);
                                    }
                                }
                                else
                                {
                                    _tc.UpdateEncoderCommsOutputTextBox($"{StartAddress:D4}: ", false, false);
                                    for (int i = 0; i < 8; i++)
                                    {
                                        _tc.UpdateEncoderCommsOutputTextBox($"{syncpos[i + 5]:D3} ", false, false);
                                    }
                                }
                                // Ends the row built from the separate entries above.
                                _tc.UpdateEncoderCommsOutputTextBox("", false, true);
                                Counter -= 8;
                            }
                        }
                        else
                        {
                            // Reached once Counter hits 0 after the last block.
                            _tc.UpdateEncoderCommsOutputTextBox("Data field read successfully", false, true);
                            EncoderState = States.Complete;
                        }
                        break;

                    case States.CreateDataField:
                        //Create Data Field command (0x4d)
                        if (Counter < 0)
                        {
                            // At most 16 fields are allowed. The new field takes number
                            // NumberOfDataFields, which is the next index after the existing
                            // fields.
                            if (NumberOfDataFields > 15)
                            {
                                ErrorString = "Data field cannot be created as only 16 allowed";
                                EncoderState = States.Error;
                            }
                            else if ((16 * WriteData) > FreeMemory)
                            {
                                ErrorString = "Insufficient memory left to create the data field";
                                EncoderState = States.Error;
                            }
                            else
                            {
                                _tc.UpdateEncoderCommsOutputTextBox("Creating data field number: " + NumberOfDataFields, false, true);
                                // TotalMemory is reused to hold the requested size in units for
                                // the clearing passes below.
                                TotalMemory = WriteData;
                                byte[] CreateCommBuffer = new byte[] { 255, 77, 0, 0, 85 };
                                CreateCommBuffer[2] = (byte)NumberOfDataFields;
                                // The size goes into the low three bits as units minus one, so
                                // WriteData 4 gives 0xc3.
                                CreateCommBuffer[3] = (byte)(0xc0 + (((byte)(TotalMemory - 1)) & 0x07)); // Read/Write/Optional
                                // The reply lands in comm and is not used further; only the status
                                // matters.
                                if ((SendCommandStatus = SendCommand(CreateCommBuffer, out comm, 5, out cnt)) != SendCommandStatus.OK)
                                {
                                    ErrorString = SendCommandErrorMessages[(int)SendCommandStatus];
                                    EncoderState = States.Error;
                                }
                                else
                                {
                                    // After creation, the new field is filled with 0xFF, 8 bytes
                                    // per pass.
                                    Counter = TotalMemory * 16;
                                    _tc.UpdateEncoderCommsOutputTextBox("Clearing data field", false, true);
                                }
                            }
                        }
                        else if (Counter > 0)
                        {
                            //Clear the data field in 8-byte chunks, write command (0x4b)
                            byte StartAddress = (byte)((TotalMemory * 16) - Counter);
                            byte[] WriteBuffer = new byte[] { 255, 255, 255, 255, 255, 255, 255, 255 };
                            if (!Write((byte)NumberOfDataFields, StartAddress, WriteBuffer))
                            {
                                EncoderState = States.Error;
                            }
                            else
                            {
                                Counter -= 8;
                                // Progress entries use different flags from ordinary messages; the
                                // completion branch writes an empty entry before its result.
                                _tc.UpdateEncoderCommsOutputTextBox("Bytes to clear: " + Counter, true, false);
                            }
                        }
                        else
                        {
                            _tc.UpdateEncoderCommsOutputTextBox("", false, true);
                            _tc.UpdateEncoderCommsOutputTextBox("Data field created successfully", false, true);
                            EncoderState = States.Complete;
                        }
                        break;

                    case States.DeleteDataField:
                        //Delete Data Field command (0x4d)
                        if (NumberOfDataFields == 0)
                        {
                            ErrorString = "No data fields to delete";
                            EncoderState = States.Error;
                        }
                        else
                        {
                            byte DeletedFieldNumber = (byte)(NumberOfDataFields - 1);
                            // Only the first 16 fields' status was read, so a higher field's
                            // status is read here (command 0x4c).
                            byte DeletedFieldStatus;
                            // Example: with 20 fields, field 19's status was never stored, so it
                            // is queried here before deletion.
                            if (DeletedFieldNumber < 16)
                            {
                                DeletedFieldStatus = DataFieldStatus[DeletedFieldNumber];
                            }
                            else if ((SendCommandStatus = SendCommand(new byte[] { 255, 76, DeletedFieldNumber }, out resp, 5, out cnt)) == SendCommandStatus.OK)
                            {
                                DeletedFieldStatus = resp[3];
                            }
                            else
                            {
                                ErrorString = SendCommandErrorMessages[(int)SendCommandStatus];
                                EncoderState = States.Error;
                                // Leaves the switch with the Error state set, so the next pass
                                // reports the failure.
                                break;
                            }
                            _tc.UpdateEncoderCommsOutputTextBox("Deleting data field number: " + DeletedFieldNumber, false, true);
                            byte[] DeleteCommBuffer = new byte[] { 255, 77, 0, 0, 0x55 };
                            DeleteCommBuffer[2] = DeletedFieldNumber;
                            // The stored status is sent with its top bit cleared as part of the
                            // delete request.
                            DeleteCommBuffer[3] = (byte)(DeletedFieldStatus & 0x7f);  // Writable
                            if ((SendCommandStatus = SendCommand(DeleteCommBuffer, out comm, 5, out cnt)) != SendCommandStatus.OK)
                            {
                                ErrorString = SendCommandErrorMessages[(int)SendCommandStatus];
                                EncoderState = States.Error;
                            }
                            else
                            {
                                _tc.UpdateEncoderCommsOutputTextBox("Data field deleted successfully", false, true);
                                EncoderState = States.Complete;
                            }
                        }
                        break;

                    case States.ClearDataField:
                        //Clear Data Field command (0x4b)
                        if (Counter < 0)
                        {
                            //Update output status
                            _tc.UpdateEncoderCommsOutputTextBox("Total memory: " + TotalMemory + " bytes", false, true);
                            _tc.UpdateEncoderCommsOutputTextBox("Free memory: " + FreeMemory + " bytes", false, true);
                            _tc.UpdateEncoderCommsOutputTextBox("Number of data fields: " + NumberOfDataFields, false, true);
                            for (int i = 0; i < NumberOfDataFields && i < 16; ++i)
                            {
                                _tc.UpdateEncoderCommsOutputTextBox("Data field:" + i + ", Size: " + DataFieldSizes[i] + " bytes, Status: " + String.Format("0x{0:X2}", DataFieldStatus[i]), false, true);
                            }
                            _tc.UpdateEncoderCommsOutputTextBox("Selected data field: " + DatafieldNumber, false, true);
                            // A size of 0 means the field does not exist, so clearing stops with
                            // an error.
                            Counter = DataFieldSizes[DatafieldNumber];
                            if (Counter == 0)
                            {
                                ErrorString = "Data field cannot be cleared because it does not exist";
                                EncoderState = States.Error;
                            }
                        }
                        else if (Counter > 0)
                        {
                            //Clear the data field in 8-byte chunks
                            byte StartAddress = (byte)(DataFieldSizes[DatafieldNumber] - Counter);
                            // Clearing means filling every byte of the field with 0xFF.
                            byte[] WriteBuffer = new byte[] { 255, 255, 255, 255, 255, 255, 255, 255 };
                            if (!Write((byte)DatafieldNumber, StartAddress, WriteBuffer))
                            {
                                EncoderState = States.Error;
                            }
                            else
                            {
                                Counter -= 8;
                                _tc.UpdateEncoderCommsOutputTextBox("Bytes to clear: " + Counter, true, false);
                            }
                        }
                        else
                        {
                            _tc.UpdateEncoderCommsOutputTextBox("", false, true);
                            _tc.UpdateEncoderCommsOutputTextBox("Data field cleared successfully", false, true);
                            EncoderState = States.Complete;
                        }
                        break;

                    case States.WriteNameplate:   //Write electronic nameplate
                        //Get the nameplate parameters to be written and the number of bytes required to write them as a string of bytes
                        if (Counter == -1)
                        {
                            _tc.UpdateNameplateStatusTextBox("Writing Electronic Nameplate");

                            //Convert the nameplate parameters to be written from the data grid into an array of bytes to write into the encoder
                            byte[] NameplateToWrite = _nameplate.ConvertNameplateParametersToByteArray(NameplateParametersToWrite, out TotalNameplateSize);

                            //Check there are actually some non-default parameters
                            if (TotalNameplateSize <= 16)
                            {
                                ErrorString = "There are no parameters to write to the nameplate";
                                EncoderState = States.Error;
                            }

                            //Check the size of the nameplate and divide into 128 bytes datafield size
                            if (TotalNameplateSize % 128 > 0)
                            {
                                // Rounds up to whole 128-byte fields: 200 becomes ((200 >> 7) + 1)
                                // * 128 = 256, while exactly 256 stays 256.
                                TotalNameplateSize = ((TotalNameplateSize >> 7) + 1) * 128;
                            }

                            //Check there is enough memory available
                            if (TotalNameplateSize > TotalMemory)
                            {
                                // The message converts bytes into parameter counts as (bytes - 16)
                                // / 6; for example, 256 bytes needed gives 40 parameters.
                                int OtherBytesNeeded = (TotalMemory < 16) ? 0 : ((TotalMemory - 16) / 6);
                                ErrorString = "Not enough memory in the encoder. " + Environment.NewLine +
                                    string.Format("{0} bytes or {1} parameters needed, ", TotalNameplateSize, (TotalNameplateSize - 16) / 6) +
                                    string.Format("but only {0} bytes available or enough for {1} parameters.", TotalMemory, OtherBytesNeeded);
                                EncoderState = States.Error;
                            }

                            //Check there is less than 16 datafields, if so one need to be deleted to make room for nameplate
                            else if (NumberOfDataFields > 16)
                            {
                                ErrorString = "Too many datafields. Reduce to 16.";
                                EncoderState = States.Error;
                            }
                            else
                            {
                                //Copy the nameplate parameter bytes to an array
                                _nameplateData = new byte[TotalNameplateSize];
                                for (int i = 0; i < TotalNameplateSize; i++)     //Make the rest all FFs
                                {
                                    _nameplateData[i] = 255;
                                }
                                Array.Copy(NameplateToWrite, _nameplateData, NameplateToWrite.Length);  //Copy the nameplate parameters
                                // -2 moves on to deleting the existing fields.
                                Counter = -2;
                            }
                        }

                        //Delete the old data fields which in all likelihood the whole nameplate is stored in
                        else if (Counter == -2)
                        {
                            if (NumberOfDataFields > 0)
                            {
                                //Delete Data Field command (0x4d)
                                byte DeletedFieldNumber = (byte)(NumberOfDataFields - 1);
                                _tc.UpdateNameplateStatusTextBox("Deleting data field number: " + DeletedFieldNumber);
                                byte[] DeleteCommBuffer = new byte[] { 255, 77, 0, 0, 0x55 };
                                DeleteCommBuffer[2] = DeletedFieldNumber;
                                // Same status handling as DeleteDataField: the stored status with
                                // its top bit cleared.
                                DeleteCommBuffer[3] = (byte)(DataFieldStatus[DeletedFieldNumber] & 0x7f);  // Writable
                                if ((SendCommandStatus = SendCommand(DeleteCommBuffer, out comm, 5, out cnt)) != SendCommandStatus.OK)
                                {
                                    ErrorString = SendCommandErrorMessages[(int)SendCommandStatus];
                                    EncoderState = States.Error;
                                }
                                else
                                {
                                    // The count drops only on success; after a failure the Error
                                    // state takes over on the next pass.
                                    NumberOfDataFields -= 1;
                                }
                            }
                            // Once no fields remain, -3 starts creation on the next pass; an
                            // encoder with no fields goes straight there.
                            if (NumberOfDataFields == 0)
                            {
                                Counter = -3;
                            }
                        }

                        //Create the required number of data field (of size 128) always starting at datafield number 0
                        else if (Counter == -3)
                        {
                            //Check if there are enough datafields
                            if (TotalNameplateSize > (128 * NumberOfDataFields))
                            {
                                //Create Data Field command (0x4d)
                                _tc.UpdateNameplateStatusTextBox("Creating data field number: " + NumberOfDataFields);
                                byte[] CreateCommBuffer = new byte[] { 255, 77, 0, 0xc7, 0x55 };   //0xc7 is to create 128 byte datafield
                                CreateCommBuffer[2] = (byte)NumberOfDataFields;
                                if ((SendCommandStatus = SendCommand(CreateCommBuffer, out comm, 5, out cnt)) != SendCommandStatus.OK)
                                {
                                    ErrorString = SendCommandErrorMessages[(int)SendCommandStatus];
                                    EncoderState = States.Error;
                                }
                                else
                                {
                                    NumberOfDataFields += 1;
                                }
                            }
                            else
                            {
                                // Counter becomes the number of bytes to write, and
                                // NameplateAddress the offset into the image.
                                Counter = TotalNameplateSize;
                                NameplateAddress = 0;
                            }
                        }


                        //Write the nameplate bytes, starting with byte zero
                        else if (Counter > 0)
                        {
                            // Every field is 128 bytes, so offset / 128 gives the field and the
                            // remainder gives the address inside it; offset 136 is field 1,
                            // address 8.
                            byte DataFieldNumber = (byte)(NameplateAddress >> 7);
                            byte StartAddress = (byte)(NameplateAddress - (DataFieldNumber * 128));
                            byte[] WriteBuffer = new byte[8];
                            // The image length is a multiple of 128, so each 8-byte copy stays
                            // inside the array.
                            Array.Copy(_nameplateData, NameplateAddress, WriteBuffer, 0, 8);
                            if (!Write(DataFieldNumber, StartAddress, WriteBuffer))
                            {
                                EncoderState = States.Error;
                            }
                            else
                            {
                                NameplateAddress += 8;
                                Counter -= 8;
                                _tc.UpdateNameplateStatusTextBox("Writing: " + Counter + " bytes left to write");
                                // The success message appears after the last block; the final else
                                // moves to Complete on the next pass.
                                if (Counter == 0)
                                {
                                    _tc.UpdateNameplateStatusTextBox("Nameplate written successfully");
                                }
                            }
                        }

                        else
                        {
                            EncoderState = States.Complete;
                        }
                        break;

                    case States.ReadNameplate:    //Read electronic nameplate
                        //First state is to read the total datafield bytes to determin the size to read.
                        if (Counter == -1)
                        {
                            _tc.UpdateNameplateStatusTextBox("Reading Electronic Nameplate");
                            // The nameplate is read as one byte stream running through the first
                            // eight fields in order, so their sizes are added together.
                            int MaxSizeOfNameplate = 0;
                            for (int i = 0; i < 8; i++)
                            {
                                MaxSizeOfNameplate += DataFieldSizes[i];
                            }

                            //Check first datafield is big enough to contain the size of nameplate. If not, there is no nameplate.
                            if (MaxSizeOfNameplate < 16)
                            {
                                ErrorString = "No nameplate in the encoder";
                                EncoderState = States.Error;
                            }
                            else
                            {
                                //Read bytes 8 at a time
                                Counter = MaxSizeOfNameplate & 0xfff8;
                                NameplateAddress = 0;
                                // The buffer covers the whole span, so every block read has room
                                // to be stored.
                                _nameplateData = new byte[MaxSizeOfNameplate];
                            }
                        }

                        //Read 8 bytes at a time
                        else if (Counter > 0)
                        {
                            //Calculate the datafield number, start address, and address in nameplate
                            byte DataFieldNumber = 0;
                            int TotalAddress = 0;
                            for (byte i = 0; i < 8; i++)
                            {
                                if (NameplateAddress >= TotalAddress)
                                {
                                    DataFieldNumber = i;
                                    TotalAddress += DataFieldSizes[i];
                                }
                            }
                            // Example: field sizes 128 and 64 with offset 136. Both fields qualify
                            // and the total reaches 192; subtracting 64 gives a start of 128, so
                            // this is address 8 in field 1.
                            TotalAddress -= DataFieldSizes[DataFieldNumber];
                            byte StartAddress = (byte)(NameplateAddress - TotalAddress);
                            if (!Read(DataFieldNumber, StartAddress, out syncpos))
                            {
                                EncoderState = States.Error;
                            }
                            else
                            {
                                // The 8 data bytes sit at indexes 5 to 12 of the read reply.
                                for (byte i = 0; i < 8; i++)
                                {
                                    _nameplateData[NameplateAddress + i] = syncpos[5 + i];
                                }
                                NameplateAddress += 8;
                                _tc.UpdateNameplateStatusTextBox("Reading: " + NameplateAddress + " bytes read");

                                //Convert the read nameplate into a array of Int32 numbers
                                Nameplate.Status ConvertNameplateStatus = _nameplate.ConvertNamePlateByteArrayToParameters(_nameplateData, _nameplateData, NameplateAddress, Counter == 8, out Int32[,] NameplateParameters, out string ConvertNameplateErrorString);

                                if (ConvertNameplateStatus == Nameplate.Status.Complete)
                                {
                                    //Convert to text strings and display to the user
                                    _tc.UpdateNameplateParameterDataGrid(NameplateParameters);
                                    _tc.UpdateNameplateStatusTextBox("Nameplate read successfully");
                                    EncoderState = States.Complete;
                                }
                                else if (ConvertNameplateStatus == Nameplate.Status.Failed)
                                {
                                    //Failed to read the nameplate bytes from the encoder
                                    ErrorString = "Nameplate read failed: " + ConvertNameplateErrorString;
                                    EncoderState = States.Error;
                                }
                                else
                                {
                                    Counter -= 8;
                                    // If every block has been read without a Complete result, the
                                    // read fails.
                                    if (Counter == 0)
                                    {
                                        ErrorString = "Nameplate read failed";
                                        EncoderState = States.Error;
                                    }
                                }
                            }
                        }

                        else
                        {
                            // Reached only if Counter is 0 on entry to this state.
                            ErrorString = "Nameplate read failed";
                            EncoderState = States.Error;
                        }
                        break;

                    case States.Error:
                        //Show error in output box or nameplate status box
                        if (ErrorString == string.Empty)
                        {
                            // Read and Write failures set no message, so this generic text covers
                            // them.
                            ErrorString = "Communication with drive and/or encoder failed";
                        }
                        // GetPosition and WriteNameplate errors go to the nameplate status box;
                        // every other command reports to the comms output box.
                        if ((EncoderCommand != EncoderCommands.GetPosition) && (EncoderCommand != EncoderCommands.WriteNameplate))
                        {
                            // For create and clear with bytes still pending, a blank entry is
                            // written first, matching the one their success path writes after the
                            // progress entries.
                            if (Counter > 0)
                            {
                                if ((EncoderCommand == EncoderCommands.CreateDataField) || (EncoderCommand == EncoderCommands.ClearMemoryArea))
                                {
                                    _tc.UpdateEncoderCommsOutputTextBox("", false, true);
                                }
                            }
                            _tc.UpdateEncoderCommsOutputTextBox(ErrorString + Environment.NewLine, false, true);
                        }
                        else
                        {
                            _tc.UpdateNameplateStatusTextBox(ErrorString);
                        }
                        // Setting this flag ends the loop after this pass and tells the code after
                        // the loop that no cancel message is needed.
                        UserOutputDone = true;
                        break;

                    case States.Complete:
                    default:
                        // Same routing as errors: GetPosition and WriteNameplate write nothing to
                        // the comms output box.
                        if ((EncoderCommand != EncoderCommands.GetPosition) && (EncoderCommand != EncoderCommands.WriteNameplate))
                        {
                            _tc.UpdateEncoderCommsOutputTextBox("", false, true);
                        }
                        UserOutputDone = true;
                        break;
                }

                // Leaves the loop once a terminal state has produced its output.
                if (UserOutputDone)
                {
                    break;
                }
            }

            //Disable comms on the selected port
            _driveInteraction.EnableEncoderUserComms(_comms, _feedbackInterface, false);

            //If the action is cancelled, inform teh user.
            if (!UserOutputDone)
            {
                // Cancel reporting uses the same routing and blank-entry rule as the Error state.
                if ((EncoderCommand != EncoderCommands.GetPosition) && (EncoderCommand != EncoderCommands.WriteNameplate))
                {
                    if (Counter > 0)
                    {
                        if ((EncoderCommand == EncoderCommands.CreateDataField) || (EncoderCommand == EncoderCommands.ClearMemoryArea))
                        {
                            _tc.UpdateEncoderCommsOutputTextBox("", false, true);
                        }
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
        /// Sends a command to a Hiperface encoder and checks the response.
        /// </summary>
        /// <param name="command">The command to send to the encoder.</param>
        /// <param name="response">The encoder's response.</param>
        /// <param name="expectedLengthOfResponse">The expected length of the response.</param>
        /// <param name="numberOfBytesReceived">The number of bytes the encoder sent back.</param>
        /// <returns>The status of the command.</returns>
        private SendCommandStatus SendCommand(byte[] command, out byte[] response, byte expectedLengthOfResponse,
            out int numberOfBytesReceived)
        {
            // The response stays null unless every check passes, so callers only receive data for
            // an OK status.
            response = null;
            byte[] resp;

            //Send command to encoder and get response
            if (!_driveInteraction.TransferData(_comms, _feedbackInterface, ref command, command.Length, out resp, out numberOfBytesReceived))
            {
                return SendCommandStatus.CommsError;
            }

            //Check that the expected length of the response is valid
            if (expectedLengthOfResponse <= 2)
            {
                //This isn't possible.
                return SendCommandStatus.MessageLengthInvalid;
            }

            //Check the command in the response matches the request
            if (resp[1] != command[1])
            {
                return SendCommandStatus.CommandDoesNotMatch;
            }

            //Check the response length is as expected
            if (command[1] == 0x56)
            {
                //The response to a Serialize command has variable length
                if (numberOfBytesReceived < 20 || numberOfBytesReceived > expectedLengthOfResponse)
                {
                    return SendCommandStatus.MessageLengthInvalid;
                }
            }
            else
            {
                // Every other command must match exactly: 5 bytes for field queries and create or
                // delete, 7 for position, 14 for a read and 6 for a write.
                if (numberOfBytesReceived != expectedLengthOfResponse)
                {
                    return SendCommandStatus.MessageLengthInvalid;
                }
            }

            // Only a reply that passes every check is handed back to the caller.
            response = resp;

            //The command is sucessfully sent and the response has been received without errors.
            return SendCommandStatus.OK;
        }

        /// <summary>
        /// Read command (0x4a) to a Hiperface encoder.
        /// </summary>
        /// <param name="datafield">The datafield.</param>
        /// <param name="address">The address.</param>
        /// <param name="response">The encoder's response.</param>
        /// <returns>The success of the read action.</returns>
        private bool Read(byte datafield, byte address, out byte[] response)
        {
            response = null;
            // The address is rounded down to its 8-byte block, so address 13 requests 8 bytes
            // starting at 8.
            byte[] comm = new byte[6] { 255, 74, datafield, (byte)(address & 0xf8), 8, 85 };
            // The 14-byte reply carries the 8 data bytes at indexes 5 to 12, which callers index
            // directly.
            if (SendCommand(comm, out byte[] syncpos, 14, out int cnt) != SendCommandStatus.OK)
            {
                return false;
            }

            response = syncpos;
            return true;
        }

        /// <summary>
        /// Write command (0x4b) to a Hiperface encoder.
        /// </summary>
        /// <param name="datafield">The datafield.</param>
        /// <param name="address">The address.</param>
        /// <param name="writeData">The data to write.</param>
        /// <returns>The success of the write action.</returns>
        private bool Write(byte datafield, byte address, byte[] writeData)
        {
            // Only whole 8-byte blocks can be written; any other length fails without sending
            // anything.
            if (writeData.Length != 8)
            {
                return false;
            }
            // The header matches Read's request, with the address rounded down to its block; the 8
            // data bytes follow at indexes 6 to 13.
            byte[] comm = new byte[14] { 255, 75, datafield, (byte)(address & 0xf8), 8, 85, 0, 0, 0, 0, 0, 0, 0, 0 };
            for (int i = 0; i < 8; i++)
            {
                comm[i + 6] = writeData[i];
            }

            // Only the status of the 6-byte reply matters; its contents are discarded.
            if (SendCommand(comm, out byte[] syncpos, 6, out int cnt) != SendCommandStatus.OK)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Process the encoder error status value returned to be shown to the user. It contains SICK encoder
        /// error values not generic encoder error values.
        /// </summary>
        /// <param name="ErrorStatusValue"></param>
        /// <returns>A description of the error status.</returns>
        public string ProcessErrorStatus(uint ErrorStatusValue, bool EncoderIsInitialised)
        {
            // Only the low byte is used, so a value of 0x105 is handled as 5.
            byte ErrorStatus = (byte)ErrorStatusValue;
            // Shows the code both in hex and in decimal, for example 0x0A (10).
            string StatusString = "Encoder error status: " + String.Format("0x{0:X2} ({0})", ErrorStatus) + Environment.NewLine;
            // A zero status only means no error was reported. If the device is not initialised the
            // status could not be read, so a note advising reinitialisation is added.
            if (ErrorStatus == 0)
            {
                StatusString += "No errors indicated by the encoder during the last initialisation." + Environment.NewLine;
                if (!EncoderIsInitialised)
                {
                    StatusString += Environment.NewLine;
                    StatusString += "Note: As the position feedback device is not initialised it is not possible to read the error status from the encoder ";
                    StatusString += "so the encoder may not be healthy. Try reinitialising the encoder by resetting the drive trip or by setting parameter ";
                    StatusString += "03.075 to 1, and then perform the “Get encoder error status” action again.";
                    StatusString += Environment.NewLine;
                }
            }
            else
            {
                StatusString += "Error indicated on last initialisation is ";
                // Codes that are not listed, such as 19 to 27 or 37 to 39, fall through to the
                // default description.
                switch (ErrorStatus)
                {
                    case 1:
                        StatusString += "an initialisation or position error - Incorrect alignment data or analogue signals outside specification";
                        break;
                    case 2:
                        StatusString += "an initialisation error - Incorrect internal angular offset";
                        break;
                    case 3:
                        StatusString += "an initialisation/data error - Data field partition table destroyed";
                        break;
                    case 4:
                        StatusString += "an initialisation error - Analogue limit not available";
                        break;
                    case 5:
                        StatusString += "an initialisation/position error - Internal I2C bus not operational";
                        break;
                    case 6:
                        StatusString += "an initialisation error - Internal checksum error";
                        break;
                    case 7:
                        StatusString += "an initialisation error - Program watchdog fault";
                        break;
                    case 8:
                        StatusString += "a other error - Counter overflow";
                        break;
                    case 9:
                        StatusString += "a protocol error - Parity error";
                        break;
                    case 10:
                        StatusString += "a protocol error - Checksum error";
                        break;
                    case 11:
                        StatusString += "a protocol error - Unknown command";
                        break;
                    case 12:
                        StatusString += "a protocol error - Wrong command length";
                        break;
                    case 13:
                        StatusString += "a protocol error - Wrong command argument";
                        break;
                    case 14:
                        StatusString += "a data error - Read-only data field";
                        break;
                    case 15:
                        StatusString += "a data error - Incorrect access code";
                        break;
                    case 16:
                        StatusString += "a data error - Out of memory fault";
                        break;
                    case 17:
                        StatusString += "a data error - Wrong data field offset";
                        break;
                    case 18:
                        StatusString += "a data error - Wrong data field number";
                        break;
                    case 28:
                        StatusString += "a position/other error - Value monitoring analogue signals";
                        break;
                    case 29:
                        StatusString += "an initialisation/position/other error - Transmitter current critical";
                        break;
                    case 30:
                        StatusString += "a other error - Encoder temperature critical";
                        break;
                    case 31:
                        StatusString += "a other error - Speed too high";
                        break;
                    case 32:
                        StatusString += "a position error - Single-turn position unreliable (rotary) / Sensor not adjusted or in adjustment mode (linear)";
                        break;
                    case 33:
                        StatusString += "a position error - Multiturn amplitude fault (rotary) / Distance measure/sensor too high (linear)";
                        break;
                    case 34:
                        StatusString += "a position error - Multiturn sync fault";
                        break;
                    case 35:
                        StatusString += "a position error - Multiturn vector length fault (rotary) / Linear position fault (linear)";
                        break;
                    case 36:
                        StatusString += "a position error - Multiturn counter fault";
                        break;
                    case 40:
                        StatusString += "a position error - Error absolute value formation linear measuring system";
                        break;
                    default:
                        StatusString += "a unknown error - Contact SICK for more information";
                        break;
                }
                // Each non-zero status ends its description with a line break, as the zero case
                // does.
                StatusString += Environment.NewLine;
            }
            return StatusString;
        }
    }
}
