namespace FenveZa.Scope
{
    using System.ComponentModel;

    /// <summary>
    /// Enumeration of all the recorder modes allowed.
    /// </summary>
    public enum StartTriggerMode
    { 
        /// <summary>
        /// Description strings are resource keys, not display text; Continuous and DoNotStop share
        /// one key.
        /// </summary>
        [Description("TriggerUnselectedString")]
        Continuous,
        [Description("TriggerStartAtDateTimeString")]
        StartAtDateTime,
        [Description("TriggerStartAtParameterValueString")]
        StartOnSeriesValue,
        NoStartTrigger = Continuous,
    }

    /// <summary>
    /// Enumeration of all the stop modes allowed.
    /// </summary>
    public enum StopTriggerMode
    {
        [Description("TriggerUnselectedString")]
        DoNotStop,
        [Description("TriggerStopAfterDurationString")]
        StopAfterDuration,
        [Description("TriggerStopAtParameterValueString")]
        StopOnSeriesValue,
        NoStopTrigger = DoNotStop,
    }

    /// <summary>
    /// Enumeration of the reasons for the recorder stopping.
    /// </summary>
    public enum StopRecordingReason
    {
        /// <summary>
        /// STOP_TRIGGER and USER_INITIATED are normal stops; every other value is a failure passed
        /// to ISeriesDataConsumer.IndicateError.
        /// </summary>
        STOP_TRIGGER,
        USER_INITIATED,
        FAILED_COMMS_ERROR,
        FAILED_TO_SETUP_RECORDER,
        FAILED_TO_TRANSMIT,
        FAILED_RESPONSE_TIMED_OUT,
        FAILED_UNEXPECTED_RESPONSE,
        FAILED_OUT_OF_RANGE_REQUEST_VALUE,
        FAILED_TOO_MANY_PARAMETERS_REQUESTED,
        FAILED_INSUFFICIENT_STORAGE,
        FAILED_PARAMETER_DOES_NOT_EXIST,
        FAILED_DATA_TOO_SHORT_FOR_REQUEST,
        FAILED_RECORDING_ALREADY_IN_PROGRESS,
        FAILED_NO_PARAMETER_VALUES,
        FAILED_INSUFFICIENT_SPACE_IN_RESPONSE,
        FAILED_INVALID_SLOT,
        FAILED_INVALID_DATA_TYPE_RECEIVED,
        FAILED_COULD_NOT_READ_REQUESTED_PARAMETER,
        FAILED_READ_FAILED_FEWER_VALUES_THAN_PARAMETERS,
        FAILED_INVALID_COMMS_ADDRESS,
        FAILED_NO_VALID_SCOPING_METHOD,
        FAILED_RECORDER_NOT_RUNNING,
        FAILED_ECMP_ADDRESS_TYPE_ERROR,
        FAILED_NO_CONNECTION_SETTINGS_ERROR,
        FAILED_NEXT_COMMS_UNSPECIFIED,
    }

    /// <summary>Scope styles available.</summary>
    public enum ScopeStyle
    {
        /// <summary>
        /// Each style's Description names the resource key for its caption.
        /// </summary>
        [Description("ScopeLight1Caption")]
        LIGHT_1,
        [Description("ScopeLight2Caption")]
        LIGHT_2,
        [Description("ScopeDark1Caption")]
        DARK_1,
        [Description("ScopeDark2Caption")]
        DARK_2,
    }

    /// <summary>
    /// Operators join SeriesLeft and SeriesRight of an IMathSeriesDataID; Subtract and Divide are
    /// order dependent, left operand first.
    /// </summary>
    public enum SeriesOperator
    {
        [Description("AddOperator")]
        Add,
        [Description("SubtractOperator")]
        Subtract,
        [Description("MultiplyOperator")]
        Multiply,
        [Description("DivideOperator")]
        Divide,
        // The drive setup workspace's performance tuning scope (FenveZa.Setup.Workspaces.DriveSetup) gives its
        // channels Copy (the left trace as it is) and its unused math channels None (no trace).
        [Description("CopyOperator")]
        Copy,
        [Description("NoneOperator")]
        None,
    }
}
