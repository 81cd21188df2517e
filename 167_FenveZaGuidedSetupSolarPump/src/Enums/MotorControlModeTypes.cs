/*
 * Motor control modes with explicit values 0 to 8, including Reserved as 6, and NoSelection as -1.
 */
namespace FenveZa.GuidedSetup.SolarPump.Enums
{
    public enum MotorControlModeTypes
    {
        NoSelection = -1,
        InductionUrS = 0,
        InductionUr = 1,
        InductionFixed = 2,
        InductionUrAuto = 3,
        InductionUrI = 4,
        InductionSquare = 5,
        Reserved = 6,
        InductionClosedLoop = 7,
        PermanentMagnetClosedLoop = 8
    }
}
