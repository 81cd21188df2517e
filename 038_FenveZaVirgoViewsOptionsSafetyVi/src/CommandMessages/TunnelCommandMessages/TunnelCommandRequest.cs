using System.Diagnostics;
using FenveZa.CommsServer;
using FenveZa.Virgo.Views.Options.SafetyUtilities;
using FenveZa.Virgo.Views.Options.SafetyUtilities.Enums;
using FenveZa.Virgo.Views.Options.SafetyUtilities.Wrappers;
using NLog;

namespace FenveZa.Virgo.Views.Options.SafetyViews.CommandMessages.TunnelCommandMessages
{
    /// <summary>
    /// Represents a client-to-server tunnel command request.
    /// </summary>
    [DebuggerDisplay("TunnelCommandRequest. CommandCode={_cidWrapper.PlainCommandCode:X}, UseBCH={UseBlackChannel}")]
    internal class TunnelCommandRequest : TunnelCommandMessage
    {
        #region Public Properties
        
        public bool UseBlackChannel { get; }
        public TunnelCommandCode CommandCode { get; }

        #endregion

        #region Public Methods

        /// <summary>
        /// Creates a black channel tunnel command, marked according to supplied command code and command data.
        /// </summary>
        /// <param name="sc">The SafetyComponent to use when applying the command network protection.</param>
        /// <param name="commandCode">The command code to protect and send.</param>
        /// <param name="lidWrapper">The logon ID - often used as command data.</param>
        /// <param name="commandData">Optional command data to protect with the safety component.</param>
        /// <returns></returns>
        public static TunnelCommandRequest CreateBlackChannel(SafetyComponent sc, TunnelCommandCode commandCode, LidWrapper lidWrapper, uint commandData = 0)
        {
            // Command data goes through as a number, with no login identity given to the safety
            // component. The identity is kept only on the request.
            CidWrapper cidWrapper;

            var result = sc.Command(commandCode, commandData, out cidWrapper, null, null);

            if (result != SafetyUtilities.Results.CommandResult.NoErrors)
            {
                Logger.Warn("Failed to create command because {0}", result);
                return null;
            }

            return new TunnelCommandRequest(commandCode, cidWrapper, lidWrapper, true);
        }

        /// <summary>
        /// This overload gives both the login identity and the byte data to the safety component
        /// when it protects the command. Both overloads return null if protection fails.
        /// </summary>
        public static TunnelCommandRequest CreateBlackChannel(SafetyComponent sc, TunnelCommandCode commandCode, LidWrapper lidWrapper, byte[] commandData)
        {
            CidWrapper cidWrapper;

            var result = sc.Command(commandCode, out cidWrapper, lidWrapper, commandData);

            if (result != SafetyUtilities.Results.CommandResult.NoErrors)
            {
                Logger.Warn("Failed to create command because {0}", result);
                return null;
            }

            return new TunnelCommandRequest(commandCode, cidWrapper, lidWrapper, true);
        }


        /// <summary>
        /// Creates a not black channel tunnel command, marked according to supplied command code and command data.
        /// </summary>
        /// <param name="sc">The SafetyComponent to use when applying the CRC.</param>
        /// <param name="commandCode">The command code to protect and send.</param>
        /// <param name="lidWrapper">The logon ID - often used as command data.</param>
        /// <param name="commandData">Optional command data to protect with the safety component.</param>
        /// <returns></returns>
        public static TunnelCommandRequest CreateNotBlackChannel(SafetyComponent sc, TunnelCommandCode commandCode, LidWrapper lidWrapper, uint commandData = 0)
        {
            // This builds the protected command the same way as the black channel version, but
            // marks it not to use the black channel.
            CidWrapper cidWrapper;

            var result = sc.Command(commandCode, commandData, out cidWrapper, null, null);

            if (result != SafetyUtilities.Results.CommandResult.NoErrors)
            {
                Logger.Warn("Failed to create command because {0}", result);
                return null;
            }

            return new TunnelCommandRequest(commandCode, cidWrapper, lidWrapper, false);
        }

        /// <summary>
        /// Generates a tunnel frame request.
        /// </summary>
        /// <returns></returns>
        public TunnelFrameRequest CreateTunnelFrameRequest()
        {
            // CheckOutput is always set on frames built from a request.
            return new TunnelFrameRequest {Bytes = CreateBytes(), CheckOutput = true};
        }

        #endregion

        #region Private Fields

        private static readonly NLog.Logger Logger = LogManager.GetCurrentClassLogger();

        #endregion

        #region Constructors

        /// <summary>
        /// This overload leaves UseBlackChannel false. The four-argument overload defaults it to
        /// true.
        /// </summary>
        public TunnelCommandRequest(TunnelCommandCode commandCode, CidWrapper cidWrapper, LidWrapper lidWrapper)
            : base(cidWrapper, lidWrapper)
        {
            CommandCode = commandCode;
        }

        public TunnelCommandRequest(TunnelCommandCode commandCode, CidWrapper cidWrapper, LidWrapper lidWrapper, bool useBlackChannel = true)
            : base(cidWrapper, lidWrapper)
        {
            UseBlackChannel = useBlackChannel;
            CommandCode = commandCode;
        }

        internal override byte[] GetResultBytes()
        {
            // Requests carry no result, so there are never result bytes to give here.
            return null;
        }
        #endregion
    }
}
