namespace FenveZa.Virgo.Drive.FirmwareTransfer.Common
{
    /// <summary>
    /// Kind of control board on the drive; Unidentified is zero.
    /// </summary>
    public enum ControlBoardType
    {
        Unidentified = 0,
        SH = 1,
        ARM = 2
    }
}
