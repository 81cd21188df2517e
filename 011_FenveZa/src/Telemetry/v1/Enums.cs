namespace FenveZa.Telemetry.v1
{
    /// <summary>
    /// The source of the data.
    /// </summary>
    public enum SourceType
    {
        /// <summary>
        /// The integer values are stored in the data, so never reorder the members.
        /// </summary>
        Marshal,
        Connect
    }

    /// <summary>
    /// The trigger type for the data. Either on a full parameter set read, full parameter set write, project open or project save event.
    /// </summary>
    public enum ParameterSetTrigger
    {
        /// <summary>
        /// ProjectOpen and ProjectSave sit at the top of the int range, so ReadFull, WriteFull and
        /// ReadGetConnected keep their values 0 to 2.
        /// </summary>
        ReadFull,
        WriteFull,
        /// <summary>
        /// Used by Connect only, to represent an open offline file.
        /// </summary>
        ReadGetConnected,
        /// <summary>
        /// Only used from 1.1
        /// </summary>
        ProjectOpen = int.MaxValue - 1,
        /// <summary>
        /// Only used from 1.1
        /// </summary>
        ProjectSave = int.MaxValue
    }
}
