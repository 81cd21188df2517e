using System;
using System.Linq;
using FenveZa.Parameters.Values;
using FenveZa.CommsServer;
using FenveZa.Connection;
using NLog;
using FenveZa.Services.Connections.TwinCATADSSupport;
using Protocol = FenveZa.CommsServer.Protocol;

namespace FenveZa.Services.Connections.ConnectionManager
{
    /// <summary>
    /// Conversion routines used to manage CommsServer, Connection, and UI
    /// objects more easy.    
    /// </summary>
    static class ConnectionHelpers
    {
        #region Public Static Methods

        /// <summary>
        /// Convert from a protocol StandardProtocolID enum value to a Protocol object.
        /// </summary>
        /// <param name="settings">The <see cref="ConnectionSettings"/> to convert.</param>
        /// <returns>A valid Protocol object for the StandardProtocolID value</returns>
        public static Protocol CreateProtocolObject(this ConnectionSettings settings)
        {
            Protocol protocol = null;

            // The settings store the protocol as an int, so it is cast back to the Connection enum
            // before matching; any value outside the four handled cases yields null, and callers
            // must check for it.
            switch (settings.Protocol)
            {
                case Connection.Protocol.RTU:
                    // Only RTU carries serial settings; the stored baud int is cast straight to
                    // the CommsServer enum, so both enums must keep matching numeric values.
                    protocol = Protocol.RTUProtocol(settings.ComPort, (BaudRate.T_BAUD_RATE)settings.BaudRateEnumValue);                    
                    break;
                case Connection.Protocol.TCP:
                    protocol = Protocol.EthernetProtocol();
                    break;
                case Connection.Protocol.BluetoothLE:
                    protocol = Protocol.BluetoothLEProtocol();                    
                    break;

                case Connection.Protocol.ADS:
                    // ADS has no built-in CommsServer protocol and is identified by the engine's
                    // custom identifier instead.
                    protocol = Protocol.CustomProtocol(AdsProtocolEngine.StaticProtocolIdentifier);
                    break;
                default:
                    protocol = null;
                    break;
            }

            return protocol;
        }

        /// <summary>
        /// Convert the provided CommsServer.Protocol object to a ConnectionSettings object.
        /// </summary>
        /// <param name="protocol">The CommsServer.Protocol to convert FROM.</param>
        /// <param name="address">The CommsAddress to convert FROM.</param>
        /// <returns>A ConnectionSettings object with values set from the protocol and address supplied.</returns>
        public static ConnectionSettings CreateConnectionSettingsFromProtocol(Protocol protocol, CommsAddress address)
        {
            // The com port and baud rate are copied for every protocol; for non-serial protocols
            // they are whatever the Protocol object holds.
            return new ConnectionSettings(address, protocol.ComPort)
            {
                // Note: Settings use .NET type BaudRate enums
                //       and Protocol uses the CommsServer.BaudRate enum
                //       Extension method converts one to the other.
                BaudRateEnumValue = (int)protocol.BaudRate
            };
        }

        /// <summary>
        /// The address of a node the comms server reports; a serial node's address takes the COM
        /// port the server reached it on.
        /// </summary>
        public static CommsAddress CreateCommsAddressFromCommsServerObject(CommsAddress address, int comPort)
        {
            return address.Protocol == Connection.Protocol.RTU ? new CommsAddress(address.PrimaryAddressAsInteger, address.Slot, comPort) : address;
        }

        /// <summary>
        /// Convert from a CommsServer.ParameterWithType object to a PValue object.
        /// </summary>
        /// <param name="parameterValue">A CommsServer.ParameterWithType object to convert.</param>
        /// <param name="status">A ValueStatus object to pass into the new PValue object.</param>
        /// <returns>A valid PValue to represent the CommsServer.ParameterWithType object.</returns>
        public static PValue CreatePValue(ParameterWithType parameterValue, T_PARAMETER_ACCESS_STATUS status)
        {
            // Decimal places come from the typed parameter and are passed on so the fixed-point
            // integer can be scaled back.
            int dpos = parameterValue.DecimalPlaces;
            // The cast assumes ValueAndStatus.Value holds a ParameterValue; any other type throws
            // InvalidCastException here.
            return CreatePValue(parameterValue.ValueAndStatus.Value, dpos, status);
        }

        /// <summary>
        /// Convert CommsServer.ParameterValue to a PValue object.
        /// </summary>
        /// <param name="parameter">A CommsServer.ParameterValue object to convert.</param>
        /// <param name="dpos">An integer to indicate how many decimal points the value has.</param>
        /// <param name="status">A ValueStatus object to pass into the new PValue object.</param>
        /// <returns>A valid PValue to represent the CommsServer.ParameterValue object.</returns>
        public static PValue CreatePValue(ParameterValue parameter, Int32 dpos, T_PARAMETER_ACCESS_STATUS status)
        {
            // ValueStatus keeps the comms server's parameter access status numbers.
            return ConvertFromParameterValue(parameter, dpos, (ValueStatus)status);
        }

        /// <summary>
        /// Convert PValue object to a CommsServer.ParameterValue object.
        /// </summary>
        /// <param name="value">A PValue object to convert.</param>
        /// <returns>A valid CommsServer.ParameterValue object to represent the PValue object.</returns>
        public static ParameterValue ConvertToParameterValue(PValue value, bool treatDoubleAsFixedPoint = false)
        {
            ParameterValue newValue;

            // Both fixed-point forms are read up front because the branches below choose between
            // them by type and sign.
            var fixedPoint = value.FixedPointValue;
            var fixedPointUnsigned = value.UnsignedFixedPointValue;

            var writeType = value.DataType;

            // With the flag set, a double is sent as a signed 32-bit fixed-point value rather than
            // as CMP_DOUBLE, taking the Int8/Int16/FmtFPInt32 branch.
            if(writeType == ValueDataType.Double && treatDoubleAsFixedPoint)
            {
                writeType = ValueDataType.FmtFPInt32;
            }

            switch (writeType)
            {
                case ValueDataType.Bool:
                    newValue = new ParameterValue
                        {
                            DataType = ParameterValue.T_PARAMETER_ACCESS_DATA.CMP_BOOLEAN,
                            BOOLEANData = (value.Equals(0) == false)
                        };
                    break;

                // Previous ControlProto code check all the signed conversions
                // with a INTData == (int32)fixedPoint, which is odd when they are already the right size
                case ValueDataType.Int8:
                case ValueDataType.Int16:
                case ValueDataType.FmtFPInt32:
                    newValue = new ParameterValue
                        {
                            DataType = (ParameterValue.T_PARAMETER_ACCESS_DATA)value.DataType,
                            INTData = (int)fixedPoint
                        };
                    break;

                // Unsigned checks the same way as signed (i.e. it does this redundant sanity check)
                case ValueDataType.UInt16:
                case ValueDataType.CMPMask:
                case ValueDataType.FmtFPUInt32:
                    newValue = new ParameterValue
                        {
                            DataType = (ParameterValue.T_PARAMETER_ACCESS_DATA)value.DataType,
                            UINTData = (uint)fixedPointUnsigned
                        };
                    break;

                // Doubles are just passed in
                case ValueDataType.Double:
                    newValue = new ParameterValue
                    {
                        DataType = ParameterValue.T_PARAMETER_ACCESS_DATA.CMP_DOUBLE,
                        DOUBLEData = value.AsDouble
                    };
                    break;

                    // Previously did not handle this type of data in Protocol, so protecting same way
                case ValueDataType.Single:
                    newValue = new ParameterValue
                    {
                        DataType = ParameterValue.T_PARAMETER_ACCESS_DATA.CMP_SINGLE,
                        SINGLEData = (float)value
                    };
                    break;

                default:
                    // Assume it would be better to fix the decimal, and set it to the appropriate int32
                    //   Otherwise we could use INT64 for anything that won't fit
                    if ((double)value < 0)
                    {
                        // Negative values below the Int32 range are widened to INT64 rather than
                        // truncated.
                        if (fixedPoint < Int32.MinValue)
                        {
                            newValue = new ParameterValue
                            {
                                DataType = ParameterValue.T_PARAMETER_ACCESS_DATA.CMP_INT64,
                                INT64Data = fixedPoint
                            };
                        }
                        else
                        {
                            newValue = new ParameterValue
                            {
                                DataType = ParameterValue.T_PARAMETER_ACCESS_DATA.CMP_INT32,
                                INTData = (int)fixedPoint
                            };
                        }
                    }
                    else
                    {
                        // For non-negative values, above UInt32.MaxValue uses UINT64, between
                        // Int32.MaxValue and UInt32.MaxValue uses UINT32, and anything else fits
                        // INT32; for example 3,000,000,000 is sent as UINT32.
                        if (fixedPointUnsigned > UInt32.MaxValue)
                        {
                            newValue = new ParameterValue
                            {
                                DataType = ParameterValue.T_PARAMETER_ACCESS_DATA.CMP_UINT64,
                                UINT64Data = fixedPointUnsigned
                            };
                        }
                        else if (fixedPointUnsigned > Int32.MaxValue)
                        {
                            newValue = new ParameterValue
                            {
                                DataType = ParameterValue.T_PARAMETER_ACCESS_DATA.CMP_UINT32,
                                UINTData = (uint)fixedPointUnsigned
                            };
                        }
                        else
                        {
                            newValue = new ParameterValue
                            {
                                DataType = ParameterValue.T_PARAMETER_ACCESS_DATA.CMP_INT32,
                                INTData = (int)fixedPointUnsigned
                            };
                        }
                    }
                    break;
            }

            return newValue;
        }
        #endregion
        

        #region Private Static Methods

        /// <summary>
        /// Convert from a CommsServer.ParameterValue object to a PValue object.
        /// </summary>
        /// <param name="parameter">A CommsServer.ParameterValue object to convert.</param>
        /// <param name="status">A ValueStatus object to pass into the new PValue object.</param>
        /// <returns>A valid PValue to represent the CommsServer.ParameterValue object.</returns>
        private static PValue ConvertFromParameterValue(ParameterValue parameterValue, int dpos, ValueStatus status)
        {
            // Every result except the boolean one carries dpos so PValue can rescale the raw
            // integer; for example INTData 1234 with dpos 2 stands for 12.34.
            switch(parameterValue.DataType)
            {
                case ParameterValue.T_PARAMETER_ACCESS_DATA.CMP_BOOLEAN:
                    return new PValue(parameterValue.BOOLEANData) { Status = status };

                case ParameterValue.T_PARAMETER_ACCESS_DATA.CMP_INT32:
                case ParameterValue.T_PARAMETER_ACCESS_DATA.CMP_INT16:
                case ParameterValue.T_PARAMETER_ACCESS_DATA.CMP_INT8:
                    // dpos is cut to its low byte, so values outside 0 to 255 wrap; for example
                    // 257 becomes 1.
                    return new PValue(parameterValue.INTData, (byte)dpos, status);

                case ParameterValue.T_PARAMETER_ACCESS_DATA.CMP_UINT8:
                    // The unsigned field is narrowed to the declared width first, so any higher
                    // bits are dropped before widening to Int32.
                    return new PValue((byte)parameterValue.UINTData, (byte)dpos, status);

                case ParameterValue.T_PARAMETER_ACCESS_DATA.CMP_UINT16:
                    return new PValue((UInt16)parameterValue.UINTData, (byte)dpos, status);

                case ParameterValue.T_PARAMETER_ACCESS_DATA.CMP_UINT32:
                    return new PValue(parameterValue.UINTData, (byte)dpos, status);

                case ParameterValue.T_PARAMETER_ACCESS_DATA.CMP_INT64:
                    return new PValue(parameterValue.INT64Data, (byte)dpos, status);

                case ParameterValue.T_PARAMETER_ACCESS_DATA.CMP_UINT64:
                    return new PValue(parameterValue.UINT64Data, (byte)dpos, status);

                // Floating-point reads are not converted: they are logged and returned as an
                // unknown PValue just like unrecognised types.
                case ParameterValue.T_PARAMETER_ACCESS_DATA.CMP_DOUBLE:
                case ParameterValue.T_PARAMETER_ACCESS_DATA.CMP_SINGLE:
                default:
                    LogManager.GetCurrentClassLogger().Error(
                        "Cannot convert parameter as data type {0} is unhandled", parameterValue.DataType);
                    return PValue.CreateUnknownPValue();
            }

            
        }
        #endregion
    }
}
