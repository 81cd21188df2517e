/*
 * Static conversion helpers for the CMP layer. TranslateTargetId maps target ids through a small
 * lookup table. ConvertConnectionSettings builds CMP comms settings from generic connection
 * settings for three protocols. ConvertValueStatus folds comms status codes into the parameter
 * value status set. CMPFileOperations and CMPValueMonitor both get their connection settings from
 * here.
 */
using FenveZa.Comms.CMPInterop;
using FenveZa.Connection;
using FenveZa.Parameters.Values;

namespace FenveZa.Services.Connections.ConnectionManager.CMP
{
    static class CMPHelpers
    {
        public static readonly int SIAppsPlusTargetId = 12;
        public static readonly int SIRegisterTargetId = 20;
        public static readonly int EcmpTargetId = 2047;

        /// <summary>
        /// Each row is a pair: column 0 holds the incoming target id and column 1 the id it
        /// translates to.
        /// </summary>
        static readonly int[,] TargetIdTranslationTable = new int[,]
                                                              {
                                                                  {SIAppsPlusTargetId, 304},
                                                                  {SIRegisterTargetId, 306}
                                                              };
        internal static int TranslateTargetId(this int targetId)
        {
            // Length of a two-dimensional array counts every element, so halving it gives the row
            // count: 4 elements / 2 = 2 rows.
            for (int i = 0; i < TargetIdTranslationTable.Length/2; i++)
            {
                // Only column 0 is searched, so the lookup is one-way: 12 yields 304, while 304
                // itself is not found.
                if (TargetIdTranslationTable[i, 0] == targetId)
                    return TargetIdTranslationTable[i, 1];
            }
            // Ids with no table entry are returned negated, so 7 yields -7 and 0 yields 0.
            return -targetId;
        }

        /// <summary>
        /// Supports CAN, TCP/IP and half-duplex RS485; any other protocol returns null, and callers
        /// pass that null on to Go.
        /// </summary>
        internal static CommsSettings ConvertConnectionSettings(this ConnectionSettings settings)
        {
            CommsSettings cmpSettings = null;
            if (settings.Protocol == FenveZa.Connection.Protocol.CANChannel)
            {
                cmpSettings = CommsSettings.Default(FenveZa.Comms.CMPInterop.Protocol.CANComm);
                cmpSettings.ComPort = settings.ComPort;
                // The baud rate is cast straight from the settings' enum value, so the two enums
                // must share numeric values.
                cmpSettings.BaudRate = (BaudRate)settings.BaudRateEnumValue;
            }
            else if (settings.Protocol == FenveZa.Connection.Protocol.TcpIp)
            {
                cmpSettings = CommsSettings.Default(FenveZa.Comms.CMPInterop.Protocol.NativeTcpIp);
                // The device's TCP port replaces the protocol default only when that default is
                // nonzero and equal to 6160; any other default is kept unchanged.
                if (cmpSettings.TcpIpPort != 0)
                {
                    if (cmpSettings.TcpIpPort == 6160)
                        cmpSettings.TcpIpPort = settings.Address.TcpPort;
                }                
            } 
            else if (settings.Protocol == FenveZa.Connection.Protocol.RS485ChannelHalfDuplex)
            {
                // The COM port is copied here, as in the CAN branch.
                cmpSettings = CommsSettings.Default(FenveZa.Comms.CMPInterop.Protocol.CTSL);
                cmpSettings.ComPort = settings.ComPort;
                cmpSettings.BaudRate = (BaudRate)settings.BaudRateEnumValue;
            }
            return cmpSettings;
        }

        /// <summary>
        /// Many distinct comms codes collapse into a few value statuses, such as several decode and
        /// signature errors all becoming InternalError; any code not listed becomes Unknown.
        /// </summary>
        internal static ValueStatus ConvertValueStatus(StatusCodes status)
        {
            switch (status)
            {
                case StatusCodes.Ok:
                    return ValueStatus.Ok;
                case StatusCodes.TcpIpConnectOpenError:
                    return ValueStatus.CannotOpenConnection;
                case StatusCodes.TcpIpConnectTimeoutError:
                    return ValueStatus.CommunicationError;
                case StatusCodes.TcpIpSocketError:
                    return ValueStatus.CannotOpenConnection;
                case StatusCodes.TcpIpTimeout:
                    return ValueStatus.ConnectionTimeout;
                case StatusCodes.ComChannelOpenError:
                    return ValueStatus.PortNotAvailable;
                case StatusCodes.ComChannelError:
                    return ValueStatus.CommunicationError;
                case StatusCodes.ResponseTimeout:
                    return ValueStatus.NoResponse;
                case StatusCodes.DataError:
                    return ValueStatus.ResponseError;
                case StatusCodes.CannotCreateComThread:
                    return ValueStatus.InternalError;
                case StatusCodes.NoSuchMenu:
                    return ValueStatus.CommunicationError;
                case StatusCodes.NoSuchParameter:
                    return ValueStatus.ResponseError;
                case StatusCodes.CannotEncodeData:
                    return ValueStatus.DataConversionError;
                case StatusCodes.CannotDecodeData:
                    return ValueStatus.InternalError;
                case StatusCodes.WrongHeadSignature:
                    return ValueStatus.InternalError;
                case StatusCodes.WrongDataChecksum:
                    return ValueStatus.InternalError;
                case StatusCodes.CannotDecodeResponse:
                    return ValueStatus.InternalError;
                case StatusCodes.WrongMessageSign:
                    return ValueStatus.ResponseTimeout;
                case StatusCodes.WrongMessageParameters:
                    return ValueStatus.ResponseTimeout;
                case StatusCodes.WrongMessageNumber:
                    return ValueStatus.InternalError;
                case StatusCodes.LowLevelCommunicationError:
                    return ValueStatus.InternalError;
                case StatusCodes.CommunicationProtocolError:
                    return ValueStatus.InternalError;
                default:
                    return ValueStatus.Unknown;
            }
        }
    }
}
