namespace FenveZa.SDK.Extensions.Controls.Autotune.Enums
{
    /// <summary>
    /// Answers of FeedbackModeQuestion (feedback is 0, sensorless is 1).
    /// </summary>
    public enum FeedbackType
    {
        Encoder = 0,
        Sensorless = 1
    }
}
