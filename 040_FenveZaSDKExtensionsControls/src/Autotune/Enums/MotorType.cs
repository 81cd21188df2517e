namespace FenveZa.SDK.Extensions.Controls.Autotune.Enums
{
    /// <summary>
    /// Answers of MotorTypeQuestion ("a permanent magnet motor?": No is 0, Yes is 1).
    /// </summary>
    public enum MotorType
    {
        Induction = 0,
        PermanentMagnet = 1
    }
}
