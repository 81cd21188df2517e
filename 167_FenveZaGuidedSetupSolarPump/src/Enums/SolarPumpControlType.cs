/*
 * Single pump is 0, cascade leader 1 and cascade assist 2; NoSelection is -1.
 */
namespace FenveZa.GuidedSetup.SolarPump.Enums
{
    public enum SolarPumpControlType
    {
        NoSelection = -1,
        SinglePump = 0,
        CascadeLeader = 1,
        CascadeAssist = 2
    }
}
