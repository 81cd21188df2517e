/*
 * Lists the flow scaling units with their display text. None is 0 and the others count up from 1,
 * so GallonPerMin is 5.
 */
using FenveZa.GuidedSetup.Shared.Enums;

namespace FenveZa.GuidedSetup.PumpAndFlow.Enums
{
    public enum FlowScalingUnitType
    {
        [HumanReadable("None")]
        None = 0,

        [HumanReadable("u/u")]
        UuPerMin,

        [HumanReadable("Litre/minute")]
        LitrePerMin,

        [HumanReadable("Cubic Metre/minute", "M³/minute")]
        MetreCubedPerMin,

        [HumanReadable("Cubic Feet/minute", "Feet³/minute")]
        FeetCubedPerMin,

        [HumanReadable("Gallon/minute")]
        GallonPerMin
    }
}
