namespace FenveZa.Services.UI.Views
{
    /// <summary>
    /// All is -1 so that it stays apart from the numbered drive modes.
    /// </summary>
    public enum DeviceModes
    {
        All = -1,
        OpenLoop = 1,
        RfcA = 2,
        RfcS = 3,
        Regen = 4,
        Combined = 5
    }
}
