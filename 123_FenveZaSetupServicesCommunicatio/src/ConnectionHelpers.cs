/*
 * Converts connection settings into comms-server objects and back, and converts parameter values
 * between the comms-server ParameterValue and PValue. ParameterValue carries a data-type tag and
 * one field per type, while PValue carries a value with its decimal places and a status. All
 * members are static and hold no state, so they can be called in any order. The two builders
 * return null for protocols other than RTU and Ethernet, and data types that cannot be mapped give
 * an unknown PValue.
 */
using FenveZa.Connection;
using FenveZa.Parameters.Values;
using P = FenveZa.CommsServer.Protocol;
using C = FenveZa.CommsServer.ParameterValue.T_PARAMETER_ACCESS_DATA;
using FenveZa.CommsServer;

namespace FenveZa.Setup.Services.Communications.ECMP
{
    public static class ConnectionHelpers
    {
        /// <summary>
        /// Chooses the address factory by protocol and by whether the address names an option slot.
        /// For RTU the address text goes through int.Parse, so text that is not a whole number
        /// throws. A slot address reads PrimaryAddress, while a plain address reads Address.
        /// Ethernet passes PrimaryAddress through unparsed, and any other protocol leaves the
        /// result null.
        /// </summary>
        public static CommsAddress CreateAddressObject(ConnectionSettings settings)
        {
            CommsAddress a = null;
            switch (settings.Protocol)
            {
                case FenveZa.Connection.Protocol.RTU:
                    if (settings.Address.IsSlotAddress)
                    {
                        a = CommsAddress.CreateRTUAddressWithOption(int.Parse(settings.Address.PrimaryAddress), settings.Address.Slot);
                    }
                    else
                    {
                        a = CommsAddress.CreateRTUAddress(int.Parse(settings.Address.Address));
                    }
                    break;

                case FenveZa.Connection.Protocol.Ethernet:
                    if (settings.Address.IsSlotAddress)
                    {
                        a = CommsAddress.CreateIPAddressWithOption(settings.Address.PrimaryAddress, settings.Address.Slot);
                    }
                    else
                    {
                        a = CommsAddress.CreateIPAddress(settings.Address.PrimaryAddress);
                    }
                    break;
            }
            return a;
        }

        /// <summary>
        /// RTU needs the COM port and the stored baud-rate number, which is cast straight to the
        /// comms-server baud enum, so it must be one of that enum's values. Ethernet needs no
        /// settings, and any other protocol returns null.
        /// </summary>
        public static P CreateProtocolObject(ConnectionSettings settings)
        {
            P p = null;
            switch (settings.Protocol)
            {
                case FenveZa.Connection.Protocol.RTU:
                    p = P.RTUProtocol(settings.ComPort, (CommsServer.BaudRate.T_BAUD_RATE)settings.BaudRateEnumValue);
                    break;

                case FenveZa.Connection.Protocol.Ethernet:
                    p = P.EthernetProtocol();
                    break;
            }
            return p;
        }

        /// <summary>
        /// Reverses the builders above: the COM port is folded into a rebuilt address, and the baud
        /// enum is stored back as an integer so CreateProtocolObject can cast it again.
        /// </summary>
        public static ConnectionSettings CreateConnectionSettingsFromProtocol(P protocol, CommsAddress address)
        {
            ConnectionSettings s = new ConnectionSettings(CreateCommsAddressFromCommsServerObject(address, protocol.ComPort));
            s.BaudRateEnumValue = (int)protocol.BaudRate;
            return s;
        }

        public static CommsAddress CreateCommsAddressFromCommsServerObject(CommsAddress address, int comPort)
        {
            return new CommsAddress(address.PrimaryAddressAsInteger, address.OptionAddressAsInteger, comPort);
        }

        /// <summary>
        /// The decimal places come from the typed parameter and are passed to the conversion
        /// together with the inner value.
        /// </summary>
        public static PValue CreatePValue(CommsServer.ParameterWithType parameterValue, ValueStatus status)
        {
            int dp = parameterValue.DecimalPlaces;
            return CreatePValue(parameterValue.ValueAndStatus.Value, dp, status);
        }

        public static PValue CreatePValue(CommsServer.ParameterValue parameter, int dpos, ValueStatus status)
        {
            return ConvertFromParameterValue(parameter, dpos, status);
        }

        /// <summary>
        /// Picks the PValue constructor that matches the width of the tag; the decimal position is
        /// narrowed to a byte for every numeric case.
        /// </summary>
        private static PValue ConvertFromParameterValue(CommsServer.ParameterValue parameterValue, int dpos, ValueStatus status)
        {
            switch (parameterValue.DataType)
            {
                case C.T_BOOLEAN:
                    return new PValue(parameterValue.BOOLEANData) { Status = status };

                // The three signed widths all read the INTData field, so each of them gives the
                // same 32-bit PValue.
                case C.T_SINT32:
                case C.T_INT16:
                case C.T_INT8:
                    return new PValue(parameterValue.INTData, (byte)dpos, status);

                // The 8- and 16-bit unsigned types are held in UINTData and narrowed here so that
                // the PValue overload for that width is chosen.
                case C.T_UINT8:
                    return new PValue((byte)parameterValue.UINTData, (byte)dpos, status);

                case C.T_UINT16:
                    return new PValue((ushort)parameterValue.UINTData, (byte)dpos, status);

                case C.T_UINT32:
                    return new PValue(parameterValue.UINTData, (byte)dpos, status);

                case C.T_INT64:
                    return new PValue(parameterValue.INT64Data, (byte)dpos, status);

                case C.T_UINT64:
                    return new PValue(parameterValue.UINT64Data, (byte)dpos, status);

                case C.T_DATE_TIME_STRUCT:
                case C.T_BYTE_VAR:
                case C.T_BYTE_ARRAY:
                // Date-time, byte-variable, byte-array and any tag not listed above, including the
                // real types, are logged and end in the unknown value.
                default:
                    NLog.LogManager.GetCurrentClassLogger().Error("Cannot convert parameter as data type {0} is unhandled", parameterValue.DataType);
                    break;
            }
            return PValue.CreateUnknownPValue();
        }
        
        /// <summary>
        /// Both fixed-point forms are read first because some branches need the signed form and
        /// others the unsigned one. When treatDoubleAsFixedPoint is set, a double is retyped as
        /// unknown, so it takes the default branch and is sent as a sized integer instead of a
        /// 64-bit real.
        /// </summary>
        public static ParameterValue ConvertToParameterValue(PValue value, bool treatDoubleAsFixedPoint = false)
        {
            ParameterValue p;

            long vI = value.FixedPointValue;

            ulong uvI = value.UnsignedFixedPointValue;

            ValueDataType vt = value.DataType;

            if ((vt == ValueDataType.CTDouble) && treatDoubleAsFixedPoint)
                vt = ValueDataType.IsUnknown;

            switch (vt)
            {
                // A boolean is sent as true for any value that differs from PValue.Zero.
                case ValueDataType.CTBool:
                    p = new ParameterValue()
                    {
                        DataType = C.T_BOOLEAN,
                        BOOLEANData = value != PValue.Zero                         
                    };
                    break;

                // The tag is a direct cast of the ValueDataType member, which relies on those
                // members having the same numeric values as the matching access-data members.
                case ValueDataType.CTByte:
                case ValueDataType.CTShort:
                case ValueDataType.CTInt32:
                    p = new ParameterValue()
                    {
                        DataType = (CommsServer.ParameterValue.T_PARAMETER_ACCESS_DATA)vt,
                        INTData = (int)vI
                    };
                    break;

                // As above, but the value goes into UINTData from the unsigned fixed-point form.
                case ValueDataType.CTUByte:
                case ValueDataType.CTUShort:
                case ValueDataType.CTUInt32:
                    p = new ParameterValue()
                    {
                        DataType = (CommsServer.ParameterValue.T_PARAMETER_ACCESS_DATA)vt,
                        UINTData = (uint)uvI
                    };
                    break;                
                case ValueDataType.CTDouble:
                    p = new ParameterValue()
                    {
                        DataType = CommsServer.ParameterValue.T_PARAMETER_ACCESS_DATA.T_REAL64,
                        DOUBLEData = value.AsDouble
                    };
                    break;

                case ValueDataType.CTFloat:
                    p = new ParameterValue()
                    {
                        DataType = CommsServer.ParameterValue.T_PARAMETER_ACCESS_DATA.T_REAL32,
                        SINGLEData = (float)value
                    };
                    break;
                // Untyped values get the narrowest type that holds them. Negatives below
                // int.MinValue become INT64, and other negatives become SINT32. Non-negatives
                // above uint.MaxValue become UINT64, those above int.MaxValue become UINT32, and
                // the rest become SINT32. For example, 3000000000 gives UINT32, 5 gives SINT32 and
                // -3000000000 gives INT64.
                default:
                    if (value < 0)
                    {
                        if (vI < int.MinValue)
                        {
                            p = new ParameterValue()
                            {
                                DataType = C.T_INT64,
                                INT64Data = vI
                            };
                        }
                        else
                        {
                            p = new ParameterValue()
                            {
                                DataType = C.T_SINT32,
                                INTData = (int)vI
                            };
                        }
                    }
                    else if (uvI > uint.MaxValue)
                    {
                        p = new ParameterValue()
                        {
                            DataType = C.T_UINT64,
                            UINT64Data = uvI
                        };
                    }
                    else if (uvI > int.MaxValue)
                    {
                        p = new ParameterValue()
                        {
                            DataType = C.T_UINT32,
                            UINTData = (uint)uvI
                        };
                    }
                    else
                    {
                        p = new ParameterValue()
                        {
                            DataType = C.T_SINT32,
                            INTData = (int)uvI
                        };
                    }
                    break;
            }

            return p;
        }
    }
}
