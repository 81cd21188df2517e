/*
 * Single key for the dry well mode parameter.
 */
namespace FenveZa.GuidedSetup.SolarPump.Fields.DryWell
{
    public enum DryWellModeField
    {
        DryWellMode
    }
}
