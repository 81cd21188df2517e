/*
 * Lists the machine choices with explicit numbers; NoSelection is -1 and the named machines start
 * at 5, so any conversion to or from integers must use these values, not member positions.
 */
namespace RENLEZA.Aoi.Enums.PlcCm
{
    public enum MachineType
    {
        NoSelection             = -1,
        StandardGearboxRatio    = 5,
        BeltAndPulley           = 6,
        BallScrewLinearSlide    = 7,
        RackAndPinion           = 8,
        Conveyor                = 9,
        WormDrive               = 10,
        NoMachine               = 12
    }
}
