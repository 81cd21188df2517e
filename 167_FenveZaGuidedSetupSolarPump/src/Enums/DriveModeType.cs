/*
 * Drive modes numbered 1 to 5, plus NoSelection as -1; no member has the value 0, which is the
 * enum's default.
 */
namespace FenveZa.GuidedSetup.SolarPump.Enums
{
    public enum DriveModeType
    {
        NoSelection = -1,
        OpenLoop = 1,
        RFC_A = 2,
        RFC_S = 3,
        Regen = 4,
        Combined = 5
    }
}
