/*
 * Feeds raw reply bytes through TunnelCommandResponse.Create and checks the command code, result
 * and signature it reads back, as well as which byte arrays it turns down with null. Each reply
 * wraps an empty request, so only Bytes differs from case to case.
 */
using FenveZa.CommsServer;
using FenveZa.Virgo.Views.Options.SafetyUtilities.Enums;
using FenveZa.Virgo.Views.Options.SafetyViews.CommandMessages;
using FenveZa.Virgo.Views.Options.SafetyViews.CommandMessages.TunnelCommandMessages;
using Xunit;

namespace Safety.Tests
{
    public class SafetyCommandTests
    {
        // A module answers a tunnel command with its 24-bit result (big-endian, sign-extended) and the command code
        // with the response bit set; the checksum command adds the 8-byte signature.
        [Fact]
        public void TunnelReplyIsReadIntoItsCommandAndResult_TheChecksumReplyWithItsSignature()
        {
            // Result bytes 00 00 04 read as 4, and 0x81 is the response bit 0x80 over command code
            // 1.
            var identified = TunnelCommandResponse.Create(new TunnelFrameResponse(new TunnelFrameRequest()) { Bytes = new byte[] { 0x00, 0x00, 0x04, 0x81 } });
            Assert.Equal(TunnelCommandCode.VerifyIdentity, identified.CommandCode);
            Assert.Equal(CommandMessageResult.AlreadyIdentified, identified.MessageResult);
            Assert.False(identified.Success);

            // FF FF FE sign-extends from 24 bits to -2.
            var refused = TunnelCommandResponse.Create(new TunnelFrameResponse(new TunnelFrameRequest()) { Bytes = new byte[] { 0xFF, 0xFF, 0xFE, 0x82 } });
            Assert.Equal(TunnelCommandCode.Login, refused.CommandCode);
            Assert.Equal(CommandMessageResult.NotIdentified, refused.MessageResult);

            // 0x87 is code 7 with the response bit set, and the eight bytes after the four-byte
            // header form the signature, so ConfigurationCrc must come out nonzero.
            var checksum = TunnelCommandResponse.Create(new TunnelFrameResponse(new TunnelFrameRequest()) { Bytes = new byte[] { 0x00, 0x00, 0x08, 0x87, 1, 2, 3, 4, 5, 6, 7, 8 } });
            Assert.Equal(TunnelCommandCode.GetConfigurationChecksum, checksum.CommandCode);
            Assert.Equal(CommandMessageResult.Signature, checksum.MessageResult);
            Assert.NotEqual(0UL, checksum.ConfigurationCrc);

            // A zero result under command code 3 counts as success.
            Assert.True(TunnelCommandResponse.Create(new TunnelFrameResponse(new TunnelFrameRequest()) { Bytes = new byte[] { 0, 0, 0, 0x83 } }).Success);
            // Not a reply (response bit clear), and a checksum reply without its signature.
            Assert.Null(TunnelCommandResponse.Create(new TunnelFrameResponse(new TunnelFrameRequest()) { Bytes = new byte[] { 0, 0, 0, 0x03 } }));
            Assert.Null(TunnelCommandResponse.Create(new TunnelFrameResponse(new TunnelFrameRequest()) { Bytes = new byte[] { 0, 0, 0x08, 0x87 } }));
        }
    }
}
