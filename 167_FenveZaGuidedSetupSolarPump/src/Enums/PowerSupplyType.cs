/*
 * Power supply choices: AC is 0, DC is 1 and hybrid is 2, with NoSelection as -1.
 */
namespace FenveZa.GuidedSetup.SolarPump.Enums
{
    public enum PowerSupplyType
    {
        NoSelection = -1,
        AC = 0,
        DC = 1,
        HybridACDC = 2
    }
}
