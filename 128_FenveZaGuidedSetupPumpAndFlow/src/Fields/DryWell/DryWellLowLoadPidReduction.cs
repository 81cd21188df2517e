/*
 * Names one field; the enum-level attribute marks it as a Percentage reduction level, with its
 * second argument set to false.
 */
using FenveZa.GuidedSetup.Shared.Attributes;

namespace FenveZa.GuidedSetup.PumpAndFlow.Fields.DryWell
{
    [ReductionLevelParameter(ReductionLevelParameterType.Percentage, false)]
    public enum DryWellLowLoadPidReduction
    {
        CmdqDryWellLowLoadPidReduction
    }
}
