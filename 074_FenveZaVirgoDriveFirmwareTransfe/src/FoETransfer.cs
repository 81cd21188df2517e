/*
 * Updates firmware on an ADS-reachable EtherCAT device over FoE. Start asks for bootstrap state
 * through the master port, then TransferFile connects straight to the device port. It opens a
 * remote file by path, streams the local file in chunks and closes the handle. Start then asks for
 * OP state, waits, and checks the device has left bootstrap. Outcomes are reported only through
 * the three events, and _startTime, set by Start just before TransferFile, supplies the elapsed
 * time in every progress event.
 */
using FenveZa.Virgo.Drive.FirmwareTransfer.Strings;
using NLog;
using System;
using System.IO;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using TwinCAT.Ads;
using TwinCAT.TypeSystem;

namespace FenveZa.Virgo.Drive.FirmwareTransfer
{
    class FoETransfer
    {
        private static Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Index groups passed to ADS calls. The state group is used through the master port with
        /// the device port as index offset, while the FoE groups go to the device port itself.
        /// </summary>
        private const int STATE_GROUP = 0x9;
        private const int FOE_WRITE_GROUP = 0xF405;
        private const int FOE_OPEN_GROUP = 0xF402;
        private const int FOE_CLOSE_GROUP = 0xF403;

        /// <summary>
        /// Only the low four bits of a read state byte are compared with these values.
        /// </summary>
        private const byte BOOTSTRAP_STATE = 0x03;
        private const byte OP_STATE = 0x8;

        /// <summary>
        /// Chunk size for FoE writes. A 40000-byte file is sent as 16384, 16384 and 7232 bytes.
        /// </summary>
        private const int BUFFER_SIZE = 1024 * 16;

        /// <summary>
        /// Set on the client as the ADS timeout, in milliseconds, before every chunk write, but not
        /// before the open or close calls.
        /// </summary>
        private const int TIMEOUT = 30000;

        public event EventHandler FileTransferProgressChanged;
        public event EventHandler FileTransferCompleted;
        public event EventHandler FileTransferFailed;

        private FenveZa.Connection.CommsAddress _commsAddress;
        /// <summary>
        /// Local file that is read and sent, unlike _firmwarePath, which is the name marshaled into
        /// the FoE open request on the device.
        /// </summary>
        private string _fileName;
        private string _firmwarePath;

        /// <summary>
        /// Written by Start immediately before TransferFile, so progress times and the final
        /// programming time cover the transfer and not the bootstrap request.
        /// </summary>
        DateTime _startTime;

        const int MASTER_PORT = 65535;

        /// <summary>
        /// Stores the arguments only. No connection is made until Start runs.
        /// </summary>
        public FoETransfer(FenveZa.Connection.CommsAddress commsAddress, string fileName, string firmwarePath)
        {
            _commsAddress = commsAddress;
            _fileName = fileName;
            _firmwarePath = firmwarePath;
        }

        /// <summary>
        /// Runs the whole update. If either path is null or empty it returns without raising any
        /// event. Every failure path logs, raises FileTransferFailed and returns, and success
        /// raises FileTransferCompleted.
        /// </summary>
        public async void Start()
        {
            if (!String.IsNullOrEmpty(_firmwarePath) && !String.IsNullOrEmpty(_fileName))
            {
                Logger.Info("Begin firmware update to " + _commsAddress.WholeAddressAsString + " over FoE");

                // create the target netid
                AmsNetId netId;
                try
                {
                    // A malformed ADS address string throws here, and that is reported as a
                    // failure before any connection is made.
                    netId = new AmsNetId(_commsAddress.TwinCATAdsAddress);
                }
                catch (Exception ex)
                {
                    Logger.Error("Invalid address: " + ex.Message);
                    FileTransferFailed?.Invoke(this, new EventArgs());
                    return;
                }

                int slavePort = _commsAddress.ADSPort;

                AdsClient client;

                byte[] writeBuffer, readBuffer;

                // request bootstrap mode
                using (client = new AdsClient())
                {
                    try
                    {
                        client.Connect(netId, MASTER_PORT);
                    }
                    catch (Exception ex)
                    {
                        Logger.Error("Failed to connect: " + ex.Message);

                        FileTransferFailed?.Invoke(this, new EventArgs());
                        return;
                    }

                    // Two-byte state buffer. Only the first byte is set and the second stays zero.
                    writeBuffer = new byte[2];
                    writeBuffer[0] = BOOTSTRAP_STATE;

                    AdsErrorCode errCode;

                    // Writing to the state group at offset slavePort addresses the device's state
                    // through the master, not the device port.
                    var writeResultra = await client.WriteAsync(STATE_GROUP, (uint)slavePort, writeBuffer.AsMemory(), CancellationToken.None);
                    {

                        errCode = writeResultra.ErrorCode;

                        if (errCode != AdsErrorCode.NoError)
                        {
                            Logger.Error("Failed to request bootstrap mode: " + errCode.ToString());
                            FileTransferFailed?.Invoke(this, new EventArgs());
                            return;
                        }
                    }

                    // A fresh zeroed buffer has a low nibble of 0, which differs from
                    // BOOTSTRAP_STATE, so the polling loop below always runs at least once.
                    readBuffer = new byte[2];

                    DateTime waitStart = DateTime.Now;
                    // Polls for up to 5 seconds with no delay between reads. Read error codes are
                    // ignored here, so only the byte content decides when the loop ends.
                    while (waitStart.AddSeconds(5) > DateTime.Now && (readBuffer[0] & 0xf) != BOOTSTRAP_STATE)
                    {
                        var readResult = await client.ReadAsync(STATE_GROUP, (uint)slavePort, readBuffer.AsMemory(), CancellationToken.None);
                    }

                    // Re-checked because the loop also ends when the 5 seconds expire.
                    if ((readBuffer[0] & 0x0F) != BOOTSTRAP_STATE)
                    {
                        Logger.Error("Device not in bootstrap mode");
                        FileTransferFailed?.Invoke(this, new EventArgs());
                        return;
                    }
                }

                _startTime = DateTime.Now;
                if (await TransferFile(netId, slavePort))
                {
                    TimeSpan timeToCompleteProgram = DateTime.Now.Subtract(_startTime);
                    StringBuilder programmingTime = new StringBuilder();
                    // Only the Minutes and Seconds parts are used. For example 95 seconds gives 1
                    // and 35, and any whole hours are not shown.
                    programmingTime.AppendFormat(SR.ProgrammingTimeMessage, timeToCompleteProgram.Minutes, timeToCompleteProgram.Seconds);
                    using (client = new AdsClient())
                    {// request op mode
                        // This connect has no try block, and the OP write result below is not
                        // inspected, so a failed request is only caught by the state check after
                        // the wait.
                        client.Connect(netId, MASTER_PORT);

                        writeBuffer = new byte[2];
                        writeBuffer[0] = OP_STATE;
                        await client.WriteAsync(STATE_GROUP, (uint)slavePort, writeBuffer.AsMemory(), CancellationToken.None);


                        client.Disconnect(); // don't need commns anymore
                    }

                    // wait for slave to restart
                    BlockingWaitDialog.Block(20000, SR.Connection_Waiting_for_option_slot_reset);
                    
                    using (client = new AdsClient())
                    {
                        // New zeroed buffer so no state byte from the bootstrap phase can be
                        // mistaken for a fresh read.
                        readBuffer = new byte[2];

                        try
                        {
                            client.Connect(netId, MASTER_PORT);
                        }
                        catch (Exception ex)
                        {
                            Logger.Error("Failed to connect: " + ex.Message);
                            FileTransferFailed?.Invoke(this, new EventArgs());
                            return;
                        }

                        //now make sure the state is correct
                        var stateReadResult = await client.ReadAsync(STATE_GROUP, (uint)slavePort, readBuffer.AsMemory(), CancellationToken.None);
                        // A single read with no polling, so the device must already have finished
                        // restarting by the time the wait ends.
                        if (stateReadResult.ErrorCode != AdsErrorCode.NoError)
                        {
                            Logger.Error("Failed to read device state: " + stateReadResult.ErrorCode.ToString());
                            FileTransferFailed?.Invoke(this, new EventArgs());
                            return;
                        }

                        // Success means only that the low nibble is not the bootstrap value. Any
                        // other state is accepted.
                        if ((readBuffer[0] & 0x0F) == BOOTSTRAP_STATE)
                        {
                            Logger.Error("Device still in bootstrap mode");
                            FileTransferFailed?.Invoke(this, new EventArgs());
                            return;
                        }

                        Logger.Info("Firmware update complete");
                        // The completion arguments carry the formatted programming time and tag
                        // the image as an EtherCAT application image.
                        FileTransferCompleted?.Invoke(this, new Events.FileTransferCompletedArgs(programmingTime.ToString(), Options.FileHeaderKey.ETHERCAT_APPLICATION_IMAGE));
                    }
                }
                else
                {
                    Logger.Error("File transfer failed");
                    FileTransferFailed?.Invoke(this, new EventArgs());
                }
            }
        }

        /// <summary>
        /// Returns true only if the device connection succeeds, the open (allowing one retry),
        /// every chunk write and the close all return NoError. A connection failure or a failure to
        /// open the local file returns false at once.
        /// </summary>
        private async Task<bool> TransferFile(AmsNetId NetId, int Port)
        {
            bool success = true;
            using (var client = new AdsClient())
            {
                Logger.Info("Attempting to transfer file");

                try
                {
                    client.Connect(NetId, Port);
                }
                catch (Exception ex)
                {
                    Logger.Error("Failed to connect: " + ex.Message);
                    return false;
                }

                // create buffer
                PrimitiveTypeMarshaler transferMarshaler = new PrimitiveTypeMarshaler(TwinCAT.TypeSystem.StringMarshaler.DefaultEncoding);
                // Buffer size comes from the marshaled size of the path. The same length is used
                // for the read buffer that receives the handle from the open call.
                int lenTransferring = transferMarshaler.MarshalSize(_firmwarePath.Length);
                byte[] writeBuffer = new byte[lenTransferring];
                byte[] readBuffer = new byte[lenTransferring];

                // handle addressing
                transferMarshaler.Marshal(_firmwarePath, writeBuffer.AsSpan());

                // open file - write path then receive the handle
                var readWriteResult = await client.ReadWriteAsync(FOE_OPEN_GROUP, 0, readBuffer.AsMemory(), writeBuffer.AsMemory(), CancellationToken.None);
                {

                    AdsErrorCode errCode = readWriteResult.ErrorCode;
                    if (errCode != AdsErrorCode.NoError)
                    {
                        // The open is retried exactly once with the same buffers before the
                        // transfer is given up.
                        readWriteResult = await client.ReadWriteAsync(FOE_OPEN_GROUP, 0, readBuffer.AsMemory(), writeBuffer.AsMemory(), CancellationToken.None);
                        errCode = readWriteResult.ErrorCode;
                        if (errCode != AdsErrorCode.NoError)
                        {
                            Logger.Error("FoE Transfer failed to open file: " + errCode.ToString());
                            success = false;
                        }
                    }

                    if (success)
                    {
                        // The handle is the first four bytes of the open response, read in machine
                        // byte order. It is used as the index offset for every write and for the
                        // close.
                        UInt32 handle = BitConverter.ToUInt32(readBuffer, 0);
                        FileStream fs;
                        try
                        {
                            fs = File.OpenRead(_fileName);
                        }
                        catch (Exception ex)
                        {
                            Logger.Error("Failed to open firmware file: " + ex.Message);
                            return false;
                        }
                        using (fs)
                        {
                            byte[] fileBuffer = new byte[BUFFER_SIZE];
                            int readLen;
                            int total = 0;

                            // An initial progress event reports 0 bytes sent, with null data,
                            // before any chunk is written.
                            var progressEventArgs = new FenveZa.CommsServer.FileTransferProgressChangedEventArgs(_fileName, (int)fs.Length, total, null, DateTime.Now.Subtract(_startTime));
                            FileTransferProgressChanged?.Invoke(this, progressEventArgs);

                            // The read is evaluated before success, so the loop stops at end of
                            // file or on the iteration after a failed write.
                            while ((readLen = fs.Read(fileBuffer, 0, fileBuffer.Length)) > 0 && success)
                            {
                                // A short final chunk is copied into an array of exact length, so
                                // only readLen bytes are sent. Full chunks are sent straight from
                                // the reused buffer.
                                if (readLen < fileBuffer.Length)
                                {
                                    writeBuffer = new byte[readLen];
                                    Array.Copy(fileBuffer, writeBuffer, readLen);
                                }
                                else
                                {
                                    writeBuffer = fileBuffer;
                                }

                                client.Timeout = TIMEOUT;

                                // readBuffer is passed only as the response target. Its earlier
                                // contents no longer matter because the handle has already been
                                // extracted.
                                var readWriteResult2 = await client.ReadWriteAsync(FOE_WRITE_GROUP, handle, readBuffer.AsMemory(), writeBuffer.AsMemory(), CancellationToken.None);
                                {

                                    AdsErrorCode err = readWriteResult2.ErrorCode;
                                    if (err != AdsErrorCode.NoError)
                                    {
                                        success = false;
                                        Logger.Error("Failed to transfer bytes: " + err.ToString());
                                    }
                                }
                                // Counted even when the write failed, so the last progress event
                                // can include a chunk the device rejected.
                                total += readLen;

                                // Each progress event carries the array that was just sent, which
                                // for full chunks is the shared buffer that the next read
                                // overwrites.
                                progressEventArgs = new FenveZa.CommsServer.FileTransferProgressChangedEventArgs(_fileName, (int)fs.Length, total, writeBuffer, DateTime.Now.Subtract(_startTime));
                                FileTransferProgressChanged?.Invoke(this, progressEventArgs);
                            }

                            if (success)
                            {
                                // close the file
                                writeBuffer = null;
                                // writeBuffer is null, so AsMemory yields an empty memory and the
                                // close request sends no data, only the handle as offset.
                                var closeFileResult = await client.ReadWriteAsync(FOE_CLOSE_GROUP, handle, readBuffer.AsMemory(), writeBuffer.AsMemory(), CancellationToken.None);
                                {

                                    AdsErrorCode err = closeFileResult.ErrorCode;
                                    if (err != AdsErrorCode.NoError)
                                    {
                                        success = false;
                                        Logger.Error("FoE Transfer failed to close file: " + err.ToString());
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // A failure after the open leaves this false and does not send a close request.
            return success;
        }
    }
}
