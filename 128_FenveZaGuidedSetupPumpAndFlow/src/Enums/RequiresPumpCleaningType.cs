namespace FenveZa.GuidedSetup.PumpAndFlow.Enums
{
    /// <summary>
    /// Answer to "does the pump need cleaning", stored as its long value.
    /// </summary>
    public enum RequiresPumpCleaningType
    {
        No = 0,
        Yes = 1
    }
}
