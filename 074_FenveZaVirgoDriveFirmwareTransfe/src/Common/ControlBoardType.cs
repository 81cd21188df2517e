namespace FenveZa.Virgo.Drive.FirmwareTransfer.Common
{
    /// <summary>
    /// Kind of control board on the drive; Unidentified is zero.
    /// </summary>
    public enum ControlBoardType
    {
        Unidentified = 0,
        SH = 1,
        ARM = 2,
        // Product ids the Olympian start page checks the drive's classifier against; their ids are
        // not known here, so (as with Products.Unidrive_SP) negative values that no classifier matches.
        SP = -1,
        KipsIP = -2
    }
}
