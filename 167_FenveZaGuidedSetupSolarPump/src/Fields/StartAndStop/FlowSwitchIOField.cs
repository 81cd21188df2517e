/*
 * Single IO key for the flow switch input.
 */
namespace FenveZa.GuidedSetup.SolarPump.Fields.StartAndStop
{
    public enum FlowSwitchIOField
    {
        FlowSwitchInput
    }
}
