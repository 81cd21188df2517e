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
        // The mode a drive is in while it is being installed; the safety setup view (FenveZa.Virgo.Views.Options.SafetyViews) closes on entering or leaving it (value chosen).
        Install = 6
    }
}
