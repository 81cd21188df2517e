using System.ComponentModel;

// ReSharper disable once CheckNamespace
namespace FenveZa.Connection
{
    /// <summary>
    /// A set of values for various communication timeouts, in milliseconds
    /// </summary>
    public class CommunicationsTimeouts
    {
        /// <summary>
        /// Values used as initial values for the members of <see cref="CommunicationsTimeouts"/>
        /// </summary>
        public struct DefaultTimeouts
        {
            /// <summary>
            /// These are static and writable rather than const, and the constructor reads them, so
            /// changing one affects every CommunicationsTimeouts created after the change.
            /// </summary>
            public static int DefaultTimeout = 500;
            public static int FileCreateTimeout = 2000;
            public static int FileReadTimeout  = 1000;
            public static int FileWriteTimeout = 1000;
            public static int FileCloseTimeout = 1000;
            public static int FileDeleteTimeout = 2000;
            public static int PostFileWriteDelay = 1500;
            public static int IdentifyTimeout = 500;

            // Delay applied after a tunnel message sending process has completed.  If this parameter
            // is set to 0, then it is NOT used and no delay is applied.  This is intended for Ethernet
            // applications, where the ethernet converter requires the delay between messages, but 
            // if a delay were used with a slower RS232 connection.  If the delay is not used (i.e. set to 
            // 0) then port message queue performance is far better as the message processing can immediately
            // take the next message from the queue.
            public static int PostMessageDelay = 0;

            public static int PostResetDelay = 500;
            public static int FailOneHoldOffMs = 2000;
            public static int FailTwoHoldOffMs  = 10000;

            public static int TunnelMessageTimeout = 500;
            public static int TunnelNodeResettingDelay = 10000;
        }

        /// <summary>
        /// These values repeat the DefaultTimeouts starting values but are fixed at compile time,
        /// so they do not follow later changes to the static fields.
        /// </summary>
        public enum T_TIMEOUT_CONSTANTS
        {
            DEFAULT_TIMEOUT = 500,
            DEFAULT_FILE_CREATE_TIMEOUT = 2000,
            DEFAULT_FILE_DELETE_TIMEOUT = 2000,
            DEFAULT_FILE_READ_TIMEOUT   = 1000,
            DEFAULT_FILE_WRITE_TIMEOUT  = 1000,
            DEFAULT_FILE_CLOSE_TIMEOUT  = 1000,
            DEFAULT_POST_FILE_WRITE_DELAY = 1500,
            DEFAULT_IDENTIFY_TIMEOUT = 500,
            DEFAULT_POST_MESSAGE_DELAY = 0,
            DEFAULT_POST_RESET_DELAY = 500,
            DEFAULT_FAIL_ONE_HOLD_OFF = 2000,
            DEFAULT_FAIL_TWO_HOLD_OFF = 10000,
            DEFAULT_NUMBER_OF_RETRIES = 0,
            DEFAULT_INTER_RETRY_PERIOD = 2,
            DEFAULT_TUNNEL_MESSAGE_TIMEOUT = 500,
            DEFAULT_TUNNEL_NODE_RESETTING_DELAY = 10000
        }

        /// <summary>
        /// This is the lower bound ExtendTimeouts applies after adding a negative amount.
        /// </summary>
        private const int MinimumTimeout = 50;
        
        /// <summary>
        /// Retry count and inter-retry period stay 0 until LoadCommsUserSettings is called, so
        /// until then each Total* value equals its base timeout.
        /// </summary>
        public CommunicationsTimeouts()
        {
            this.DefaultTimeout = DefaultTimeouts.DefaultTimeout;
            this.FileDeleteTimeout = DefaultTimeouts.FileDeleteTimeout;
            this.FileCreateTimeout = DefaultTimeouts.FileCreateTimeout;
            this.PostFileWriteDelay = DefaultTimeouts.PostFileWriteDelay;
            this.FileReadTimeout = DefaultTimeouts.FileReadTimeout;
            this.FileWriteTimeout = DefaultTimeouts.FileWriteTimeout;
            this.FileCloseTimeout = DefaultTimeouts.FileCloseTimeout;
            this.IdentifyTimeout = DefaultTimeouts.IdentifyTimeout;
            this.PostMessageDelay = DefaultTimeouts.PostMessageDelay;
            this.PostResetDelay = DefaultTimeouts.PostResetDelay;
            this.FailOneHoldOffMs = DefaultTimeouts.FailOneHoldOffMs;
            this.FailTwoHoldOffMs = DefaultTimeouts.FailTwoHoldOffMs;

            this.TunnelMessageTimeout = DefaultTimeouts.TunnelMessageTimeout;
            this.TunnelNodeResettingDelay = DefaultTimeouts.TunnelNodeResettingDelay;
        }

        /// <summary>
        /// Retry count and inter-retry period are not copied, so the copy's Total* values equal its
        /// base timeouts until LoadCommsUserSettings is called on it.
        /// </summary>
        public CommunicationsTimeouts(CommunicationsTimeouts other)
        {
            this.DefaultTimeout = other.DefaultTimeout;
            this.FileDeleteTimeout = other.FileDeleteTimeout;
            this.FileCreateTimeout = other.FileCreateTimeout;
            this.PostFileWriteDelay = other.PostFileWriteDelay;
            this.FileReadTimeout = other.FileReadTimeout;
            this.FileWriteTimeout = other.FileWriteTimeout;
            this.FileCloseTimeout = other.FileCloseTimeout;
            this.IdentifyTimeout = other.IdentifyTimeout;
            this.PostMessageDelay = other.PostMessageDelay;
            this.PostResetDelay = other.PostResetDelay;
            this.FailOneHoldOffMs = other.FailOneHoldOffMs;
            this.FailTwoHoldOffMs = other.FailTwoHoldOffMs;

            this.TunnelMessageTimeout = other.TunnelMessageTimeout;
            this.TunnelNodeResettingDelay = other.TunnelNodeResettingDelay;
        }

        /// <summary>
        /// A new instance is built on every call, so callers can change it without affecting anyone
        /// else.
        /// </summary>
        public static CommunicationsTimeouts Default
        {
            get { return new CommunicationsTimeouts(); }
        }

        /// <summary>
        /// This starts from the current static defaults and lengthens only create, close, write and
        /// delete; the read timeout and delays keep their defaults.
        /// </summary>
        public static CommunicationsTimeouts ForProgramming
        {
            get
            {
                return new CommunicationsTimeouts
                {
                    FileCreateTimeout = 15000,
                    FileCloseTimeout = 15000,
                    FileWriteTimeout = 10000,
                    FileDeleteTimeout = 15000
                };
            }
        }

        /// <summary>
        /// Gets the timeout value to be used as the internal timeout in <see cref="FenveZa.Connection.IConnection.DoMessageTransacted(CommsMessage)"/>
        /// </summary>
        /// <param name="timeout">timeout value</param>
        /// <returns>timeout value to be used as internal value.</returns>
        private int GetInternalTimeoutValue(int timeout)
        {
            // The first try plus one extra timeout and gap per retry. For example, a 500 ms
            // timeout with 3 retries and a 2 ms gap gives 500 + (2 + 500) * 3 = 2006. With 0
            // retries the timeout is returned unchanged.
            return timeout + (this.InterRetryPeriod + timeout) * this.NumberOfRetries;
        }


        /// <summary>
        /// General comms timeout in milliseconds
        /// </summary>
        [Description("The default timeout for general comms (ms)")]
        public int DefaultTimeout { get; set; }

        public int TotalDefaultTimeout
        {
            get { return GetInternalTimeoutValue(this.DefaultTimeout); }
        }


        /// <summary>
        /// The timeout to be used when asking for a device's identify data during node discovery.
        /// </summary>
        [Description("The timeout to be used when asking for a device's identity during node discovery. (ms).")]
        public int IdentifyTimeout { get; set; }

        public int TotalIdentifyTimeout
        {
            get { return GetInternalTimeoutValue(this.IdentifyTimeout); }
        }


        /// <summary>
        /// The timeout to be used when creating a file 
        /// </summary>
        [Description("The timeout to be used when creating a file (ms).")]
        public int FileCreateTimeout { get; set; }

        public int TotalFileCreateTimeout
        {
            get { return GetInternalTimeoutValue(this.FileCreateTimeout); }
        }

        /// <summary>
        /// The timeout to be used when reading a fragment of a file
        /// </summary>
        [Description("The timeout to be used when reading a fragment of a file (ms).")]
        public int FileReadTimeout { get; set; }

        public int TotalFileReadTimeout
        {
            get { return GetInternalTimeoutValue(this.FileReadTimeout); }
        }

        /// <summary>
        /// The timeout to be used when writing a file
        /// </summary>
        [Description("The timeout to be used when writing a file (ms).")]
        public int FileWriteTimeout { get; set; }

        public int TotalFileWriteTimeout
        {
            get { return GetInternalTimeoutValue(this.FileWriteTimeout); }
        }

        /// <summary>
        /// The timeout to be used when closing a file
        /// </summary>
        [Description("The timeout to be used when closing a file (ms).")]
        public int FileCloseTimeout { get; set; }

        /// <summary>
        /// The timeout to be used when deleting a file
        /// </summary>
        [Description("The timeout to be used when deleting a file (ms).")]
        public int FileDeleteTimeout { get; set; }

        public int TotalFileDeleteTimeout
        {
            get { return GetInternalTimeoutValue(this.FileDeleteTimeout); }
        }


        /// <summary>
        /// This shares storage with PostFileWriteDelay, so setting either one changes both.
        /// </summary>
        [Description("A delay applied after creating and successfully closing a file (ms).")]
        [System.Obsolete("Use PostFileWriteDelay property.")]
        public int PostFileWriteTimeout
        {
            get { return PostFileWriteDelay; }
            set { PostFileWriteDelay = value; }
        }

        /// <summary>
        /// A delay applied after creating and successfully closing a file
        /// </summary>
        [Description("A delay applied after creating and successfully closing a file (ms).")]
        public int PostFileWriteDelay { get; set; }

        /// <summary>
        /// The number of milliseconds to hold off comms after the first comms failure to a node.
        /// </summary>
        [Description("The number of milliseconds to hold off comms after the first comms failure to a node.")]
        public int FailOneHoldOffMs { get; set; }

        /// <summary>
        /// The number of milliseconds to hold off comms after the second comms failure to a node.
        /// </summary>
        [Description("The number of milliseconds to hold off comms after the second comms failure to a node.")]
        public int FailTwoHoldOffMs { get; set; }




        [Description("The delay for which a port message queue is to be paused after normal message transmission (ms).")]
        public int PostMessageDelay { get; set; }

        [Description("he delay for which a port message queue is to be paused after a reset message transmission (ms).")]
        public int PostResetDelay { get; set; }

        /// <summary>
        /// Timeout to be used after a node using tunnel messages has indicated in a response that it is resetting.
        /// </summary>
        [Description("The timeout to be used after a node using tunnel messages has indicated in a response that it is resetting.")]
        public int TunnelNodeResettingDelay { get; set; }
        



        /// <summary>
        /// These values feed every Total* property. They are not range-checked, so a negative value
        /// passes straight into GetInternalTimeoutValue.
        /// </summary>
        public void LoadCommsUserSettings(int numRetries, int interRetryPeriod)
        {
            NumberOfRetries = numRetries;
            InterRetryPeriod = interRetryPeriod;
        }

        [Description("Number of retries internally within the comms server (ms).")]
        public int NumberOfRetries { get; private set; }

        [Description("Period between retries internally within the comms server (ms).")]
        public int InterRetryPeriod { get; private set; }


        /// <summary>
        /// Timeout to be used for tunnel frame messages.
        /// </summary>
        [Description("Timeout to be used for tunnel frame messages.")]
        public int TunnelMessageTimeout { get; set; }


        /// <summary>
        /// Adds a value to all the timeouts
        /// - note that the <see cref="IdentifyTimeout"/> is always
        /// set to be greater than or equal to the <see cref="TunnelMessageTimeout"/> as this is the timeout
        /// used for tunnel messages during node discovery
        /// </summary>
        /// <param name="ms"></param>
        public void ExtendTimeouts(int ms)
        {
            // ms may be negative to shorten timeouts. FileDeleteTimeout, PostFileWriteDelay, the
            // hold-offs and the post-message and post-reset delays are not changed.
            this.DefaultTimeout += ms;
            this.FileCreateTimeout += ms;
            this.FileReadTimeout += ms;
            this.FileWriteTimeout += ms;
            this.FileCloseTimeout += ms;
            this.IdentifyTimeout += ms;
            this.TunnelMessageTimeout += ms;

            // The floor is applied after the addition. For example, 500 + (-480) = 20 gives 50.
            if(this.DefaultTimeout < MinimumTimeout) { this.DefaultTimeout = MinimumTimeout; }
            if (this.FileCreateTimeout < MinimumTimeout) { this.FileCreateTimeout = MinimumTimeout; }
            if (this.FileReadTimeout < MinimumTimeout) { this.FileReadTimeout = MinimumTimeout; }
            if (this.FileWriteTimeout < MinimumTimeout) { this.FileWriteTimeout = MinimumTimeout; }
            if (this.FileCloseTimeout < MinimumTimeout) { this.FileCloseTimeout = MinimumTimeout; }
            if (this.IdentifyTimeout < MinimumTimeout) { this.IdentifyTimeout = MinimumTimeout; }
            // This must follow the IdentifyTimeout floor. TunnelMessageTimeout itself has no
            // floor, so if it drops below 50, IdentifyTimeout stays at 50.
            if (this.IdentifyTimeout < this.TunnelMessageTimeout) { this.IdentifyTimeout = this.TunnelMessageTimeout; }
        }
    }

}
