/*
 * Checks the comms library's message encoders and decoders, CRC and big-endian byte helpers on
 * fixed in-memory frames, with no drive or link involved. Each test builds bytes by hand in the
 * wire layout, then either encodes a request and compares bytes or decodes a frame and compares
 * fields. Round trips carry a running offset and check where it stops, which shows that a reader
 * consumes exactly what the writer produced.
 */
using System.Linq;
using System.Net;
using System.Text;
using FenveZa.Connection;
using FenveZa.CommsServer;
using Xunit;

namespace Comms.Tests
{
    /// <summary>Encoders, decoders and byte helpers on local data, against the wire layout.</summary>
    public class MessageTests
    {
        [Fact]
        public void Crc32_MatchesTheCheckValue_InBothDirections()
        {
            byte[] forward = Encoding.ASCII.GetBytes("123456789");
            byte[] reversed = Encoding.ASCII.GetBytes("987654321");
            // 0xCBF43926 is the well-known CRC-32 check value for "123456789"; walking the
            // reversed text from its end feeds the CRC the same byte order, so it gives the same
            // value.
            Assert.Equal(0xCBF43926u, CRC32.Calculate(forward, forward.Length));
            Assert.Equal(0xCBF43926u, CRC32.Calculate(reversed, reversed.Length, CRC32.T_CRC_DIRECTION.REVERSE_INCREMENT));
        }

        [Fact]
        public void Crc32_InReverse_ChecksOnlyTheBlockFromTheOffset()
        {
            byte[] data = Encoding.ASCII.GetBytes("xx987654321");
            // The block runs from offset 2 to the end, so the leading "xx" must be left out for
            // the check value to come out.
            Assert.Equal(0xCBF43926u, CRC32.Calculate(data, 2, data.Length, CRC32.T_CRC_DIRECTION.REVERSE_INCREMENT));
        }

        [Fact]
        public void BigEndianHelpers_WriteAndReadMostSignificantByteFirst()
        {
            var frame = new byte[6];
            int at = 0;
            // The running offset advances 2 then 4 bytes; -2 as a 16-bit value is 0xFFFE, giving
            // FF FE before 01 02 03 04.
            ByteManipulators.ToBigEndianBytesINT16(frame, ref at, -2);
            ByteManipulators.ToBigEndianBytesUINT32(frame, ref at, 0x01020304u);
            Assert.Equal(new byte[] { 0xFF, 0xFE, 0x01, 0x02, 0x03, 0x04 }, frame);
            at = 0;
            Assert.Equal(-2, ByteManipulators.FromBigEndianBytesINT16(frame, ref at));
            Assert.Equal(0x01020304u, ByteManipulators.FromBigEndianBytesUINT32(frame, ref at));
        }

        [Fact]
        public void ReadRequest_EncodesSchemeCountAndMenuParameter()
        {
            // scheme, count, then menu and parameter as 16-bit big-endian numbers
            byte[] expected = { (byte)T_PARAMETER_ADDRESSING_SCHEME.STANDARD, 1, 0x01, 0x2C, 0x00, 0x07 };
            // Menu 300 is 0x012C and parameter 7 is 0x0007, each in two big-endian bytes after the
            // scheme and a count of 1.
            Assert.Equal(expected, new ECMPReadMessageRequest(300, 7).ToBytes());
        }

        [Fact]
        public void ReadResponse_DecodesStatusTypeAndValue()
        {
            // count, then per parameter: status, data type, big-endian value (the first status is the overall one)
            byte[] frame = { 0xAA, 2, 0, (byte)ParameterValue.T_PARAMETER_ACCESS_DATA.INT32_TYPE, 0xFF, 0xFF, 0xFF, 0xFE,
                unchecked((byte)(sbyte)T_PARAMETER_ACCESS_STATUS.FAIL_DOES_NOT_EXIST), (byte)ParameterValue.T_PARAMETER_ACCESS_DATA.UINT16_TYPE, 0x12, 0x34 };
            // Decoding starts at offset 1, so the leading 0xAA is skipped and the count 2 comes
            // first.
            ECMPReadResponse response = ECMPReadMessageResponse.CreateFrom(frame, 1, frame.Length - 1).Response;
            Assert.Equal(T_PARAMETER_ACCESS_STATUS.OK, response.OverallStatus);
            // The bytes FF FF FF FE read as a signed 32-bit value are -2.
            Assert.Equal(-2, response.ParameterValues[0].Value.INTData);
            Assert.True(response.ParameterValues[0].OK);
            Assert.Equal(T_PARAMETER_ACCESS_STATUS.FAIL_DOES_NOT_EXIST, response.ParameterValues[1].Status);
            // The value is still decoded after a failed status: 12 34 reads as 0x1234.
            Assert.Equal(0x1234u, response.ParameterValues[1].Value.UINTData);
        }

        [Fact]
        public void DiagnosticResponse_DecodesTheRuntimeStatus()
        {
            // count, then attribute, length, big-endian runtime error id, task error id, program status
            byte[] frame = { 1, (byte)T_DIAGNOSTIC_ATTRIBUTE.RUNTIME_STATUS, 4, 0x01, 0x02, 7, 3 };
            // Offset 0 is the count; the length byte 4 covers the two-byte error id plus the two
            // one-byte fields.
            RuntimeStatus status = ECMPDiagnosticMessageResponse.CreateFrom(frame, 0).Response.RuntimeStatus;
            // Bytes 01 02 read big-endian are 0x0102, which is 258.
            Assert.Equal(0x0102, status.RuntimeErrorId);
            Assert.Equal(7, status.TaskErrorId);
            Assert.Equal(3, (int)status.ProgramStatus);
        }

        [Fact]
        public void ParameterIdentifier_IsSlotSpecificOnlyWithASlot()
        {
            // Only the three-argument identifier is slot specific; the two-argument one is not.
            Assert.True(new FenveZa.Comms.ParameterIdentifier(2, 1, 3).SlotSpecific);
            Assert.False(new FenveZa.Comms.ParameterIdentifier(1, 3).SlotSpecific);
        }

        [Fact]
        public void VariableAddress_ReadsBackWithDataAfterIt()
        {
            // A trailing byte 9 is appended so the reader must stop at the end of the address
            // rather than at the end of the array.
            byte[] bytes = new ParameterAddress("Speed").ToBytes().Concat(new byte[] { 9 }).ToArray();
            int at = 0;
            Assert.Equal("Speed", new ParameterAddress(bytes, ref at).VariableName);
            // The offset lands on that trailing byte, one short of the array length.
            Assert.Equal(bytes.Length - 1, at);
        }

        [Fact]
        public void FileExistsRequest_SendsANonAsciiNameThatReadsBack()
        {
            // The non-ASCII character checks that the name's encoding reads back unchanged.
            byte[] bytes = ECMPFileExistsMessageRequest.CreateFileExistsMessage("/men\u00FC.txt").ToBytes();
            int at = 0;
            Assert.Equal("/men\u00FC.txt", ByteManipulators.FromBigEndianBytesSTRING(bytes, ref at));
            // The string read consumes every byte, so the request body is the name alone.
            Assert.Equal(bytes.Length, at);
        }

        [Fact]
        public void WriteRequest_DecodesAsEncoded_WithAnEmptyStringAndNoDecimalPlaces()
        {
            // The first value is an empty string and the second carries -1 decimal places, both
            // edge cases that must survive the round trip.
            var request = new ECMPWriteRequest(1, 2, new ParameterValue(""), 0);
            request.Parameters.Add(new ParameterIDAndValueAndDPs(new ParameterID(3, 4), ParameterValue.CreateINT32Value(1234), -1));
            byte[] bytes = new ECMPWriteMessageRequest { Request = request }.ToBytes();
            int at = 0;
            ECMPWriteRequest decoded = ECMPWriteMessageRequest.UserRequestFromBytes(bytes, ref at);
            Assert.Equal(bytes.Length, at);
            Assert.Equal("", decoded.Parameters[0].Value.STRINGData);
            Assert.Equal(new ParameterID(3, 4), decoded.Parameters[1].ParameterID);
            Assert.Equal(1234, decoded.Parameters[1].Value.INTData);
            Assert.Equal(-1, decoded.Parameters[1].DecimalPlaces);
        }

        [Fact]
        public void EcmpMessage_ForAnIPAddress_PutsThePayloadRightAfterTheHeader()
        {
            var read = new ECMPReadMessageRequest(300, 7);
            byte[] message = new ECMPTxRxLayer().GetEcmpMessage(CommsAddress.CreateIPAddress(IPAddress.Loopback), read);
            // bus scheme, slot, type, transaction, two size bytes, message id, no options
            Assert.Equal(8 + read.ToBytes().Length, message.Length);
            Assert.Equal(read.ToBytes(), message.Skip(8).ToArray());
        }
    }
}
