using System;
using System.Collections.Generic;
using System.Text;

namespace FenveZa.TorsaRex.EncoderCommsTool
{
    /// <summary>
    /// The electronic nameplate: drive parameter settings (menu, parameter, value) kept in an encoder's memory.
    /// Its byte layout is given nowhere and is chosen, with the 16 bytes of overhead and 6 bytes a parameter the
    /// comms classes count: bytes 0-7 the keyword "NAMEPLAT", 8-9 the number of parameters, 10-11 the format
    /// (1), then each parameter's menu, parameter number and 32-bit value, then a 32-bit checksum (the sum of
    /// every byte before it); values are stored high byte first.
    /// </summary>
    public class Nameplate
    {
        public enum Status
        {
            Incomplete,
            Complete,
            Failed
        }

        public const int HeaderSize = 12, ParameterSize = 6, ChecksumSize = 4, MaximumParameters = 168;
        private const ushort Format = 1;
        private static readonly byte[] Keyword = Encoding.ASCII.GetBytes("NAMEPLAT");

        /// <summary>The nameplate of the rows whose menu is set; size is its length in bytes.</summary>
        public byte[] ConvertNameplateParametersToByteArray(int[,] nameplateParameters, out int size)
        {
            var bytes = new List<byte>(Keyword) { 0, 0, Format >> 8, (byte)Format };
            int count = 0;
            for (int row = 0; nameplateParameters != null && row < nameplateParameters.GetLength(0); row++)
            {
                if (nameplateParameters[row, 0] <= 0)
                {
                    continue;
                }
                int value = nameplateParameters[row, 2];
                bytes.AddRange(new[] { (byte)nameplateParameters[row, 0], (byte)nameplateParameters[row, 1],
                    (byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value });
                count++;
            }
            bytes[8] = (byte)(count >> 8);
            bytes[9] = (byte)count;
            uint checksum = Sum(bytes, bytes.Count);
            bytes.AddRange(new[] { (byte)(checksum >> 24), (byte)(checksum >> 16), (byte)(checksum >> 8), (byte)checksum });
            size = bytes.Count;
            return bytes.ToArray();
        }

        /// <summary>
        /// Decodes the first numberOfBytes bytes read so far. Incomplete while more bytes are needed (Failed
        /// instead when lastBlock says no more will come); when writtenData is given the nameplate read must
        /// match it byte for byte.
        /// </summary>
        public Status ConvertNamePlateByteArrayToParameters(byte[] nameplateData, byte[] writtenData, int numberOfBytes, bool lastBlock,
            out int[,] nameplateParameters, out string errorString)
        {
            nameplateParameters = null;
            errorString = string.Empty;
            int available = Math.Min(numberOfBytes, nameplateData.Length);
            for (int i = 0; i < Keyword.Length && i < available; i++)
            {
                if (nameplateData[i] != Keyword[i])
                {
                    errorString = "there is no nameplate in the encoder memory";
                    return Status.Failed;
                }
            }
            if (available < HeaderSize)
            {
                return Incomplete(lastBlock, out errorString);
            }

            int count = (nameplateData[8] << 8) | nameplateData[9];
            if (count > MaximumParameters)
            {
                errorString = "the nameplate holds more than " + MaximumParameters + " parameters";
                return Status.Failed;
            }
            int checksumAt = HeaderSize + (count * ParameterSize);
            if (available < checksumAt + ChecksumSize)
            {
                return Incomplete(lastBlock, out errorString);
            }
            uint checksum = (uint)((nameplateData[checksumAt] << 24) | (nameplateData[checksumAt + 1] << 16) | (nameplateData[checksumAt + 2] << 8) | nameplateData[checksumAt + 3]);
            if (checksum != Sum(nameplateData, checksumAt))
            {
                errorString = "checksum error";
                return Status.Failed;
            }
            for (int i = 0; writtenData != null && i < checksumAt + ChecksumSize; i++)
            {
                if (i >= writtenData.Length || writtenData[i] != nameplateData[i])
                {
                    errorString = "the nameplate read does not match the one written";
                    return Status.Failed;
                }
            }

            nameplateParameters = new int[count, 3];
            for (int p = 0; p < count; p++)
            {
                int at = HeaderSize + (p * ParameterSize);
                nameplateParameters[p, 0] = nameplateData[at];
                nameplateParameters[p, 1] = nameplateData[at + 1];
                nameplateParameters[p, 2] = (nameplateData[at + 2] << 24) | (nameplateData[at + 3] << 16) | (nameplateData[at + 4] << 8) | nameplateData[at + 5];
            }
            return Status.Complete;
        }

        private static Status Incomplete(bool lastBlock, out string errorString)
        {
            errorString = lastBlock ? "the nameplate is incomplete" : string.Empty;
            return lastBlock ? Status.Failed : Status.Incomplete;
        }

        private static uint Sum(IList<byte> bytes, int count)
        {
            uint sum = 0;
            for (int i = 0; i < count; i++)
            {
                sum += bytes[i];
            }
            return sum;
        }
    }
}
