using System;
using FenveZa.Connection;

namespace FenveZa.CommsServer
{
    /// <summary>
    /// Base of every outgoing message. It supplies the shared timeouts, and each derived class
    /// gives its payload bytes and message id.
    /// </summary>
    public abstract class ECMPMessageRequestBase
    {

        #region ECMP Message IDs
        /// <summary>
        /// Supported ECMP message IDs sent as requests.
        /// </summary>
        public enum T_MESSAGE_ID
        {
            /// <summary>
            /// Identify message request.
            /// </summary>
            REQ_IDENTIFY_MESSAGE_ID = 0,

            /// <summary>
            /// Info message request.
            /// </summary>
            REQ_INFO_MESSAGE_ID = 1,

            /// <summary>
            /// Interrogate request.
            /// </summary>
            REQ_INTERROGATE_MESSAGE_ID = 2,

            /// <summary>
            /// Drive reset request.
            /// </summary>
            REQ_RESET_MESSAGE_ID = 3,

            /// <summary>
            /// Test mode request.
            /// </summary>
            REQ_TESTMODE_MESSAGE_ID = 5,

            /// <summary>
            /// Read Object message request.
            /// </summary>
            REQ_READ_MESSAGE_ID = 16,

            /// <summary>
            /// Read Object with type message request.
            /// </summary>
            REQ_READ_WITH_TYPE_MESSAGE_ID = 17,

            /// <summary>
            /// Write Object message request.
            /// </summary>
            REQ_WRITE_MESSAGE_ID = 18,

            /// <summary>
            /// Object info request.
            /// </summary>
            REQ_OBJECT_INFO_MESSAGE_ID = 19,

            /// <summary>
            /// Get next object request.
            /// </summary>
            REQ_GET_NEXT_OBJECTS_MESSAGE_ID = 20,

            /// <summary>
            /// Recorder setup request.
            /// </summary>
            REQ_RECORDER_SETUP_MESSAGE_ID = 21,

            /// <summary>
            /// Recorder read request.
            /// </summary>
            REQ_RECORDER_READ_MESSAGE_ID = 22,

            /// <summary>
            /// Recorder capabilities request.
            /// </summary>
            REQ_RECORDER_CAPABILITIES_MESSAGE_ID = 23,

            /// <summary>
            /// File open request.
            /// </summary>
            REQ_FILE_OPEN_MESSAGE_ID = 32,

            /// <summary>
            /// File read request.
            /// </summary>
            REQ_FILE_READ_MESSAGE_ID = 33,

            /// <summary>
            /// File write request.
            /// </summary>
            REQ_FILE_WRITE_MESSAGE_ID = 34,

            /// <summary>
            /// File close request.
            /// </summary>
            REQ_FILE_CLOSE_MESSAGE_ID = 35,

            /// <summary>
            /// File information request.
            /// </summary>
            REQ_FILE_INFO_MESSAGE_ID = 36,

            /// <summary>
            /// File delete request.
            /// </summary>
            REQ_FILE_DELETE_MESSAGE_ID = 37,

            /// <summary>
            /// File list request.
            /// </summary>
            REQ_FILE_LIST_MESSAGE_ID = 40,

            /// <summary>
            /// File exists request.
            /// </summary>
            REQ_FILE_EXISTS_MESSAGE_ID = 42,

            /// <summary>
            /// Sync information request.
            /// </summary>
            REQ_SYNC_INFO_ID = 48,

            /// <summary>
            /// Provider link command request.
            /// </summary>
            REQ_CYCLIC_LINK_ID = 49,

            /// <summary>
            /// Provider link command with secondary data request.
            /// </summary>
            REQ_CYCLIC_LINK2_ID = 51,

            /// <summary>
            /// Program Execution Control.
            /// </summary>
            REQ_PROGRAM_CONTROL = 96,

            /// <summary>
            /// Program Execution Status.
            /// </summary>
            REQ_PROGRAM_STATUS = 97,

            /// <summary>
            /// Tunnel frame request.
            /// </summary>
            REQ_TUNNEL_FRAME_MESSAGE_ID = 115,
            
            /// <summary>
            /// Diagnostic data request.
            /// </summary>
            REQ_DIAGNOSTIC_MESSAGE_ID = 126
        }
        #endregion

        /// <summary>
        /// The timeouts are static, so one setting applies to every request in the process.
        /// </summary>
        private static CommunicationsTimeouts mTimeouts = new CommunicationsTimeouts();

        /// <summary>
        /// A null argument is ignored, so mTimeouts is never null through this path and the last
        /// non-null value is kept.
        /// </summary>
        public static void SetTimeouts(CommunicationsTimeouts TheTimeouts)
        {
            if (TheTimeouts != null)
            {
                mTimeouts = TheTimeouts;
            }
        }

        public static CommunicationsTimeouts Timeouts()
        {
            return mTimeouts;
        }

        protected ECMPMessageRequestBase()
        {
        }
    
        #region Interface to derived classes

        /// <summary>
        /// Order of precedence: a positive per-request override first, then the shared default; 500
        /// ms is used only if the shared timeouts are somehow null.
        /// </summary>
        public virtual int TimeoutMs()
        {
            // Zero or a negative value means no override.
            if (OverridingTimeout > 0)
            {
                return OverridingTimeout;
            }

            if (mTimeouts != null)
            {
                return mTimeouts.DefaultTimeout;
            }
            else
            {
                return 500;
            }
        }

        /// <summary>
        /// Set per request to replace the shared default; it only counts when greater than zero.
        /// </summary>
        public int OverridingTimeout { get; set; }

        /// <summary>
        /// Delay after sending, taken from the shared timeouts; 0 if none are set.
        /// </summary>
        public virtual int PostTxDelayMs()
        {
            if (mTimeouts != null)
            {
                return mTimeouts.PostMessageDelay;
            }
            return 0;
        }

        internal abstract byte[] ToBytes();

        /// <summary>
        /// Packaged meessage ID.
        /// </summary>
        /// <returns>Packaged message ID.</returns>
        public abstract T_MESSAGE_ID MessageID();
        #endregion

        /// <summary>
        /// Rebuilds a user request from its encoded bytes, advancing from past what was read.
        /// Message ids not listed, identify and info among them, return null. Only the second
        /// cyclic link id is handled here.
        /// </summary>
        internal static ECMPUserRequest UserRequestFromBytes(T_MESSAGE_ID messageId, byte[] b, ref int from)
        {
            switch (messageId)
            {
                case T_MESSAGE_ID.REQ_READ_MESSAGE_ID:
                    return ECMPReadMessageRequest.UserRequestFromBytes(b, ref from);

                case T_MESSAGE_ID.REQ_RECORDER_READ_MESSAGE_ID:
                    return ECMPRecorderReadMessageRequest.UserRequestFromBytes(b, ref from);

                case T_MESSAGE_ID.REQ_RECORDER_SETUP_MESSAGE_ID:
                    return ECMPRecorderSetupMessageRequest.UserRequestFromBytes(b, ref from);

                case T_MESSAGE_ID.REQ_RECORDER_CAPABILITIES_MESSAGE_ID:
                    return ECMPRecorderCapabilitiesMessageRequest.UserRequestFromBytes(b, ref from);

                case T_MESSAGE_ID.REQ_READ_WITH_TYPE_MESSAGE_ID:
                    return ECMPReadWithTypeMessageRequest.UserRequestFromBytes(b, ref from);

                case T_MESSAGE_ID.REQ_WRITE_MESSAGE_ID:
                    return ECMPWriteMessageRequest.UserRequestFromBytes(b, ref from);

                case T_MESSAGE_ID.REQ_RESET_MESSAGE_ID:
                    return ECMPResetMessageRequest.UserRequestFromBytes(b, ref from);

                case T_MESSAGE_ID.REQ_CYCLIC_LINK2_ID:
                    return ECMPCyclicLinkRequestBase.UserRequestFromBytes(messageId, b, ref from);

                case T_MESSAGE_ID.REQ_SYNC_INFO_ID:
                    return ECMPSyncInfoRequest.FromBytes(b, ref from);

                case T_MESSAGE_ID.REQ_PROGRAM_CONTROL:
                    return ECMPProgramControlRequest.FromBytes(b, ref from);

                case T_MESSAGE_ID.REQ_PROGRAM_STATUS:
                    return ECMPProgramStatusRequest.FromBytes(b, ref from);
            }

            return null;
        }
    }
}
