namespace FenveZa.GuidedSetup.PumpAndFlow.Enums
{
    /// <summary>
    /// Answer to "can the pump run backwards", stored as its long value.
    /// </summary>
    public enum PumpRunsBackwardsType
    {
        No = 0,
        Yes = 1
    }
}
