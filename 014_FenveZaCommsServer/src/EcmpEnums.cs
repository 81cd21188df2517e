namespace FenveZa.CommsServer
{
    // The eCMP status, mode and attribute codes the message classes in this assembly read and write.
    // Status codes that travel in a frame are signed bytes: OK and the OK_ variants are zero or
    // positive, failures negative (the response classes test "(int)status >= 0").
    // The parameter access codes follow FenveZa.Comms.ParameterAccessStatus, which mirrors them.

    /// <summary>First byte of an eCMP frame: network addressing, or bus addressing followed by the slot.</summary>
    public enum T_ECMP_ADDRESSING_SCHEME
    {
        ADDRESS_SCHEME_NETWORK = 0,
        ADDRESS_SCHEME_BUS = 3,
    }

    /// <summary>Addressing byte of an SML section: the intercepted node, or the default route.</summary>
    public enum T_ADDRESSING_SCHEME
    {
        INTERCEPT = 1,
        DEFAULT_ROUTE = 2,
    }

    /// <summary>Message type byte of an eCMP header.</summary>
    public enum T_ECMP_MESSAGE_TYPE
    {
        MESSAGE_TYPE_REQUEST = 0,
    }

    /// <summary>Result of a comms call (registration, start, transmit).</summary>
    public enum T_STATUS
    {
        OK = 0,
        SUCCESS = OK,
        CONNECTED = OK,
        FAILED = -1,
        FAILED_TO_REGISTER = -2,
        FAILED_NOT_REGISTERED = -3,
        FAILED_INVALID_REQUEST = -4,
        // Name part 123 uses.
        STATUS_SUCCESS = OK,
        // Names the connection manager (041) uses.
        STATUS_OK = OK,
        RUN_OK = OK,
        // Name the discovery parts (015 EthernetAddressUpdater, 047) use.
        E_NO_ERROR = OK,
        // Name the discovery service (047) starts a status with before a monitor is added.
        STATUS_DATALOOP_USER_ERROR = -5,
        // Names the EtherCAT object viewer and PDO mapping view (063, 069) use.
        CS_OK = OK,
        E_OK = OK,
    }

    /// <summary>Outcome of one request/response exchange.</summary>
    public enum T_RESPONSE_STATUS
    {
        OK = 0,
        SUCCESS = OK,
        COMMS_OK = OK,
        RESPONSE_RECEIVED = OK,
        Success = OK,
        // Names part 123 uses; the values not above are chosen clear of the others.
        RESPONSE_OK = OK,
        RESPONSE_WARNING = 2,
        RESP_FAILED = FAILED_TO_TRANSMIT,
        RESPONSE_FAILED = FAILED_FILE_ERROR_RESPONSE,
        RESP_TIMEOUT = RESPONSE_TIMED_OUT,
        RESP_ERROR = FAILED_INVALID_REQUEST,
        InvalidResponse = FAILED_UNEXPECTED_RESPONSE,
        DeviceError = -13,
        NoData = -14,
        FileNotFound = -15,
        // Name part 042 uses: a response came but is not the one asked for.
        RESPONSE_RECEIVED_ERROR = FAILED_UNEXPECTED_RESPONSE,
        // Names the connection manager (041) uses.
        STATUS_OK = OK,
        STATUS_ERROR_TIMEOUT = RESPONSE_TIMED_OUT,
        RequestTimedOut = RESPONSE_TIMED_OUT,
        ERR_RESPONSE_TIMEOUT = RESPONSE_TIMED_OUT,
        STATUS_ERROR_RESPONSE = FAILED_UNEXPECTED_RESPONSE,
        ERR_PROCESS_NOT_STARTED = FAILED_TO_TRANSMIT,
        ERR_REQUEST_STRUCTURE = FAILED_INVALID_REQUEST,
        OK_CLOSED = 1,
        FAILED_TO_TRANSMIT = -1,
        RESPONSE_TIMED_OUT = -2,
        FAILED_UNEXPECTED_RESPONSE = -3,
        FAILED_INVALID_REQUEST = -4,
        FAILED_UNRECOGNISED_TRANSMIT_REQUEST = -5,
        FAILED_CANCELLED = -6,
        FAILED_FILE_ERROR_RESPONSE = -7,
        FAILED_FILE_NOT_OPENED = -8,
        FAILED_TO_CLOSE_FILE = -9,
        FAILED_TO_DELETE_FILE = -10,
        FAILED_FILE_UNABLE_TO_READ_FROM_DISK = -11,
        FAILED_UNABLE_TO_WRITE_DISK_FILE = -12,
        // Names 015's EthernetAddressUpdater uses: no answer (yet), and an answer still to come.
        NO_RESPONSE = RESPONSE_TIMED_OUT,
        PENDING_RESPONSE = 3,
        // Name the scope (039) uses: the link to the drive was lost (value chosen clear of the others).
        RESPONSE_LOST_CONNECTION = -16,
        // Names the discovery service (047) uses.
        rsSuccess = OK,
        rsStatusTimeout = RESPONSE_TIMED_OUT,
        E_NOT_CONNECTED = RESPONSE_LOST_CONNECTION,
        // File failures the firmware transfer (FenveZa.Virgo.Drive.FirmwareTransfer) tells apart (values chosen).
        STATUS_WRONG_DATA_TYPE = -17,
        STATUS_FILE_WRONG_FILTER = -18,
        // Name the EtherCAT PDO mapping view (069) uses.
        E_OK = OK,
    }

    /// <summary>Status of a parameter access, as a drive sends it (signed byte).</summary>
    public enum T_PARAMETER_ACCESS_STATUS
    {
        OK = 0,
        OK_CONVERTED = 1,
        OK_CLAMPED = 2,
        TIMEOUT = -2,
        FAIL_ACCESS_DENIED = -3,
        FAIL_DOES_NOT_EXIST = -4,
        FAIL_READ = -6,
        BUSY = -14,
        // Names the engineering tools (020) use; the values not above follow ParameterAccessStatus.
        OKAY = OK,
        DOES_NOT_EXIST_ERROR = FAIL_DOES_NOT_EXIST,
        RESPONSE_NOT_READABLE_ERROR = -8,
        READONLY_ERROR = -9,
        OVERRANGE_ERROR = -10,
        // Names the connection manager (041) uses.
        GOOD = OK,
        BAD_TIMEOUT = TIMEOUT,
        BAD_ERROR_RESPONSE = FAIL_READ,
        // Names the scope (039) uses for a read's overall status; a drive gives the first
        // parameter's status there. PARTIALLY_OK's value is chosen clear of the others.
        ACCESS_OK = OK,
        ACCESS_PARTIALLY_OK = 3,
        ACCESS_NOT_OK = FAIL_DOES_NOT_EXIST,
        // Names the EtherCAT object viewer (063) tells an object the drive lacks and a comms failure by.
        PA_NOT_SUPPORTED = FAIL_DOES_NOT_EXIST,
        PA_COMMS_ERROR = TIMEOUT,
    }

    /// <summary>How a parameter is addressed in a read or write request.</summary>
    public enum T_PARAMETER_ADDRESSING_SCHEME
    {
        NULL = 0,
        OLD_MENU_PARAMETER = 1,
        STANDARD = 2,
        SLOT_SPECIFIC = 3,
        PARAMETER_BLOCK = 4,
        PARAMETER_BLOCK_ELEMENT = 5,
        VARIABLE = 6,
        CANOPEN_OD = 7,
        // Name the EtherCAT object viewer (063) addresses dictionary objects by.
        PAR_ADDR_CANOPEN = CANOPEN_OD,
    }

    public enum T_PARAMETER_RECORDER_STATUS
    {
        OK = 0,
        OK_FALLBACK = 1,
    }

    /// <summary>File status as a drive sends it (signed byte).</summary>
    public enum T_FILE_STATUS
    {
        OK = 0,
        OK_MORE_DATA = 1,
        OK_EOF = 2,
        FAIL_FILE_NOT_FOUND = -1,
        FAIL_BLOCKED = -2,
        FAIL_CRC = -3,
        FAIL_LENGTH = -4,
        FAIL_NO_DATA = -5,
        FAIL_INVALID_STATE = -6,
        FAIL_WRITE_ONLY = -7,
        FAIL_TIMEOUT = -8,
        FAIL_CANCELLED = -9,
        FAIL_UNINITIALIZED = -10,
        // Names part 123 uses.
        FILE_ACCEPTED = OK,
        Complete = OK,
        // A safety module's answers to a file write (the safety views, FenveZa.Virgo.Views.Options.SafetyViews; values chosen):
        // the identity or session is wrong, no drive is connected, the request is refused, any other failure.
        FS_ID_SESSION_INCORRECT = -11,
        FS_NO_DRIVE_CONNECTED = -12,
        FS_INCORRECT_REQUEST = -13,
        FS_ERROR = -14
    }

    /// <summary>File open mode (low nibble of the access mode byte).</summary>
    public enum T_FILE_MODE
    {
        READ = 0,
        CREATE = 1,
        INFO = 2,
        CREATE_DIRECTORY = 3,
    }

    public enum T_FILE_ATTRIBUTE_TYPE
    {
        FILE_LENGTH = 0,
        ATTRIB = 1,
        CDATE = 2,
        MDATE = 3,
        CRC32 = 4,
        INTEGRITY = 5,
    }

    /// <summary>Which item an object info request asks for.</summary>
    public enum T_INFO_TYPE
    {
        DATA_TYPE = 0,
        MIN_VALUE = 1,
        MAX_VALUE = 2,
        PARAM_FORMAT = 3,
        UNITS = 4,
        MIN_IN_MENU = 5,
        MAX_IN_MENU = 6,
        FIRST_MENU = 7,
        LAST_MENU = 8,
        MENU_CUSTOMISATION_INFO = 9,
        DATABASE_VERSION_INFO = 10,
        OBJECT_NAME = 11,
        // Names part 123 uses.
        OI_T_DATATYPE = DATA_TYPE,
        OI_T_PARAM_VALUE_MINIMUM = MIN_VALUE,
        OI_T_PARAM_VALUE_MAXIMUM = MAX_VALUE,
        OI_T_PARAMETER_FORMAT = PARAM_FORMAT,
        OI_T_MIN_PARAMETER_IN_MENU = MIN_IN_MENU,
        OI_T_MAX_PARAMETER_IN_MENU = MAX_IN_MENU,
        OI_T_MIN_MENU = FIRST_MENU,
        OI_T_MAX_MENU = LAST_MENU,
        // Names the engineering tools (020) use.
        MENU_PARAM_MIN = MIN_IN_MENU,
        MENU_PARAM_MAX = MAX_IN_MENU,
        PARAMETER_FORMAT = PARAM_FORMAT,
        MIN_VAL = MIN_VALUE,
        MAX_VAL = MAX_VALUE,
        CORE_DATABASE_VERSION = DATABASE_VERSION_INFO,
        // Names the connection manager (041) uses.
        DataBaseStatus = DATABASE_VERSION_INFO,
        MENU_ATTRIBUTE_DATA = MENU_CUSTOMISATION_INFO,
    }

    public enum T_IDENTIFY_CATEGORY
    {
        DRIVE = 0,
        Drive = DRIVE,
        OPTION_MODULE = 1,
        CANOPEN_PROFILE = 2,
        // Name the connection manager (041) uses.
        INFORMATION_CAT_OPTION = OPTION_MODULE,
    }

    public enum T_IDENTIFY_ATTRIBUTE
    {
        SERIAL_NUMBER = 0,
        DEVICE_NAME = 1,
        PRODUCT_FAMILY = 2,
        COLOUR_CODES = 3,
        MANUFACTURERS_NAME = 4,
        PRODUCT_MODEL = 5,
        DATE_CODE = 6,
        VERSION_SUMMARY = 7,
        // Names the connection manager (041) asks for; it keeps DriveType as the manufacturer and OptionName as the name.
        Serial_Num = SERIAL_NUMBER,
        OptionName = DEVICE_NAME,
        ProductName = PRODUCT_FAMILY,
        DriveType = MANUFACTURERS_NAME,
        Model = PRODUCT_MODEL,
        UserAppDate = DATE_CODE,
        Version = VERSION_SUMMARY,
        // Name 015's EthernetAddressUpdater uses for the identify it pings a drive with.
        ELECTRONIC_IDENTIFICATION_NUMBER = SERIAL_NUMBER,
        // Names the discovery service (047) uses: the drive name, and the unique id it pings with.
        attTITLE = DEVICE_NAME,
        tiaGetUniqueID = SERIAL_NUMBER,
        // The attribute the firmware transfer (FenveZa.Virgo.Drive.FirmwareTransfer) asks for to check a drive answers (value chosen).
        IDENTIFY_ATTRIBUTE_TYPE = 8,
    }

    public enum T_CYCLIC_LINK_MODE
    {
        CREATE = 0,
        DELETE = 1,
        EDIT = 2,
        EXIST = 3,
        FINALISE = 4,
        GET = 5,
        SET = 6,
        GET_MAPPINGS = 7,
        INFO = 8,
        LIST = 9,
    }

    public enum T_CYCLIC_LINK_STATUS
    {
    }

    public enum T_CYCLIC_LINK_STATE
    {
    }

    public enum T_CYCLIC_LINK_EXISTENCE_STATE
    {
    }

    public enum T_CYCLIC_LINK_LINK_DIRECTION
    {
        RECEIVING = 0,
        TRANSMITTING = 1,
        SYNC_RX = 2,
        SYNC_TX = 3,
    }

    public enum T_CYCLIC_LINK_LIST_TYPE
    {
        INCLUDE_RX = 1,
        INCLUDE_TX = 2,
    }

    public enum T_CYCLIC_LINK_TIMEOUT_ACTION
    {
    }

    public enum T_CYCLIC_LINK_LATE_DATA_ACTION
    {
    }

    public enum T_CYCLIC_LINK_ATTRIBUTE
    {
        STATE = 0,
        LINK_DIRECTION,
        SYNCHRONISED,
        MAX_MAPPINGS,
        NUMBER_OF_MAPPINGS,
        MAX_RX_LINKS,
        MAX_TX_LINKS,
        MAX_MAPPINGS_PER_LINK,
        MAX_SYNC_RX_LINKS,
        MAX_SYNC_TX_LINKS,
        MAX_MAPPINGS_PER_SYNC_LINK,
        MAPPING_ITEM,
        MAPPING_NAME,
        LINK_NAME,
        LINK_STATUS,
        GLOBAL_LINK_STATUS,
        TRANSPORT_ADDRESS,
        SAMPLE_PERIOD,
        DATA_CHANGE,
        TAG,
        SAVEABLE,
        PROCESS_AT_QUEUE_DEPTH,
        RX_TIMEOUT_HANDLER,
        RX_LATE_DATA_HANDLER,
        MEC_PERIOD,
        APPLIED_MEC_DELAY,
        MOTION_ENGINE_CYCLE_DELAY,
        MOTION_ENGINE_CYCLE_OFFSET,
        SYNCHRONOUS_RX_MEC_OFFSET,
        SYNCHRONOUS_TX_MEC_OFFSET,
        RESET_LINK_STATUS_COUNTERS,
        RX_START_COUNTER = 0x40,
        STATUS_COUNTER_1, STATUS_COUNTER_2, STATUS_COUNTER_3, STATUS_COUNTER_4, STATUS_COUNTER_5,
        STATUS_COUNTER_6, STATUS_COUNTER_7, STATUS_COUNTER_8, STATUS_COUNTER_9, STATUS_COUNTER_10,
        STATUS_COUNTER_11, STATUS_COUNTER_12, STATUS_COUNTER_13, STATUS_COUNTER_14, STATUS_COUNTER_15,
        STATUS_COUNTER_16, STATUS_COUNTER_17, STATUS_COUNTER_18, STATUS_COUNTER_19, STATUS_COUNTER_20,
        STATUS_COUNTER_21, STATUS_COUNTER_22, STATUS_COUNTER_23, STATUS_COUNTER_24, STATUS_COUNTER_25,
        STATUS_COUNTER_26, STATUS_COUNTER_27, STATUS_COUNTER_28, STATUS_COUNTER_29, STATUS_COUNTER_30,
        STATUS_COUNTER_31,
        RX_SYNC_INPUT_COUNTER,
    }

    public enum T_SYNC_INFO_REQUEST_MODE
    {
        GET = 0,
        SET = 1,
    }

    public enum T_SYNC_INFO_OVERALL_STATUS
    {
        OK = 0,
        OK_WITH_FAILURES = 1,
    }

    public enum T_SYNC_INFO_STATUS
    {
        OK = 0,
        ATTRIBUTE_NOT_FOUND = 1,
        ATTR_LEN_NOT_MSATCH = 2,
    }

    public enum T_SYNC_INFO_ATTRIBUTE
    {
        SYNC_STATUS = 0,
        IS_GRANDMASTER,
        GRANDMASTER_EUI,
        PTP_TIME,
        JITTER_FROM_GM,
        JITTER_THRESHOLD,
        SYNC_STABLE_WINDOW,
        MOTION_CYCLE_TIME,
        PREFERRED_SYNC_MASTER,
        INHIBIT_DRIVE_SYNC,
        CLOCK_DOMAIN,
        PROTOCOL_LAYER,
        DELAY_METHOD,
        ONE_STEP_TWO_STEP,
    }

    public enum T_SYNC_INFO_PROTOCOL_LAYER
    {
    }

    public enum T_SYNC_INFO_DELAY_METHOD
    {
    }

    public enum T_SYNC_INFO_ONE_STEP_TWO_STEP
    {
    }

    public enum T_TESTMODE_COMMAND
    {
        START = 0,
        STOP = 1,
        STATUS = 2,
        GET = 3,
        SET = 4,
    }

    public enum T_TESTMODE_STATUS
    {
        TESTING = 0,
        GET_SUCCESS = 1,
        FAIL = 2,
        INVALID_TEST = 3,
        SET_GET_FAIL = 4,
    }

    public enum T_DIAGNOSTIC_MODE
    {
        REQUEST = 0,
    }

    public enum T_DIAGNOSTIC_ATTRIBUTE
    {
        DEVICE_STATUS = 0,
        NETWORK_STATUS,
        SYSTEM_STATUS,
        RUNTIME_STATUS,
        MONITORED_TASKS,
        FILE_SYSTEM_SPACE,
        ERROR_COUNT,
        LATE_MESSAGE_COUNT,
        TIMEOUT_MESSAGE_COUNT,
        CYCLIC_RATE,
        NON_CYCLIC_RATE,
        CYCLIC_SUMMARY,
        NON_CYCLIC_SUMMARY,
        PORT_SUMMARY,
        PORT_COUNTERS1, PORT_COUNTERS2, PORT_COUNTERS3, PORT_COUNTERS4, PORT_COUNTERS5,
        PORT_COUNTERS6, PORT_COUNTERS7, PORT_COUNTERS8, PORT_COUNTERS9,
        RTMOE_STATE_MACHINE_TRACE,
    }

    /// <summary>Device status bits.</summary>
    [System.Flags]
    public enum T_DEVICE_STATUS
    {
        RUN = 0x01,
        FAULT = 0x02,
        ALARM = 0x04,
        CONFIG_VALID = 0x08,
        NETWORK_ACTIVE = 0x10,
    }

    public enum T_NETWORK_STATUS
    {
    }
}
