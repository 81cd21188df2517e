namespace FenveZa.SDK.Extensions.Controls.Autotune.Enums
{
    /// <summary>
    /// Answers of RunAboveBaseSpeedQuestion (No is 0, Yes is 1).
    /// </summary>
    public enum RunAboveBaseSpeed
    {
        No = 0,
        Yes = 1
    }
}
