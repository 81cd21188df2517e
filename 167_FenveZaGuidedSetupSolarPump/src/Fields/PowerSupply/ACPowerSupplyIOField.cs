/*
 * Single IO key for the AC supply applied input.
 */
namespace FenveZa.GuidedSetup.SolarPump.Fields.PowerSupply
{
    public enum ACPowerSupplyIOField
    {
        AC_SupplyAppliedInput
    }
}
