/*
 * Runs user-memory operations on a SmartABS/Sankyo encoder through a drive as a state machine that
 * takes one step per loop pass. PerformEncoderAction enables encoder user comms, steps until the
 * Complete or Error state has been handled or cancellation is requested, then disables user comms
 * again. Every command except single-byte read and write first probes a fixed list of page/address
 * pairs to learn each page's size. It then reads or clears one page, or reads or writes a
 * nameplate laid out across the pages in order. Each byte goes through Read or Write, which send a
 * four-byte frame via DriveInteraction.TransferData and map the reply's status byte to
 * EXCHANGE_STATUS.
 */
using FenveZa.TorsaRex.Common;
using System;
using System.Threading;

namespace FenveZa.TorsaRex.EncoderCommsTool
{
    /// <summary>
    /// Holds no state between calls beyond the fields below, which PerformEncoderAction overwrites
    /// on every call.
    /// </summary>
    internal class SmartABSSankyoComms : IEncoderCommsInterface
    {
        /// <summary>
        /// Converts between nameplate parameter tables and the byte image stored in encoder memory,
        /// in both directions.
        /// </summary>
        private readonly Nameplate _nameplate;
        private readonly DriveInteraction _driveInteraction;

        /// <summary>
        /// Target for all progress, result and error output. It is assigned at the start of each
        /// PerformEncoderAction call.
        /// </summary>
        public EncoderCommsToolControl _tc;
        /// <summary>
        /// Read and Write use _comms and _feedbackInterface, so both must be assigned before either
        /// helper runs.
        /// </summary>
        private DriveAccess _comms;

        private FeedbackInterfaces _feedbackInterface;
        /// <summary>
        /// Byte image of the nameplate. On write it is built once in the first WriteNameplate step
        /// and then indexed byte by byte. On read it is allocated at the full memory size and
        /// filled one byte per step.
        /// </summary>
        private byte[] _nameplateData;

        /// <summary>
        /// Read and Write return Okay only for a four-byte reply with status 0. Status 16 maps to
        /// RequiredAccessNotAllowed, and anything else, including a failed transfer, maps to
        /// OtherFailure.
        /// </summary>
        private enum EXCHANGE_STATUS { Okay, RequiredAccessNotAllowed, OtherFailure };
        private enum States { Idle, GetPageInformation, ReadByte, WriteByte, ReadPage, ClearPage, ReadNameplate, WriteNameplate, Error, Complete }

        public SmartABSSankyoComms()
        {
            _nameplate = new Nameplate();
            _driveInteraction = new DriveInteraction();
        }


        /// <summary>
        /// Page, ByteAddress and WriteData are used only by the single-byte and page commands, and
        /// NameplateParametersToWrite only by WriteNameplate. Each loop pass does exactly one
        /// probe, one byte transfer or one setup or finish step, so a long page or nameplate
        /// operation can be cancelled between any two bytes.
        /// </summary>
        public void PerformEncoderAction(EncoderCommsToolControl TC, DriveAccess Comms, FeedbackInterfaces FeedbackInterface, EncoderCommands EncoderCommand, int Page, int ByteAddress, int WriteData, int[,] NameplateParametersToWrite, bool DecimalOutput, CancellationToken Cancel)
        {
            const int mMaxPages = 7;
            // Each entry ends as 0 or as one more than the highest probed address that answered on
            // that page.
            byte[] pageSizeArray = new byte[mMaxPages] { 0, 0, 0, 0, 0, 0, 0 }; // This list treats each entry as Page with data. So index 0 for Page 0 has 0 size so is deemed unused etc.
            // Nine probes, one per entry of the two tables below. The pairs are read together:
            // probe n reads probePageArray[n] at addrOffsetArray[n].
            int mNumProbes = mMaxPages + 2;
            byte[] probePageArray = new byte[] { 0, 0, 0, 1, 2, 3, 4, 5, 6 }; // Page probed at each step of the memory size detection
            // Page 0 is probed three times, at 111, 112 and 126, so its size can end as 112, 113
            // or 127. Pages 1 to 6 are probed once each at 126, giving 0 or 127.
            byte[] addrOffsetArray = new byte[] { 111, 112, 126, 126, 126, 126, 126, 126, 126 }; // Address probed at each step of the memory size detection

            // Total of pageSizeArray, used as the linear address space for the nameplate and as
            // the limit for its size checks.
            int dataSizeInBytes = 0;
            States mState = States.Idle;
            string errorMsg = string.Empty;
            // Step counter shared by the states. During probing it indexes the probe tables. In
            // the page and nameplate states, -1 marks the setup step and 0 upward are byte
            // addresses.
            int dataAddr = 0;
            bool finished = false;

            this._tc = TC;
            this._comms = Comms;
            this._feedbackInterface = FeedbackInterface;

            // Turned on before any transfer and turned off again after the loop exits, whether it
            // finished or was cancelled.
            _driveInteraction.EnableEncoderUserComms(_comms, _feedbackInterface, true);


            while (!Cancel.IsCancellationRequested && finished == false) // Have a while loop. Read State
            {
                // Initialisation is checked before every step except Error. A failed query or an
                // uninitialised feedback port sends the machine to Error.
                if (mState != States.Error)
                {
                    bool isInitialised;
                    if (!_driveInteraction.GetFeedbackDeviceInitialisationState(_comms, _feedbackInterface, out isInitialised))
                    {
                        mState = States.Error;
                    }
                    if (!isInitialised)
                    {
                        errorMsg = "The selected feedback port is not initialised";
                        mState = States.Error;
                    }
                }

                switch (mState)
                {
                    // Idle only picks the first real state. Single-byte commands skip probing, and
                    // all others start with GetPageInformation.
                    case States.Idle:
                        switch (EncoderCommand)
                        {
                            case EncoderCommands.WriteData:
                                mState = States.WriteByte;
                                break;
                            case EncoderCommands.ReadData:
                                mState = States.ReadByte;
                                break;
                            default:
                                mState = States.GetPageInformation;
                                break;
                        }
                        // Starting at 0 makes the first probing pass clear the size table and
                        // announce the memory query.
                        dataAddr = 0;
                        break;

                    case States.GetPageInformation:
                        byte data;

                        if (dataAddr == 0)
                        {
                            // The Nothing and WriteNameplate commands print nothing to the comms
                            // output box. Their messages go only to the nameplate status box.
                            if (EncoderCommand != EncoderCommands.Nothing && EncoderCommand != EncoderCommands.WriteNameplate)
                            {
                                _tc.UpdateEncoderCommsOutputTextBox("Getting memory information", false, true);
                            }
                            for (int i = 0; i < mMaxPages; i++)
                            {
                                pageSizeArray[i] = 0;
                            }
                        }

                        // One probe per pass. A read that succeeds marks its page as holding at
                        // least address+1 bytes, and the byte read is discarded.
                        switch (Read(probePageArray[dataAddr], addrOffsetArray[dataAddr], out data))
                        {
                            case EXCHANGE_STATUS.Okay:
                                // A later probe on the same page overwrites the earlier size. If
                                // all three page-0 probes succeed, page 0 ends at 127 bytes, not
                                // 112.
                                pageSizeArray[probePageArray[dataAddr]] = (byte)(addrOffsetArray[dataAddr] + 1);
                                // Stepping stops at mNumProbes, which the check below treats as
                                // the end of probing.
                                if (dataAddr < mNumProbes)
                                {
                                    dataAddr++;
                                }
                                break;

                            case EXCHANGE_STATUS.RequiredAccessNotAllowed:
                                // A refused probe ends probing early, and pages not yet probed
                                // keep size 0. For example, if page 0 answers at 126 and page 1
                                // refuses, the sizes are 127 then zeros, for 127 bytes in all.
                                dataAddr = mNumProbes;
                                break;

                            default:
                                mState = States.Error;
                                break;
                        }
                        // Summing the pages gives at most 7 × 127 = 889 bytes when every probe
                        // succeeds.
                        if (dataAddr == mNumProbes)
                        {
                            dataSizeInBytes = 0;
                            for (int i = 0; i < mMaxPages; i++)
                            {
                                dataSizeInBytes += pageSizeArray[i];
                            }
                           
                            if (EncoderCommand != EncoderCommands.Nothing && EncoderCommand != EncoderCommands.WriteNameplate)
                            {
                                _tc.UpdateEncoderCommsOutputTextBox("User memory size: " + dataSizeInBytes.ToString() + " bytes", false, true);
                            }
                            // The Nothing command and any command not listed here fall through to
                            // reading the nameplate.
                            switch (EncoderCommand)
                            {
                                case EncoderCommands.ReadMemoryArea:
                                    mState = States.ReadPage;
                                    break;
                                case EncoderCommands.ClearMemoryArea:
                                    mState = States.ClearPage;
                                    break;
                                case EncoderCommands.WriteNameplate:
                                    mState = States.WriteNameplate;
                                    break;
                                case EncoderCommands.ReadNameplate:
                                default:
                                    mState = States.ReadNameplate;
                                    break;
                            }
                            // Puts the next state into its setup step. The increment at the end of
                            // each of those states moves it on to address 0.
                            dataAddr = -1;
                        }
                        break;

                    case States.WriteByte:
                        // Page, address and data are cast to byte, so values above 255 wrap before
                        // they are sent.
                        switch (Write((byte)Page, (byte)ByteAddress, (byte)WriteData))
                        {
                            case EXCHANGE_STATUS.Okay:
                                _tc.UpdateEncoderCommsOutputTextBox("Byte written successfully", false, true);
                                mState = States.Complete;
                                break;

                            case EXCHANGE_STATUS.RequiredAccessNotAllowed:
                                errorMsg = "Access not allowed: Either no access or the location is read-only";
                                mState = States.Error;
                                break;

                            case EXCHANGE_STATUS.OtherFailure:
                            default:
                                mState = States.Error;
                                break;
                        }
                        break;

                    case States.ReadByte:
                        byte dataByte;

                        switch (Read((byte)Page, (byte)ByteAddress, out dataByte))
                        {
                            case EXCHANGE_STATUS.Okay:
                                // Shows the value both in decimal and as two-digit hex, for
                                // example 200 (0xC8).
                                _tc.UpdateEncoderCommsOutputTextBox("Byte read = " + dataByte.ToString() + " (0x" + string.Format("{0:X2})", dataByte), false, true);
                                mState = States.Complete;
                                break;

                            case EXCHANGE_STATUS.RequiredAccessNotAllowed:
                                errorMsg = "Access not allowed";
                                mState = States.Error;
                                break;

                            case EXCHANGE_STATUS.OtherFailure:
                            default:
                                mState = States.Error;
                                break;
                        }
                        break;

                    case States.ReadPage:
                        byte page = (byte)Page;

                        // The setup step rejects a page number outside 0..6 or a page that probing
                        // found empty, before any byte is read.
                        if (dataAddr < 0)
                        {
                            if (page > mMaxPages - 1 || pageSizeArray[page] == 0)
                            {
                                errorMsg = "No memory in selected page";
                                mState = States.Error;
                                break;
                            }
                            _tc.UpdateEncoderCommsOutputTextBox("Reading Page: " + Page.ToString(), false, true);
                        }
                        else if (dataAddr < pageSizeArray[page])
                        {
                            byte dataPgBy;

                            if (Read(page, (byte)dataAddr, out dataPgBy) != EXCHANGE_STATUS.Okay)
                            {
                                mState = States.Error;
                                break;
                            }

                            // Eight bytes per row. A row starts with its first address, three hex
                            // digits or four decimal digits, and ends with a line break after
                            // addresses 7, 15, 23 and so on.
                            if (!DecimalOutput)
                            {
                                if ((dataAddr & 7) == 0)
                                {
                                    _tc.UpdateEncoderCommsOutputTextBox(string.Format("{0:X3}: ", dataAddr), false, false);
                                }
                                _tc.UpdateEncoderCommsOutputTextBox(string.Format("{0:X2} ", dataPgBy), false, false);
                            }
                            else
                            {
                                if ((dataAddr & 7) == 0)
                                {
                                    _tc.UpdateEncoderCommsOutputTextBox(string.Format("{0:D4}: ", dataAddr), false, false);
                                }
                                _tc.UpdateEncoderCommsOutputTextBox(string.Format("{0:D3} ", dataPgBy), false, false);
                            }
                            if ((dataAddr & 7) == 7)
                            {
                                _tc.UpdateEncoderCommsOutputTextBox("", false, true);
                            }
                        }
                        else
                        {
                            // Closes the last row when the page size is not a multiple of 8. For
                            // example, a 113-byte page leaves one byte on its final row.
                            if ((dataAddr & 7) != 0)
                            {
                                _tc.UpdateEncoderCommsOutputTextBox("", false, true);
                            }
                            _tc.UpdateEncoderCommsOutputTextBox("Page read successfully", false, true);

                            mState = States.Complete;
                        }
                        // Runs after every branch, including the setup step, so the reads start at
                        // address 0 and the finish branch runs once dataAddr reaches the page
                        // size.
                        dataAddr++;
                        break;

                    case States.ClearPage:
                        // Same page validation and step layout as ReadPage, but each step writes
                        // zero instead of reading.
                        page = (byte)Page;

                        if (dataAddr < 0)
                        {
                            if (page > mMaxPages - 1 || pageSizeArray[page] == 0)
                            {
                                errorMsg = "No memory in selected page";
                                mState = States.Error;
                                break;
                            }
                            _tc.UpdateEncoderCommsOutputTextBox("Clearing Page: " + Page.ToString(), false, true);
                        }
                        else if (dataAddr < pageSizeArray[page])
                        {
                            if (Write(page, (byte)dataAddr, 0) != EXCHANGE_STATUS.Okay)
                            {
                                mState = States.Error;
                                break;
                            }
                            // Reports a running count, so after address 0 it shows "1 bytes
                            // cleared".
                            _tc.UpdateEncoderCommsOutputTextBox((dataAddr + 1).ToString() + " bytes cleared", (dataAddr > 0), false);
                        }
                        else
                        {
                            _tc.UpdateEncoderCommsOutputTextBox("", false, true);
                            _tc.UpdateEncoderCommsOutputTextBox("Page cleared successfully", false, true);

                            mState = States.Complete;
                        }
                        dataAddr++;
                        break;

                    case States.WriteNameplate:
                        // The setup step builds the byte image and checks its size before anything
                        // is written. An error here leaves the machine in Error for the next pass.
                        if (dataAddr < 0)
                        {
                            _tc.UpdateNameplateStatusTextBox("Writing Electronic Nameplate");

                            int nameplateDataSize;
                            _nameplateData = _nameplate.ConvertNameplateParametersToByteArray(NameplateParametersToWrite, out nameplateDataSize);

                            // The size check treats 16 bytes as the image with no parameters. Each
                            // parameter adds 6 bytes, as the counts in the message below also
                            // assume.
                            if (nameplateDataSize <= 16)
                            {
                                errorMsg = "There are no parameters to write to the nameplate";
                                mState = States.Error;
                            }
                            else if (nameplateDataSize > dataSizeInBytes)
                            {
                                // For example, 127 bytes of memory fit (127 − 16) / 6 = 18
                                // parameters. Memory under 16 bytes fits none.
                                int maxNumberOfParameters = dataSizeInBytes < 16 ? 0 : (dataSizeInBytes - 16) / 6;
                                errorMsg = "Not enough memory in the encoder. " + Environment.NewLine +
                                           string.Format("{0} bytes or {1} parameters needed, ", nameplateDataSize, (nameplateDataSize - 16) / 6) +
                                           string.Format("but only {0} bytes available or enough for {1} parameters.", dataSizeInBytes, maxNumberOfParameters);
                                mState = States.Error;
                            }
                        }
                        else if (dataAddr < _nameplateData.Length)
                        {
                            // Maps the linear nameplate address onto pages by subtracting each
                            // page's size in turn. With sizes 127, 127, address 130 passes page 0
                            // (130 > 126, leaving 3) and lands on page 1 at address 3. A page of
                            // size 0 compares against -1, so it is always skipped.
                            int foundPage = -1;
                            int addrToFind = dataAddr;

                            for (byte i = 0; i < mMaxPages && foundPage < 0; i++)
                            {
                                if (addrToFind > pageSizeArray[i] - 1)
                                {
                                    addrToFind -= pageSizeArray[i];
                                }
                                else
                                {
                                    foundPage = i;
                                }
                            }
                            // Any non-Okay result, including access refused, ends the write with
                            // the generic error message.
                            if (Write((byte)foundPage, (byte)addrToFind, _nameplateData[dataAddr]) != EXCHANGE_STATUS.Okay)
                            {
                                mState = States.Error;
                                break;
                            }
                            else
                            {
                                _tc.UpdateNameplateStatusTextBox("Writing location: " + dataAddr.ToString() + " (Page " + foundPage.ToString() + ", Address " + addrToFind.ToString() + ")");
                            }                            
                        }
                        else
                        {
                            _tc.UpdateNameplateStatusTextBox("Nameplate written successfully");
                            mState = States.Complete;
                        }
                        dataAddr++;
                        break;

                    case States.ReadNameplate:
                        if (dataAddr < 0)
                        {
                            // The buffer spans all detected memory, because the nameplate's length
                            // is only known once its bytes have been parsed.
                            _nameplateData = new byte[dataSizeInBytes];
                            _tc.UpdateNameplateStatusTextBox("Reading Electronic Nameplate");
                        }
                        else if (dataAddr < dataSizeInBytes)
                        {
                            // Same linear-to-page mapping as in WriteNameplate.
                            int foundPage = -1;
                            int addrToFind = dataAddr;

                            for (byte i = 0; i < mMaxPages && foundPage < 0; i++)
                            {
                                if (addrToFind > pageSizeArray[i] - 1)
                                {
                                    addrToFind -= pageSizeArray[i];
                                }
                                else
                                {
                                    foundPage = i;
                                }
                            }
                            _tc.UpdateNameplateStatusTextBox("Reading location: " + dataAddr.ToString() + " (Page " + foundPage.ToString() + ", Address " + addrToFind.ToString() + ")");

                            if (Read((byte)foundPage, (byte)addrToFind, out data) != EXCHANGE_STATUS.Okay)
                            {
                                mState = States.Error;
                                break;
                            }

                            _nameplateData[dataAddr] = data;

                            int[,] parameterData;
                            string statusMsg;

                            // Re-parses the bytes read so far, dataAddr + 1 of them, after each
                            // new byte. Complete ends the read and shows the parameters, Failed
                            // ends it with the parser's message, and any other status reads one
                            // more byte.
                            Nameplate.Status status = _nameplate.ConvertNamePlateByteArrayToParameters(_nameplateData, null, dataAddr + 1, false, out parameterData, out statusMsg);
                            if (status == Nameplate.Status.Complete)
                            {
                                _tc.UpdateNameplateParameterDataGrid(parameterData);
                                _tc.UpdateNameplateStatusTextBox("Nameplate read successfully");
                                mState = States.Complete;
                            }
                            else if (status == Nameplate.Status.Failed)
                            {
                                errorMsg = "Nameplate read failed: " + statusMsg;
                                mState = States.Error;
                            }
                        }
                        else
                        {
                            // Reached only if every detected byte has been read without the parser
                            // reporting Complete.
                            errorMsg = "The end of the memory has been reached before the end of the nameplate";
                            mState = States.Error;
                        }
                        dataAddr++;
                        break;

                    case States.Error:
                        
                        // States that set no message of their own, such as failed transfers, fall
                        // back to this generic text.
                        if (errorMsg == string.Empty)
                        {
                            errorMsg = "Communication with drive and/or encoder failed";
                        }
                        if (EncoderCommand != EncoderCommands.Nothing && EncoderCommand != EncoderCommands.WriteNameplate)
                        {
                            // Ends a partly filled eight-byte hex row before the error is printed.
                            // It is only needed on the comms output box.
                            if (dataAddr > 0 && (dataAddr & 7) != 0)
                            {
                                _tc.UpdateEncoderCommsOutputTextBox("", false, true);
                            }
                            _tc.UpdateEncoderCommsOutputTextBox(errorMsg + Environment.NewLine, false, true);
                        }
                        else
                        {
                            _tc.UpdateNameplateStatusTextBox(errorMsg);
                        }
                        // Error and Complete both finish the loop, so the flag is what tells a
                        // normal end apart from cancellation below.
                        finished = true;
                        break;
                    case States.Complete:
                        if (EncoderCommand != EncoderCommands.Nothing && EncoderCommand != EncoderCommands.WriteNameplate)
                        {
                            _tc.UpdateEncoderCommsOutputTextBox("", false, true);
                        }
                        finished = true;
                        break;

                    default:
                        if (EncoderCommand != EncoderCommands.Nothing && EncoderCommand != EncoderCommands.WriteNameplate)
                        {
                            _tc.UpdateEncoderCommsOutputTextBox("", false, true);
                        }
                        finished = true;
                        break;
                }
            }

            // Always runs after the loop, pairing with the enable call before it.
            _driveInteraction.EnableEncoderUserComms(_comms, _feedbackInterface, false);

            // The loop can only exit with finished still false when cancellation was requested, so
            // this reports the cancel in the same output place the command uses.
            if (finished == false)
            {
                if (EncoderCommand != EncoderCommands.Nothing && EncoderCommand != EncoderCommands.WriteNameplate)
                {
                    if (dataAddr > 0 && (dataAddr & 7) != 0)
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
        /// Sends a four-byte frame: command byte 13, page, address and a zero filler. Data stays 0
        /// unless the reply is a full success.
        /// </summary>
        private EXCHANGE_STATUS Read(byte Page, byte Address, out byte Data)
        {
            byte[] txData = new byte[4];
            txData[0] = 13;
            txData[1] = Page;
            txData[2] = Address;
            txData[3] = 0;
            Data = 0;
            byte[] rxData;
            int rxCount;

            if (!_driveInteraction.TransferData(_comms, _feedbackInterface, ref txData, 4, out rxData, out rxCount))
            {
                return EXCHANGE_STATUS.OtherFailure;
            }

            // The status byte is taken from rxData at index rxCount, just after the received data
            // bytes.
            byte rxStatus = rxData[rxCount];
            // A read counts as good only when exactly four bytes came back with status 0. The
            // value read is the fourth byte of the reply.
            if (rxCount == 4 && rxStatus == 0)
            {
                // Only copy back the data if the status byte is valid and it is safe to do so
                Data = rxData[3];
                return EXCHANGE_STATUS.Okay;
            }
            else if (rxStatus == 16)
            {
                return EXCHANGE_STATUS.RequiredAccessNotAllowed;
            }
            return EXCHANGE_STATUS.OtherFailure;
        }


        /// <summary>
        /// Sends a four-byte frame of command byte 6, page, address and the data byte. The reply is
        /// judged the same way as in Read, but no data is returned.
        /// </summary>
        private EXCHANGE_STATUS Write(byte Page, byte Address, byte Data)
        {
            byte[] txData = new byte[4];
            txData[0] = 6;
            txData[1] = Page;
            txData[2] = Address;
            txData[3] = Data;

            byte[] rxData;
            int rxCount;

            if (!_driveInteraction.TransferData(_comms, _feedbackInterface, ref txData, 4, out rxData, out rxCount))
            {
                return EXCHANGE_STATUS.OtherFailure;
            }

            byte rxStatus = rxData[rxCount];
            if (rxCount == 4 && rxStatus == 0)
            {
                return EXCHANGE_STATUS.Okay;
            }
            else if (rxStatus == 16)
            {
                return EXCHANGE_STATUS.RequiredAccessNotAllowed;
            }
            return EXCHANGE_STATUS.OtherFailure;
        }

        /// <summary>
        /// Returns the same fixed message whatever the arguments are.
        /// </summary>
        public string ProcessErrorStatus(uint ErrorStatusValue, bool EncoderIsInitialised)
        {
            return "SmartABS / Sankyo devices do not currently provide this functionality";
        }
    }
}
