using System;

namespace FenveZa.CommsServer
{
    public abstract class ECMPMessageResponseBase
    {
        /// <summary>
        /// Picks a parser by response message id. Unknown ids return null, and so does a parser
        /// that rejects the frame, such as info with fewer than 6 bytes.
        /// </summary>
        public static ECMPMessageResponseBase ConstructMessageFrom(byte[] Frame, int From, int Length, int MessageID, HeaderOptions headerOptions)
        {
            ECMPMessageResponseBase response = null;
            
            // MessageID arrives as an int, so each enum value is cast to byte to compare; ids are
            // all under 256.
            switch (MessageID)
            {
                case (byte)T_MESSAGE_ID.RSP_IDENTIFY_MESSAGE_ID:
                    response = ECMPIdentifyMessageResponse.CreateFrom(Frame, From, Length);
                    break;
                case (byte)T_MESSAGE_ID.RSP_INTERROGATE_MESSAGE_ID:
                    response = ECMPInterrogateMessageResponse.CreateFrom(Frame, From, Length);
                    break;
                case (byte)T_MESSAGE_ID.RSP_RESET_MESSAGE_ID:
                    response = ECMPResetMessageResponse.CreateFrom(Frame, From, Length);
                    break;
                case (byte)T_MESSAGE_ID.RSP_TESTMODE_MESSAGE_ID:
                    response = ECMPTestModeMessageResponse.CreateFrom(Frame, From, Length);
                    break;
                case (byte)T_MESSAGE_ID.RSP_INFO_MESSAGE_ID:
                    response = ECMPInfoMessageResponse.CreateFrom(Frame, From, Length);
                    break;
                case (byte)T_MESSAGE_ID.RSP_RECORDER_SETUP_MESSAGE_ID:
                    response = ECMPRecorderSetupMessageResponse.CreateFrom(Frame, From, Length);
                    break;
                case (byte)T_MESSAGE_ID.RSP_RECORDER_READ_MESSAGE_ID:
                    response = ECMPRecorderReadMessageResponse.CreateFrom(Frame, From, Length);
                    break;
                case (byte)T_MESSAGE_ID.RSP_RECORDER_CAPABILITIES_MESSAGE_ID:
                    response = ECMPRecorderCapabilitiesMessageResponse.CreateFrom(Frame, From, Length);
                    break;
                case (byte)T_MESSAGE_ID.RSP_READ_MESSAGE_ID:
                    response = ECMPReadMessageResponse.CreateFrom(Frame, From, Length);
                    break;
                case (byte)T_MESSAGE_ID.RSP_READ_WITH_TYPE_MESSAGE_ID:
                    response = ECMPReadWithTypeMessageResponse.CreateFrom(Frame, From, Length);
                    break;
                case (byte)T_MESSAGE_ID.RSP_WRITE_MESSAGE_ID:
                    response = ECMPWriteMessageResponse.CreateFrom(Frame, From, Length);
                    break;
                case (byte)T_MESSAGE_ID.RSP_OBJECT_INFO_MESSAGE_ID:
                    response = ECMPObjectInfoMessageResponse.CreateFrom(Frame, From, Length);
                    break;
                case (byte)T_MESSAGE_ID.RSP_GET_NEXT_OBJECTS_MESSAGE_ID:
                    response = ECMPGetNextObjectsMessageResponse.CreateFrom(Frame, From, Length);
                    break;
                case (byte)T_MESSAGE_ID.RSP_FILE_OPEN_MESSAGE_ID:
                    response = ECMPFileOpenMessageResponse.CreateFrom(Frame, From, Length);
                    break;
                case (byte)T_MESSAGE_ID.RSP_FILE_READ_MESSAGE_ID:
                    response = ECMPFileReadMessageResponse.CreateFrom(Frame, From, Length);
                    break;
                case (byte)T_MESSAGE_ID.RSP_FILE_WRITE_MESSAGE_ID:
                    response = ECMPFileWriteMessageResponse.CreateFrom(Frame, From, Length);
                    break;
                case (byte)T_MESSAGE_ID.RSP_FILE_INFO_MESSAGE_ID:
                    response = ECMPFileInfoMessageResponse.CreateFrom(Frame, From, Length);
                    break;
                case (byte)T_MESSAGE_ID.RSP_FILE_CLOSE_MESSAGE_ID:
                    response = ECMPFileCloseMessageResponse.CreateFrom(Frame, From, Length);
                    break;
                case (byte)T_MESSAGE_ID.RSP_FILE_LIST_MESSAGE_ID:
                    response = ECMPFileListMessageResponse.CreateFrom(Frame, From, Length);
                    break;
                case (byte)T_MESSAGE_ID.RSP_FILE_DELETE_MESSAGE_ID:
                    response = ECMPFileDeleteMessageResponse.CreateFrom(Frame, From, Length);
                    break;
                case (byte)T_MESSAGE_ID.RSP_FILE_EXISTS_MESSAGE_ID:
                    response = ECMPFileExistsMessageResponse.CreateFrom(Frame, From, Length);
                    break;
                case (byte)T_MESSAGE_ID.RSP_TUNNEL_FRAME_MESSAGE_ID:
                    response = ECMPTunnelFrameMessageResponse.CreateFrom(Frame, From);
                    break;
                case (byte)T_MESSAGE_ID.RSP_SYNC_INFO_MESSAGE_ID:
                    response = ECMPSyncInfoMessageResponse.CreateFrom(Frame, From);
                    break;
                // Both cyclic link responses share one parser, which is given the id to tell them
                // apart.
                case (byte)T_MESSAGE_ID.RSP_CYCLIC_LINK_MESSAGE_ID:
                case (byte)T_MESSAGE_ID.RSP_CYCLIC_LINK2_MESSAGE_ID:
                    response = ECMPCyclicLinkMessageResponse.CreateFrom(Frame, From, Length, (T_MESSAGE_ID)MessageID);                    
                    break;
                case (byte)T_MESSAGE_ID.RSP_DIAGNOSTIC_MESSAGE_ID:
                    response = ECMPDiagnosticMessageResponse.CreateFrom(Frame, From);
                    break;
                case (byte)T_MESSAGE_ID.RSP_PROGRAM_STATUS_MESSAGE_ID:
                    response = ECMPProgramStatusMessageResponse.CreateFrom(Frame, From);
                    break;
                case (byte)T_MESSAGE_ID.RSP_PROGRAM_CONTROL_MESSAGE_ID:
                    response = ECMPProgramControlMessageResponse.CreateFrom(Frame, From);
                    break;
                case (byte)T_MESSAGE_ID.RSP_ERROR_MESSAGE_ID:
                    response = ECMPErrorMessageResponse.CreateFrom(Frame, From, Length);
                    break;
                default:
                    break;
            }

            // Id, header options and the raw frame are set here rather than in each parser, so
            // every parser returns a response without them.
            if (response != null)
            {
                response.MessageId = (T_MESSAGE_ID)MessageID;
                response.HeaderOptions = headerOptions;

                // Copies only the payload slice, From to From+Length; with zero length
                // ResponseFrame stays null.
                if (Length > 0)
                {
                    response.ResponseFrame = new byte[Length];
                    Buffer.BlockCopy(Frame, From, response.ResponseFrame, 0, Length);
                }
            }

            return response;
        }

        /// <summary>
        /// When the response was received.
        /// </summary>
        public DateTime TimeStamp
        {
            get;
            set;
        }

        #region Status enums


        /// <summary>
        /// Response ids are the request id with the top bit set, so request 19 (0x13) answers as
        /// 0x93. Error (0xFD) has no request partner.
        /// </summary>
        public enum T_MESSAGE_ID
        {
            /// <summary>
            /// Response to identify request.
            /// </summary>
            RSP_IDENTIFY_MESSAGE_ID = 0x80,

            /// <summary>
            /// Response to info request.
            /// </summary>
            RSP_INFO_MESSAGE_ID = 0x81,

            /// <summary>
            /// Response to interrogate request.
            /// </summary>
            RSP_INTERROGATE_MESSAGE_ID = 0x82,

            /// <summary>
            /// Response to drive reset request.
            /// </summary>
            RSP_RESET_MESSAGE_ID = 0x83,

            /// <summary>
            /// Response to test mode request.
            /// </summary>
            RSP_TESTMODE_MESSAGE_ID = 0x85,

            /// <summary>
            /// Response to read object request.
            /// </summary>
            RSP_READ_MESSAGE_ID = 0x90,

            /// <summary>
            /// Response to read object with type request.
            /// </summary>
            RSP_READ_WITH_TYPE_MESSAGE_ID = 0x91,

            /// <summary>
            /// Response to write object request.
            /// </summary>
            RSP_WRITE_MESSAGE_ID = 0x92,

            /// <summary>
            /// Response to object info request.
            /// </summary>
            RSP_OBJECT_INFO_MESSAGE_ID = 0x93,

            /// <summary>
            /// Response to get next object request.
            /// </summary>
            RSP_GET_NEXT_OBJECTS_MESSAGE_ID = 0x94,

            /// <summary>
            /// Response to recorder setup request.
            /// </summary>
            RSP_RECORDER_SETUP_MESSAGE_ID  = 0x95,

            /// <summary>
            /// Response to recorder read request.
            /// </summary>
            RSP_RECORDER_READ_MESSAGE_ID = 0x96,
            
            /// <summary>
            /// Response to recorder capabilities request.
            /// </summary>
            RSP_RECORDER_CAPABILITIES_MESSAGE_ID = 0x97,

            /// <summary>
            /// Response to file open request.
            /// </summary>
            RSP_FILE_OPEN_MESSAGE_ID = 0xA0,

            /// <summary>
            /// Response to file read request.
            /// </summary>
            RSP_FILE_READ_MESSAGE_ID = 0xA1,

            /// <summary>
            /// Response to file write request.
            /// </summary>
            RSP_FILE_WRITE_MESSAGE_ID = 0xA2,

            /// <summary>
            /// Response to file close request.
            /// </summary>
            RSP_FILE_CLOSE_MESSAGE_ID = 0xA3,

            /// <summary>
            /// Response to file information request.
            /// </summary>
            RSP_FILE_INFO_MESSAGE_ID = 0xA4,

            /// <summary>
            /// Response to file delete request.
            /// </summary>
            RSP_FILE_DELETE_MESSAGE_ID = 0xA5,

            /// <summary>
            /// Response to file list request.
            /// </summary>
            RSP_FILE_LIST_MESSAGE_ID = 0xA8,

            /// <summary>
            /// Response to file exists request.
            /// </summary>
            RSP_FILE_EXISTS_MESSAGE_ID = 0xAA,

            /// <summary>
            /// ResponseSync Info Message Id.
            /// </summary>
            RSP_SYNC_INFO_MESSAGE_ID = 0xB0,

            /// <summary>
            /// Response to link command request.
            /// </summary>
            RSP_CYCLIC_LINK_MESSAGE_ID = 0xB1,

            /// <summary>
            /// Response to link command with secondary data request.
            /// </summary>
            RSP_CYCLIC_LINK2_MESSAGE_ID = 0xB3,

            /// <summary>
            /// Response to tunnel frame request.
            /// </summary>
            RSP_TUNNEL_FRAME_MESSAGE_ID = 0xF3,

            /// <summary>
            /// Response to diagnostics data request.
            /// </summary>
            RSP_DIAGNOSTIC_MESSAGE_ID = 0xFE,

            /// <summary>
            /// Response to program control request.
            /// </summary>
            RSP_PROGRAM_CONTROL_MESSAGE_ID = 0xE0,

            /// <summary>
            /// Response to program status request.
            /// </summary>
            RSP_PROGRAM_STATUS_MESSAGE_ID = 0xE1,

            /// <summary>
            /// Response to a request that produced an error.
            /// </summary>
            RSP_ERROR_MESSAGE_ID = 0xFD,
        }
        #endregion


        /// <summary>
        /// The message ID of the response.
        /// </summary>
        public T_MESSAGE_ID MessageId
        {
            get;
            private set;
        }
        
        /// <summary>
        /// Header options of the ECMP message
        /// </summary>
        public HeaderOptions HeaderOptions
        {
            get;
            private set;
        }

        /// <summary>
        /// The full ECMP response frame.
        /// </summary>
        internal byte[] ResponseFrame
        {
            get;
            private set;
        }

        /// <summary>
        /// Protected constructor since only derived ctor can be used
        /// </summary>
        protected ECMPMessageResponseBase()
        {
        }
    }
}
