/*
 * Names the cleaning phase 3 fields, continuing the pattern with PresetReference7, AccelRate4 and
 * DecelRate4.
 */
using FenveZa.GuidedSetup.Shared.Attributes;

namespace FenveZa.GuidedSetup.PumpAndFlow.Fields.Cleaning
{
    public enum CleaningProfileFieldPhase3
    {
        PresetReference7,
        AccelRate4,
        DecelRate4,
        CmdqCleanPhase3Time,
    }
}
