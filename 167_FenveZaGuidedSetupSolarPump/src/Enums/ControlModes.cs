namespace FenveZa.GuidedSetup.SolarPump.Enums
{
    /// <summary>
    /// Values of the ControlMode parameter of drives in the DynamicV2 drive mode (Commander C300PM).
    /// The code names no numbers: the members stand in the order the code lists them.
    /// </summary>
    public enum ControlModes
    {
        OpenLoopInductionMotor,
        OpenLoopPermanentMagnet,
        OpenLoopAccDecel,
        V_f,
        FanCompression,
        OpenLoopLowVoltage,
        ClosedLoopInductionMotor,
        ClosedLoopPermanentMagnet,
    }
}
