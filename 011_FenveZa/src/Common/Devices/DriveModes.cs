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
        RotaryInductionMotorUsingRFC = RfcA
    }
}
