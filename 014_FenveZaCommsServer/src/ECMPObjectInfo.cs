using T_PARAMETER_ACCESS_DATA = FenveZa.CommsServer.ParameterValue.T_PARAMETER_ACCESS_DATA;
namespace FenveZa.CommsServer
{
    #region Message request
    /// <summary>
    /// ECMP Object Info message request.
    /// </summary>
    class ECMPObjectInfoMessageRequest : ECMPMessageRequestBase
    {
        #region Constructors and statics
        /// <summary>
        /// Starts with the request defaults: no slot (-1), menu 0, parameter 0, and the max-in-menu
        /// info type.
        /// </summary>
        public ECMPObjectInfoMessageRequest()
        {
            Request = new ECMPObjectInfoRequest();
        }

        /// <summary>
        /// Create a request for the minimum parameter number in a menu.
        /// </summary>
        /// <param name="TheMenu">The parameter menu.</param>
        /// <returns>The new object info request.</returns>
        public static ECMPObjectInfoMessageRequest CreateMinInMenu(int TheMenu)
        {
            // The object initialiser sets properties on the Request the constructor created; it
            // does not replace it.
            return new ECMPObjectInfoMessageRequest() { Request = { Menu = TheMenu, InfoType = T_INFO_TYPE.MIN_IN_MENU } };
        }

        /// <summary>
        /// Create a request for the maximum parameter number in a menu.
        /// </summary>
        /// <param name="TheMenu">The parameter menu.</param>
        /// <returns>The new object info request.</returns>
        public static ECMPObjectInfoMessageRequest CreateMaxInMenu(int TheMenu)
        {
            return new ECMPObjectInfoMessageRequest() { Request = { Menu = TheMenu, InfoType = T_INFO_TYPE.MAX_IN_MENU } };
        }

        /// <summary>
        /// Create a request for parameter format.
        /// </summary>
        /// <param name="TheMenu">The parameter menu.</param>
        /// <param name="TheParameter">The parameter number.</param>
        /// <returns>The new object info request.</returns>
        public static ECMPObjectInfoMessageRequest CreateParamFormat(int TheMenu, int TheParameter)
        {
            return new ECMPObjectInfoMessageRequest() { Request = { Menu = TheMenu, Parameter = TheParameter, InfoType = T_INFO_TYPE.PARAM_FORMAT } };
        }

        /// <summary>
        /// Create a request for parameter min value.
        /// </summary>
        /// <param name="TheMenu">The parameter menu.</param>
        /// <param name="TheParameter">The parameter number.</param>
        /// <returns>The new object info request.</returns>
        public static ECMPObjectInfoMessageRequest CreateMinParamValue(int TheMenu, int TheParameter)
        {
            return new ECMPObjectInfoMessageRequest() { Request = { Menu = TheMenu, Parameter = TheParameter, InfoType = T_INFO_TYPE.MIN_VALUE } };
        }

        /// <summary>
        /// Create a request for parameter max value.
        /// </summary>
        /// <param name="TheMenu">The parameter menu.</param>
        /// <param name="TheParameter">The parameter number.</param>
        /// <returns>The new object info request.</returns>
        public static ECMPObjectInfoMessageRequest CreateMaxParamValue(int TheMenu, int TheParameter)
        {
            return new ECMPObjectInfoMessageRequest() { Request = { Menu = TheMenu, Parameter = TheParameter, InfoType = T_INFO_TYPE.MAX_VALUE } };
        }
        
        /// <summary>
        /// Create a request for parameter units.
        /// </summary>
        /// <param name="TheMenu">The parameter menu.</param>
        /// <param name="TheParameter">The parameter number.</param>
        /// <returns>The new object info request.</returns>
        public static ECMPObjectInfoMessageRequest CreateUnits(int TheMenu, int TheParameter)
        {
            return new ECMPObjectInfoMessageRequest() { Request = { Menu = TheMenu, Parameter = TheParameter, InfoType = T_INFO_TYPE.UNITS } };
        }

        /// <summary>
        /// Create a request for the minimum parameter number in a menu.
        /// </summary>
        /// <param name="TheSlot">The target slot.</param>
        /// <param name="TheMenu">The parameter menu.</param>
        /// <returns>The new object info request.</returns>
        public static ECMPObjectInfoMessageRequest CreateMinInMenu(int TheSlot, int TheMenu)
        {
            // These overloads add a slot, which switches the encoded frame to the slot-specific
            // layout.
            return new ECMPObjectInfoMessageRequest() { Request = { Slot = TheSlot, Menu = TheMenu, InfoType = T_INFO_TYPE.MIN_IN_MENU } };
        }

        /// <summary>
        /// Create a request for the maximum parameter number in a menu.
        /// </summary>
        /// <param name="TheSlot">The target slot.</param>
        /// <param name="TheMenu">The parameter menu.</param>
        /// <returns>The new object info request.</returns>
        public static ECMPObjectInfoMessageRequest CreateMaxInMenu(int TheSlot, int TheMenu)
        {
            return new ECMPObjectInfoMessageRequest() { Request = { Slot = TheSlot, Menu = TheMenu, InfoType = T_INFO_TYPE.MAX_IN_MENU } };
        }

        /// <summary>
        /// Create a request for parameter format.
        /// </summary>
        /// <param name="TheSlot">The target slot.</param>
        /// <param name="TheMenu">The parameter menu.</param>
        /// <param name="TheParameter">The parameter number.</param>
        /// <returns>The new object info request.</returns>
        public static ECMPObjectInfoMessageRequest CreateParamFormat(int TheSlot, int TheMenu, int TheParameter)
        {
            return new ECMPObjectInfoMessageRequest() { Request = { Slot = TheSlot, Menu = TheMenu, Parameter = TheParameter, InfoType = T_INFO_TYPE.PARAM_FORMAT } };
        }

        /// <summary>
        /// Create a request for parameter min value.
        /// </summary>
        /// <param name="TheSlot">The target slot.</param>
        /// <param name="TheMenu">The parameter menu.</param>
        /// <param name="TheParameter">The parameter number.</param>
        /// <returns>The new object info request.</returns>
        public static ECMPObjectInfoMessageRequest CreateMinParamValue(int TheSlot, int TheMenu, int TheParameter)
        {
            return new ECMPObjectInfoMessageRequest() { Request = { Slot = TheSlot, Menu = TheMenu, Parameter = TheParameter, InfoType = T_INFO_TYPE.MIN_VALUE } };
        }

        /// <summary>
        /// Create a request for parameter max value.
        /// </summary>
        /// <param name="TheSlot">The target slot.</param>
        /// <param name="TheMenu">The parameter menu.</param>
        /// <param name="TheParameter">The parameter number.</param>
        /// <returns>The new object info request.</returns>
        public static ECMPObjectInfoMessageRequest CreateMaxParamValue(int TheSlot, int TheMenu, int TheParameter)
        {
            return new ECMPObjectInfoMessageRequest() { Request = { Slot = TheSlot, Menu = TheMenu, Parameter = TheParameter, InfoType = T_INFO_TYPE.MAX_VALUE } };
        }
        
        /// <summary>
        /// Create a request for parameter units.
        /// </summary>
        /// <param name="TheSlot">The target slot.</param>
        /// <param name="TheMenu">The parameter menu.</param>
        /// <param name="TheParameter">The parameter number.</param>
        /// <returns>The new object info request.</returns>
        public static ECMPObjectInfoMessageRequest CreateUnits(int TheSlot, int TheMenu, int TheParameter)
        {
            return new ECMPObjectInfoMessageRequest() { Request = { Slot = TheSlot, Menu = TheMenu, Parameter = TheParameter, InfoType = T_INFO_TYPE.UNITS } };
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Original Object Info request.
        /// </summary>
        public ECMPObjectInfoRequest Request
        {
            get;
            set;
        }

        #endregion
        #region Virtual function overrides
        /// <summary>
        /// Create the ECMP packed message.
        /// </summary>
        /// <returns>Valid ECMP message packet</returns>
        internal override byte[] ToBytes()
        {
            // A request built from a ParameterID takes a separate encoding and ignores Slot, Menu
            // and Parameter.
            if (Request.ParameterId != null)
            {
                return ToBytesFromParameterId();
            }

            // Must be enough for max length packed frame (used to grab into a public array)
            byte[] buff = new byte[50];

            int buffPos;

            // Slot -1 means the drive itself, giving the first byte 0 and no slot byte; any other
            // slot gives first byte 1 followed by the slot number.
            if (Request.Slot == -1)
            {
                buff[0] = 0;
            }
            else
            {
                buff[0] = 1;
            }

            // The second byte is always 0x01 in both encoders.
            buff[1] = 0x01;
            buff[2] = (byte)Request.InfoType;

            if (Request.Slot == -1)
            {
                buffPos = 3;
            }
            else
            {
                // Slot no
                buff[3] = (byte)Request.Slot;
                buffPos = 4;
            }

            // Not all needed in all cases, but we calculate anyway
            switch (Request.InfoType)
            {
                // Info types needing no menu or parameter still send two zero 16-bit fields, so
                // the frame length is the same for every type.
                default:
                    ByteManipulators.ToBigEndianBytesINT16(buff, ref buffPos, 0);
                    ByteManipulators.ToBigEndianBytesINT16(buff, ref buffPos, 0);
                    break;

                case T_INFO_TYPE.MIN_IN_MENU:
                case T_INFO_TYPE.MAX_IN_MENU:
                case T_INFO_TYPE.MENU_CUSTOMISATION_INFO:
                    // Menu and parameter are written as 16-bit big-endian values, so numbers above
                    // 65535 lose their high bits. For example slot 2, menu 5 and parameter 10 with
                    // PARAM_FORMAT give 01 01 type 02 00 05 00 0A.
                    ByteManipulators.ToBigEndianBytesINT16(buff, ref buffPos, Request.Menu);
                    ByteManipulators.ToBigEndianBytesINT16(buff, ref buffPos, 0);
                    break;

                case T_INFO_TYPE.PARAM_FORMAT:
                case T_INFO_TYPE.MIN_VALUE:
                case T_INFO_TYPE.MAX_VALUE:
                case T_INFO_TYPE.UNITS:
                case T_INFO_TYPE.DATA_TYPE:
                    ByteManipulators.ToBigEndianBytesINT16(buff, ref buffPos, Request.Menu);
                    ByteManipulators.ToBigEndianBytesINT16(buff, ref buffPos, Request.Parameter);
                    break;
            }

            // Copy into public byte array
            byte[] b = new byte[buffPos];

            // Trims the 50-byte scratch buffer to the bytes actually written, 7 or 8 here.
            for (int i = 0; i < buffPos; i++)
            {
                b[i] = buff[i];
            }

            return b;
        }

        /// <summary>
        /// Encodes from a ParameterID. The first byte is 0 for the old menu/parameter scheme, 1 for
        /// slot-specific and 5 for a CANopen object dictionary.
        /// </summary>
        private byte[] ToBytesFromParameterId()
        {        
            ParameterID paramId      = Request.ParameterId;
            T_PARAMETER_ADDRESSING_SCHEME scheme = paramId.AddressingScheme;

            // Must be enough for max length packed frame (used to grab into a public array)
            byte[] buff = new byte[50];

            int buffPos = 0;

            // For any other scheme no header is written and buffPos stays 0, so the frame starts
            // straight with the address fields.
            if (scheme == T_PARAMETER_ADDRESSING_SCHEME.OLD_MENU_PARAMETER || scheme == T_PARAMETER_ADDRESSING_SCHEME.CANOPEN_OD)
            {
                buff[0] = scheme == T_PARAMETER_ADDRESSING_SCHEME.OLD_MENU_PARAMETER ? (byte)0 : (byte)5;
                buff[1] = 0x01;
                buff[2] = (byte)Request.InfoType;

                buffPos = 3;
            }
            else if (paramId.AddressingScheme == T_PARAMETER_ADDRESSING_SCHEME.SLOT_SPECIFIC)
            {
                buff[0] = 1;
                buff[1] = 0x01;
                buff[2] = (byte)Request.InfoType;

                // Slot comes from Request.Slot, which the ParameterID constructor does not set, so
                // it is the int default of 0 unless assigned afterwards.
                buff[3] = (byte)Request.Slot;

                buffPos = 4;
            }

            // The old scheme addresses by menu and parameter; every other scheme uses index and
            // subindex.
            int L1 = scheme == T_PARAMETER_ADDRESSING_SCHEME.OLD_MENU_PARAMETER ? paramId.Menu : paramId.Index;
            int L2 = scheme == T_PARAMETER_ADDRESSING_SCHEME.OLD_MENU_PARAMETER ? paramId.Parameter : paramId.SubIndex;

            switch (Request.InfoType)
            {
                default:
                    ByteManipulators.ToBigEndianBytesINT16(buff, ref buffPos, 0);

                    // A CANopen subindex is a single byte, so CANopen frames are one byte shorter
                    // than the others.
                    if (scheme == T_PARAMETER_ADDRESSING_SCHEME.CANOPEN_OD)
                    {
                        buff[buffPos++] = 0;
                    }
                    else
                    {
                        ByteManipulators.ToBigEndianBytesINT16(buff, ref buffPos, 0);
                    }
                    break;

                case T_INFO_TYPE.MIN_IN_MENU:
                case T_INFO_TYPE.MAX_IN_MENU:
                case T_INFO_TYPE.MENU_CUSTOMISATION_INFO:
                    ByteManipulators.ToBigEndianBytesINT16(buff, ref buffPos, L1);

                    if (scheme == T_PARAMETER_ADDRESSING_SCHEME.CANOPEN_OD)
                    {
                        buff[buffPos++] = 0;
                    }
                    else
                    {
                        ByteManipulators.ToBigEndianBytesINT16(buff, ref buffPos, 0);
                    }
                    break;

                case T_INFO_TYPE.PARAM_FORMAT:
                case T_INFO_TYPE.MIN_VALUE:
                case T_INFO_TYPE.MAX_VALUE:
                case T_INFO_TYPE.UNITS:
                case T_INFO_TYPE.DATA_TYPE:
                    ByteManipulators.ToBigEndianBytesINT16(buff, ref buffPos, L1);

                    if (scheme == T_PARAMETER_ADDRESSING_SCHEME.CANOPEN_OD)
                    {
                        // The cast keeps only the low 8 bits of the subindex.
                        buff[buffPos++] = (byte)L2;
                    }
                    else
                    {
                        ByteManipulators.ToBigEndianBytesINT16(buff, ref buffPos, L2);
                    }
                    break;
            }

            // Copy into public byte array
            byte[] b = new byte[buffPos];

            for (int i = 0; i < buffPos; i++)
            {
                b[i] = buff[i];
            }

            return b;
        }

        /// <summary>
        /// Packaged meessage ID.
        /// </summary>
        /// <returns>REQ_OBJECT_INFO_MESSAGE_ID.</returns>
        public override T_MESSAGE_ID MessageID()
        {
            return T_MESSAGE_ID.REQ_OBJECT_INFO_MESSAGE_ID;
        }
        #endregion
    }
    #endregion

    #region Message Response
    #region ECMPObjectInfoMessageResponse
    /// <summary>
    /// Parsed form of an object info response; the user-facing data is in Response.
    /// </summary>
    class ECMPObjectInfoMessageResponse : ECMPMessageResponseBase
    {
        #region Constructor
        public ECMPObjectInfoMessageResponse()
        {
            Response = new ECMPObjectInfoResponse(null);
        }
        #endregion
        #region Public properties

        /// <summary>
        /// Response information Adapter to public access.
        /// </summary>
        public ECMPObjectInfoResponse Response
        {
            get;
            set;
        }
        #endregion

        /// <summary>
        /// Create a suitable object from the raw frame data.
        /// </summary>
        /// <param name="Frame">Frame byte array.</param>
        /// <param name="From">Byte array start.</param>
        /// <param name="Length">Message length.</param>
        /// <returns>The initialised message object.</returns>
        public static ECMPObjectInfoMessageResponse CreateFrom(byte[] Frame, int From, int Length)
        {
            ECMPObjectInfoMessageResponse rsp = new ECMPObjectInfoMessageResponse();

            byte statusLengthPrefix = Frame[From];

            From++;

            // The status is read as a signed byte, so values of 0x80 and up become negative, which
            // counts as failure below.
            rsp.Response.OverallStatus = (T_PARAMETER_ACCESS_STATUS)(sbyte)Frame[From];

            From++;

            // A zero prefix means only the status came back; InfoType and every value then keep
            // their defaults.
            if (statusLengthPrefix != 0)
            {
                T_INFO_TYPE Type = (T_INFO_TYPE)Frame[From];

                From++;

                int IntOut = 0;

                rsp.Response.InfoType = Type;

                // Data is parsed only for a non-negative status. On failure InfoType is still set
                // but no value is.
                if (rsp.Response.OverallStatus >= 0)
                {
                    switch (Type)
                    {
                        case T_INFO_TYPE.PARAM_FORMAT:
                            ByteManipulators.FromBigEndianBytesINT32(Frame, ref From, out IntOut);
                            rsp.Response.ParamFormat = IntOut;
                            break;

                        case T_INFO_TYPE.MIN_VALUE:
                        case T_INFO_TYPE.MAX_VALUE:
                            rsp.Response.ParamValue = ParameterValue.CreateValue(Frame, ref From);
                            break;

                        case T_INFO_TYPE.MIN_IN_MENU:
                        case T_INFO_TYPE.MAX_IN_MENU:
                        case T_INFO_TYPE.FIRST_MENU:
                        case T_INFO_TYPE.LAST_MENU:
                            ByteManipulators.FromBigEndianBytesINT16(Frame, ref From, out IntOut);
                            rsp.Response.MenuValue = IntOut;
                            break;

                        case T_INFO_TYPE.DATA_TYPE:
                            ByteManipulators.FromBigEndianBytesINT8(Frame, ref From, out IntOut);
                            rsp.Response.DataType = (T_PARAMETER_ACCESS_DATA)IntOut;
                            break;

                        case T_INFO_TYPE.UNITS:
                            rsp.Response.ParamUnitsId = Frame[From++];
                            // Unit id 255 means the unit text follows as a string; any other id
                            // leaves ParamUnits unset.
                            if (rsp.Response.ParamUnitsId == 255) // use special escape code to encode unit in-line
                            {
                                ByteManipulators.FromBigEndianBytesSTRING(Frame, ref From, out string str);
                                rsp.Response.ParamUnits = str;
                            }
                            break;

                        case T_INFO_TYPE.MENU_CUSTOMISATION_INFO:
                            ByteManipulators.FromBigEndianBytesUINT16(Frame, ref From, out ushort version);
                            ByteManipulators.FromBigEndianBytesUINT32(Frame, ref From, out uint crc);
                            rsp.Response.MenuVersion = version;
                            rsp.Response.MenuCRC = crc;
                            break;

                        case T_INFO_TYPE.DATABASE_VERSION_INFO:
                            // Read order is fixed: core version, core CRC, customisation version,
                            // customisation CRC, 12 bytes in all.
                            ECMPObjectInfoResponse.DatabaseVersionInfo dbVersion = new ECMPObjectInfoResponse.DatabaseVersionInfo();
                            ByteManipulators.FromBigEndianBytesUINT16(Frame, ref From, out dbVersion.CoreVersion);
                            ByteManipulators.FromBigEndianBytesUINT32(Frame, ref From, out dbVersion.CoreCRC);
                            ByteManipulators.FromBigEndianBytesUINT16(Frame, ref From, out dbVersion.CustomisationVersion);
                            ByteManipulators.FromBigEndianBytesUINT32(Frame, ref From, out dbVersion.CustomisationCRC);
                            rsp.Response.DatabaseVersion = dbVersion;
                            break;
                    }
                }
            }

            return rsp;
        }
    }
    #endregion
    #endregion

    #region User Request
    #region ECMPObjectInfoRequest
    /// <summary>
    /// User request to get object information from the drive.
    /// </summary>
    public class ECMPObjectInfoRequest : ECMPUserRequest
    {
        #region Constructor
        /// <summary>
        /// Construct with default values.
        /// </summary>
        public ECMPObjectInfoRequest()
        {
            // Slot -1 marks a request to the drive itself rather than a slot, and it selects the
            // shorter frame in ToBytes.
            InfoType = T_INFO_TYPE.MAX_IN_MENU;
            Slot = -1;
            Menu = 0;
            Parameter = 0;
        }

        /// <summary>
        /// Construct with parameters
        /// </summary>
        /// <param name="infoType">Type of information to return</param>
        /// <param name="menu">Required menu</param>
        /// <param name="parameter">Required parameter</param>
        public ECMPObjectInfoRequest(T_INFO_TYPE infoType, int menu, int parameter)
        {
            InfoType = infoType;
            Slot = -1;
            Menu = menu;
            Parameter = parameter;
        }

        /// <summary>
        /// Construct with parameters
        /// </summary>
        /// <param name="infoType">Type of information to return</param>
        /// <param name="slot">Target slot</param>
        /// <param name="menu">Required menu</param>
        /// <param name="parameter">Required parameter</param>
        public ECMPObjectInfoRequest(T_INFO_TYPE infoType, int slot, int menu, int parameter)
        {
            InfoType = infoType;
            Slot = slot;
            Menu = menu;
            Parameter = parameter;
        }

        /// <summary>
        /// This constructor leaves Slot at 0, not -1. ToBytes then uses the ParameterID path, and
        /// Slot is only sent for slot-specific IDs.
        /// </summary>
        public ECMPObjectInfoRequest(T_INFO_TYPE infoType, ParameterID param)
        {
            InfoType    = infoType;
            ParameterId = param;
        }
        #endregion

        /// <summary>
        /// The required request info type
        /// </summary>
        public T_INFO_TYPE InfoType
        {
            get;
            set;
        }

        /// <summary>
        /// The required slot
        /// </summary>
        public int Slot
        {
            get;
            set;
        }

        /// <summary>
        /// The required menu
        /// </summary>
        public int Menu
        {
            get;
            set;
        }

        /// <summary>
        /// The required parameter
        /// </summary>
        public int Parameter
        {
            get;
            set;
        }

        /// <summary>
        /// Use this request with this ParameterID instead of Menu/Param
        /// </summary>
        public ParameterID ParameterId
        {
            get;
            // Set only through the constructor; when non-null it overrides Menu, Parameter and
            // Slot handling in ToBytes.
            private set;
        }
    }
    #endregion
    #endregion
}
