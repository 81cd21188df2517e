namespace FenveZa.SDK.Extensions.Controls.Autotune.Enums
{
    /// <summary>
    /// Answers of MotorUnloadedQuestion (No is 0, Yes is 1).
    /// </summary>
    public enum FreeToRotateType
    {
        No = 0,
        Yes = 1
    }
}
