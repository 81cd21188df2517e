namespace FenveZa.Common.Devices
{
    /// <summary>
    /// Drive operating modes, numbered as the drive mode parameter values.
    /// </summary>
    public enum DriveModes
    {
        None = 0,
        OpenLoop = 1,
        RfcA = 2,
        RfcS = 3,
        Regen = 4,
        ServoDrive = RfcS,
        // Names the HVAC setup (158) uses for the motor a mode drives.
        Induction = OpenLoop,
        PermanentMagnetSensorless = RfcS,
        ServoOpenLoop = RfcS
        ,
        // The names device support (FenveZa.DeviceSupport) uses.
        Open = OpenLoop,
        RotaryInductionMotor = OpenLoop,
        RotaryInductionMotorUsingRFC = RfcA,
        // The names the auto-tune control (FenveZa.Setup.Controls.Tuning) uses.
        RFCA = RfcA,
        RFCS = RfcS,
        // The names the solar pump setup (167) uses: RFC for induction (RFC-A) and PM (RFC-S) motors,
        // no mode known, and the Commander C300PM's mode, which sets its motor control in ControlMode.
        RfcInduction = RfcA,
        RfcPmac = RfcS,
        Unknown = None,
        DynamicV2 = 5,
        // The name the encoder nameplate (FenveZa.Setup.Workspaces.DriveSetup) gives when it asks for no mode.
        NotSpecified = None,
        // Names the AOI guided setup (145) uses; HighSpeed (H300 with no motor control type chosen) has no known mode.
        NoSelection = None,
        InductionOpenLoop = OpenLoop,
        InductionSensorLess = RfcA,
        PermanentMagnetSensorLess = RfcS,
        PermanentMagnet = RfcS,
        Servo = RfcS,
        HighSpeed = None,
        ClosedLoopVector = RfcA,
        SensorlessControl = RfcS,
        VT = OpenLoop,
        AVC1 = RfcA,
        AVC = RfcS,
        // Names the drive setup workspace's auto-tune and inertia tools (FenveZa.Setup.Workspaces.DriveSetup) use:
        // a spindle (induction) motor and closed loop run in RFC-A; the linear motor and the closed-loop current and
        // UVF modes have no known mode number, so they get numbers (chosen) no drive reports.
        Spindle = RfcA,
        Closed = RfcA,
        LinearMotor = 6,
        ClosedCurrent = 7,
        ClosedUVF = 8,
        // Names the motor and feedback setup (064, 070-072) uses: the asynchronous (RFC-A) mode, the regen front
        // end, RFC-A/RFC-S as the open-loop drives' closed-loop modes; the closed-loop, CT-flux, combined-regen,
        // user modes and the elevator drives' "show setup tab" marker have numbers given nowhere (chosen).
        Asynchronous = RfcA,
        RegenFront = Regen,
        OpenLoopRfc = RfcA,
        OpenLoopPmac = RfcS,
        ClosedLoop = 20,
        CTFlux = 21,
        CombinedRegen = 22,
        SmartElvShowSetupTab = 23,
        User = 24,
        // The Commander drives' open-loop mode, in which PM motors run with a fixed control mode (064).
        RegulatedOutput = OpenLoop,
        // The mode a drive is in while it is being installed; the safety setup view (FenveZa.Virgo.Views.Options.SafetyViews) closes on entering or leaving it (value chosen).
        Install = 25
    }
}
