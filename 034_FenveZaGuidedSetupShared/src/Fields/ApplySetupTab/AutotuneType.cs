/*
 * Apply setup tab field key enum holding a single autotune entry.
 */
namespace FenveZa.GuidedSetup.Shared.Fields.ApplySetupTab
{
    public enum AutotuneType
    {
        AutoTune,
    }
}
