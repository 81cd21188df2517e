namespace FenveZa.Virgo.Views.Options.SafetyViews.Parameters.Values
{
    /// <summary>
    /// Used for tools to know the options for this hardware part
    /// </summary>
    enum HardwareInputMode
    {
        /// <summary>
        /// Input is disabled => data interface
        /// </summary>
        Disabled = 0,

        /// <summary>
        /// External control system performs PIN test, hardware input asserts STO
        /// </summary>
        ExternalContPs,

        /// <summary>
        /// Module performs PIN test, asserts STO and sends this status to cyclic/acyclic
        /// </summary>
        InternalPulsedPs,

        /// <summary>
        /// Input connected to a mechanically operated guard door switch => OSSD (19 option)
        /// </summary>
        Ossd
    }
}
