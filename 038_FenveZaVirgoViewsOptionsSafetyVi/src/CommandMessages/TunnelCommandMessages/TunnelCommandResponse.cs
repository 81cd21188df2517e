/*
 * Parses a tunnel frame response into a command code, a signed result and, for the configuration
 * checksum command, a 64-bit CRC. Create returns null, after logging, for any malformed frame or
 * thrown exception, so callers must check for null.
 */
using System;
using FenveZa.CommsServer;
using FenveZa.Virgo.Views.Options.SafetyUtilities.Enums;
using NLog;

namespace FenveZa.Virgo.Views.Options.SafetyViews.CommandMessages.TunnelCommandMessages
{
    /// <summary>
    /// Represents a server-to-client tunnel response message.
    /// </summary>
    internal class TunnelCommandResponse : TunnelCommandMessage
    {
        #region Constructors

        /// <summary>
        /// Both constructors leave the base wrappers null; a response carries only the parsed
        /// fields.
        /// </summary>
        public TunnelCommandResponse(TunnelCommandCode commandCode, CommandMessageResult messageResult)
        {
            CommandCode = commandCode;
            MessageResult = messageResult;
        }

        public TunnelCommandResponse(TunnelCommandCode commandCode, CommandMessageResult messageResult, ulong configCrc)
        {
            CommandCode = commandCode;
            MessageResult = messageResult;
            ConfigurationCrc = configCrc;
        }
        
        #endregion

        #region Public Properties

        public TunnelCommandCode CommandCode { get; }
        public CommandMessageResult MessageResult { get; }
        public ulong ConfigurationCrc { get; }
        public bool Success => MessageResult == CommandMessageResult.Success;

        #endregion

        #region Public Methods

        /// <summary>
        /// Deserialize bytes from a comms frame response to a tunnel response message.
        /// </summary>
        /// <param name="frameResponse">The frame response containing the bytes.</param>
        /// <returns></returns>
        public static TunnelCommandResponse Create(TunnelFrameResponse frameResponse)
        {
            var bytes = frameResponse.Bytes;
            try
            {
                // Four bytes hold the result and the code; twelve add eight CRC bytes. Any other
                // length is rejected before any indexing.
                if (bytes.Length != 4 && bytes.Length != 12)
                {
                    Logger.Warn("Incorrect number of response bytes: {0}", bytes.Length);
                    return null;
                }

                var ccByte = bytes[3];
                // The high bit of byte 3 marks a response: a code byte of 0x05 fails here, while
                // 0x85 passes and becomes code 5 below.
                if ((ccByte & 0x80) == 0x00)
                {
                    Logger.Warn("Command code is not a valid response code.");
                    return null;
                }

                var commandCode = (TunnelCommandCode) (ccByte & 0x7F);
                // Bytes 0 to 2 form a 24-bit big-endian result, and the top byte is filled with
                // 0xFF when byte 0 is above 0x80. Example: FF FF FE gives 0xFFFFFFFE, that is -2.
                var result = (CommandMessageResult) (((bytes[0] > 0x80) ? 0xFF << 24 : 0x00) + (frameResponse.Bytes[0] << 16) + (frameResponse.Bytes[1] << 8) + frameResponse.Bytes[2]);

                if (commandCode == TunnelCommandCode.GetConfigurationChecksum)
                {
                    // A twelve-byte frame for any other code is accepted with its extra bytes
                    // ignored; only this code demands them.
                    if (bytes.Length != 12)
                    {
                        Logger.Warn("Incorrect number of response bytes: {0}", bytes.Length);
                        return null;
                    }

                    // Crc data is arriving low-order byte-first, so we need to re-arrange it to 
                    // conform to BitConverter.ToUInt64
                    Array.Reverse(bytes, 4, 8);
                    // The reversal just before this works in place on frameResponse.Bytes, so the
                    // caller's array is altered by Create.
                    var configCrc = BitConverter.ToUInt64(bytes, 4);
                    return new TunnelCommandResponse(commandCode, result, configCrc);
                }
                return new TunnelCommandResponse(commandCode, result);
            }
            catch (Exception ex)
            {
                Logger.Warn(ex, "Failed to create command response");
                return null;
            }
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// Casting keeps only the low eight bits of the result, so -2 becomes 0xFE.
        /// </summary>
        internal override byte[] GetResultBytes()
        {
            return new []{(byte)MessageResult};
        }

        #endregion

        #region Private Fields

        private static readonly NLog.Logger Logger = LogManager.GetCurrentClassLogger();

        #endregion
    }
}
