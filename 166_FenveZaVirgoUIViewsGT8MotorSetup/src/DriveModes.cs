using FenveZa.Common.Devices;

namespace FenveZa.Virgo.UI.Views.GT8.MotorSetup
{
    /// <summary>
    /// Drive mode values (the drive mode parameter, <see cref="DriveModes"/>) as the motor setup
    /// names them: an RPM motor without encoder runs in RFC-S.
    /// </summary>
    internal enum DriveMode
    {
        RPMNoEnc = DriveModes.RfcS
    }

    /// <summary>
    /// The closed-loop drive modes that have their own torque-per-amp parameter.
    /// </summary>
    internal enum DriveModeValue
    {
        RfcAnalog = DriveModes.RfcA,
        RfcSensorless = DriveModes.RfcS
    }

    /// <summary>
    /// The regenerative drive mode, in which the motor types offered differ.
    /// </summary>
    internal enum Mode
    {
        Regenerative = DriveModes.Regen
    }
}
