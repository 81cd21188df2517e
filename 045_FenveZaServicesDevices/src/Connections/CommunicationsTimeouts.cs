namespace FenveZa.Services.Devices.Connections
{
    /// <summary>
    /// Timing settings for drive communication, all in milliseconds. Each property starts at its
    /// TimeoutConstants default and can be changed afterwards, with no range check.
    /// </summary>
    public class CommunicationsTimeouts
    {
        /// <summary>
        /// These enum values are the default millisecond counts. They are read only through an int
        /// cast, so each number must fit in an int.
        /// </summary>
        public enum TimeoutConstants
        {
            DefaultTimeout = 400, // 400 ms
            /// <summary>
            /// The 2000 ms default is larger than the 400 ms plus 1600 ms of steps that the comment
            /// describes.
            /// </summary>
            DefaultFileCreation = 2000, // 400ms plus 100 ms per step (to a 1600ms) for filesystem creation result transmission
            DefaultFileDelete = 2000, // 400ms plus 100 ms per step (to a 1600ms) for filesystem delete result transmission
            DefaultFileWrite = 500, // 400 ms plus 100 ms per step for filesystem write transmission
            DefaultPostFileWrite = 1500, // Additional time after the writes to complete all processing for large payloads
            DefaultIdentify = 200,
            /// <summary>
            /// Zero means no pause is inserted between consecutive messages by default.
            /// </summary>
            DefaultPostMessageDelay = 0, // delay between consecutive messages allowed to be overridden if needed
            DefaultPostResetDelay = 500,
            DefaultFailOneHoldOff = 2000, // 2 seconds
            DefaultFailTwoHoldOff = 10000, // 10 seconds
        };

        /// <summary>
        /// Hold-off after one failure, 2000 ms by default. The two-failure hold-off defaults to
        /// 10000 ms.
        /// </summary>
        public int FailOneHoldOffMs { get; set; }

        public int FailTwoHoldOffMs { get; set; }

        public int DefaultTimeout { get; set; }

        public int FileCreateTimeout { get; set; }

        public int FileWriteTimeout { get; set; }

        public int PostFileWriteTimeout { get; set; }

        public int FileDeleteTimeout { get; set; }

        public int IdentifyTimeout { get; set; }

        public int PostMessageDelay { get; set; }

        public int PostResetDelay { get; set; }

        public CommunicationsTimeouts()
        {
            DefaultTimeout = (int)TimeoutConstants.DefaultTimeout;
            FileDeleteTimeout = (int)TimeoutConstants.DefaultFileDelete;
            FileCreateTimeout = (int)TimeoutConstants.DefaultFileCreation;
            PostFileWriteTimeout = (int)TimeoutConstants.DefaultPostFileWrite;
            FileWriteTimeout = (int)TimeoutConstants.DefaultFileWrite;
            IdentifyTimeout = (int)TimeoutConstants.DefaultIdentify;
            PostMessageDelay = (int)TimeoutConstants.DefaultPostMessageDelay;
            PostResetDelay = (int)TimeoutConstants.DefaultPostResetDelay;
            FailOneHoldOffMs = (int)TimeoutConstants.DefaultFailOneHoldOff;
            FailTwoHoldOffMs = (int)TimeoutConstants.DefaultFailTwoHoldOff;
        }
    }
}
