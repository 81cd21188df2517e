namespace RENLEZA.Aoi.Enums.H300
{
    /// <summary>
    /// Auto mode reference type.
    /// </summary>
    public enum AutoModeReferenceType
    {
        /// <summary>
        /// Analog reference.
        /// </summary>
        AnalogReference,

        /// <summary>
        /// Fixed reference.
        /// </summary>
        FixedReference,

        /// <summary>
        /// Closed loop PID.
        /// </summary>
        ClosedLoopPID,

        /// <summary>
        /// BACnet.
        /// </summary>
        BACnet,
    }
}
