namespace FenveZa.Mechanical.Feedback.Custom
{
    /// <summary>
    /// A user-defined feedback device.
    /// </summary>
    public interface ICustomMotorFeedback : IMotorFeedback
    {
    }
}
