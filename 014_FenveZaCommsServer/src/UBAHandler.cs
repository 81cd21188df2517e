/*
 * Wraps a UBA image held in one byte array and uploads it to a drive. LoadUBAData checks the
 * 16-byte header before construction, and the properties slice the array using 24-bit lengths from
 * that header. Write sends the application, then the CRC, then the header as three files, stopping
 * at the first failure, and requests a full reset only if all three succeed. FileTransferProgress
 * merges per-file progress using state that Write sets up.
 */
using System;
using System.IO;

using FenveZa.Connection;

namespace FenveZa.CommsServer
{
    internal class UBAHandler
    {
        readonly byte[] _data;
        int _overallBytesTransferred;
        TimeSpan _overallElapsedTime = TimeSpan.Zero;

        MessageQueue _queue;
        int _overallTransferLength;

        const string AppFilename = "/fs/uf/Application.app";
        const string CrcFilename = "/fs/uf/Application.crc";
        const string  UbaFilename = "/fs/uf/UserBoot.uba";

        #region <<internal properties>>

        internal uint Command
        {
            get
            {
                return (uint)(_data[3] & 0x0f);
            }
        }

        internal int CrcLen
        {
            get
            {
                // Bytes 4–6 form a 24-bit big-endian length; 00 01 00 gives 256.
                return (_data[4] << 16) + (_data[5] << 8) + (_data[6]);
            }
        }

        internal int AppLen
        {
            get
            {
                // The same 24-bit form, read from bytes 8–10; byte 7 is not part of it.
                return (_data[8] << 16) + (_data[9] << 8) + (_data[10]);
            }
        }

        internal byte[] HeaderData
        {
            get
            {
                var data = new byte[16];
                Buffer.BlockCopy(_data, 0, data, 0, 16);
                return data;
            }
        }

        internal byte[] CrcData
        {
            get
            {
                int len = CrcLen;
                byte[] data = new byte[len];
                // The CRC part starts CrcLen bytes after the 16-byte header and is CrcLen long; no
                // property copies the first CrcLen bytes after the header.
                Buffer.BlockCopy(_data, 16 + len,
                    data, 0, len);
                return data;
            }
        }

        internal byte[] AppData
        {
            get
            {
                int len = AppLen;
                byte[] data = new byte[len];
                // Application data follows the CRC part, at 16 + 2 × CrcLen; with a CrcLen of 256
                // that is byte 528.
                Buffer.BlockCopy(_data, 16 + 2 * CrcLen,
                    data, 0, AppLen);
                return data;
            }
        }

        #endregion

        public UBAHandler(byte[] data)
        {
            // Keeps the caller's array itself, not a copy, so later changes to it alter every
            // slice.
            _data = data;
        }

        public static UBAHandler LoadUBAFile(string file)
        {
            return LoadUBAData(File.ReadAllBytes(file));
        }

        public static UBAHandler LoadUBAData(byte[] data)
        {
            // Under 16 bytes there is no full header, so null is returned instead of throwing.
            if (data.Length < 16)
            {
                return null;
            }

            int length_pad = (data[0] << 16) + (data[1] << 8) + (data[2]);
            int length_crc = (data[4] << 16) + (data[5] << 8) + (data[6]);
            int cmd = data[3] & 0x0F;

            // The lengths in bytes 0–2 and 4–6 must match unless the command nibble is 2.
            if ((length_pad != length_crc) && (cmd !=2))
            {
                return null;
            }

            return new UBAHandler(data);
        }

        internal T_RESPONSE_STATUS Write(MessageQueue queue, CommsAddress address, FileWriteDiskMessageRequest userRequest, FileWriteOptions options, out T_FILE_STATUS fileStatus, out TimeSpan elapsedTime)
        {
            _queue = queue;

            _overallBytesTransferred = 0;
            _overallElapsedTime = TimeSpan.Zero;
            // The progress total excludes one CrcLen-sized span: a 10,000-byte image with a CrcLen
            // of 256 reports 9,744 bytes overall.
            _overallTransferLength = _data.Length - CrcLen;

            TimeSpan responseTime1;
            T_RESPONSE_STATUS status = queue.WriteFileBytes(address, userRequest, AppData, AppFilename, options,
                    new MessageQueue.SendFileTransferProgressChangedNotificationDelegate(FileTransferProgress),
                    out fileStatus, out responseTime1);
            if (status == T_RESPONSE_STATUS.OK && fileStatus == T_FILE_STATUS.OK)
            {
                _overallBytesTransferred += AppData.Length;
                _overallElapsedTime += responseTime1;

                // XOR toggles the flag, so it is cleared if the caller had set it; the toggled
                // options are used for both the CRC and header writes.
                options ^= FileWriteOptions.DisableAutoBufferSize;      // avoid delay waiting for CRC

                status = queue.WriteFileBytes(address, userRequest, CrcData, CrcFilename, options,
                        new MessageQueue.SendFileTransferProgressChangedNotificationDelegate(FileTransferProgress),
                        out fileStatus, out responseTime1);
                if (status == T_RESPONSE_STATUS.OK && fileStatus == T_FILE_STATUS.OK)
                {
                    _overallBytesTransferred += CrcData.Length;
                    _overallElapsedTime += responseTime1;

                    status = queue.WriteFileBytes(address, userRequest, HeaderData, UbaFilename, options,
                            new MessageQueue.SendFileTransferProgressChangedNotificationDelegate(FileTransferProgress),
                            out fileStatus, out responseTime1);
                    // The header write's time is counted even on failure, but its bytes are never
                    // added to the running total.
                    _overallElapsedTime += responseTime1;

                    if (status == T_RESPONSE_STATUS.OK && fileStatus == T_FILE_STATUS.OK)
                    {
                        ECMPResetMessageRequest request = new ECMPResetMessageRequest(new ECMPResetRequest(ResetType.Full));

                        ECMPMessageResponseBase response;
                        // The reset's status replaces the file-write status as the result; the
                        // response object is not examined.
                        status = queue.TransmitAndGetResponse(address, request, out response);
                    }
                }
            }

            elapsedTime = _overallElapsedTime;
            return status;
        }

        internal void FileTransferProgress(ECMPUserRequest request, int fileSize, int bytesTransferred,
                                    byte[] LatestBytesRead, TimeSpan elapsedTime)
        {
            // Per-file progress is offset by the bytes and time of files already finished, so all
            // three uploads report as one continuous figure.
            _queue.SendFileTransferProgressChangedNotification(request, _overallTransferLength,
                                                               _overallBytesTransferred + bytesTransferred, null,
                                                               _overallElapsedTime + elapsedTime);
        }
    }
}
