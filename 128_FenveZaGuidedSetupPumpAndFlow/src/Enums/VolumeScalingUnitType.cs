/*
 * Lists the volume units with their display text. Values run from None at 0 to Gallon at 5 and
 * match FlowScalingUnitType member for member, so Litre and LitrePerMin both equal 2.
 */
using FenveZa.GuidedSetup.Shared.Enums;

namespace FenveZa.GuidedSetup.PumpAndFlow.Enums
{
    public enum VolumeScalingUnitType
    {
        [HumanReadable("None")]
        None = 0,

        [HumanReadable("u")]
        Uu,

        [HumanReadable("Litre")]
        Litre,
        
        [HumanReadable("Cubic Metre", "M³")]
        MetreCubed,

        [HumanReadable("Cubic Feet", "Feet³")]
        FeetCubed,
        
        [HumanReadable("Gallon")]
        Gallon
    }
}
