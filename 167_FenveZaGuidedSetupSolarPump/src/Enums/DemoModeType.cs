/*
 * Three states: NoSelection as -1, then not-demo as 0 and demo as 1.
 */
namespace FenveZa.GuidedSetup.SolarPump.Enums
{
    public enum DemoModeType
    {
        NoSelection = -1,
        NotDemoMode = 0,
        DemoMode = 1
    }
}
