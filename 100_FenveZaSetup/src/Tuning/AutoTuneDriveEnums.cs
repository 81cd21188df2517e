namespace FenveZa.Setup.Tuning {

    /// <summary>
    /// Drive modes as the drive mode parameter holds them (FenveZa.Common.Devices.DriveModes numbers).
    /// </summary>
    public enum T_MODE { OPENLOOP = 1, FEEDBACK = 2, SERVO = 3 };

    /// <summary>
    /// Bits of the drive's enable conditions word that the autotune waits on. Bit 4 is the position
    /// feedback (phasing) condition; the number of the phasing-too-slow bit is not known from the code.
    /// </summary>
    [System.Flags]
    public enum T_ENABLE_CONDITIONS { PHASING_REQUIRED = 0x10, PHASING_TOO_SLOW = 0x2000 };
}
