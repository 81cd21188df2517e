namespace FenveZa.Virgo.UI.Views.GT8.Autotune.RunPage.ViewModels
{
    /// <summary>
    /// The values are explicit, so int casts keep the same numbers even if members are reordered.
    /// </summary>
    public enum HardwareEnableStates : int
    {
        DisablePriorToStart = 0,
        EnableToStart = 1,
        Enabled = 2,
        DisableToFinish = 3,
        Disabled = 4
    }
}
