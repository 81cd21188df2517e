/*
 * Lists the shaft control choices, with NoSelection at -1 and the real choices numbered 0 to 4.
 */
namespace RENLEZA.Aoi.Enums.PlcCm
{
    public enum ControlType
    {
        NoSelection                 = -1,
        RpmShaftControl             = 0,
        FrequencyShaftControl       = 1,
        SpeedShaftControl           = 2,
        PositionShaftControl        = 3,
        ElectronicGearBox           = 4
    }
}
