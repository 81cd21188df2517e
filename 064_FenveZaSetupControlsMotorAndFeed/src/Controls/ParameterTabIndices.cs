namespace FenveZa.Setup.Controls.MotorAndFeedback.Controls
{
    /// <summary>
    /// The values to use for the main tabs of the parameter editor.
    /// </summary>
    public enum ParameterTabIndices
    {
        /// <summary>
        /// Values follow declaration order: Basic 0, Advanced 1, ErrorDetection 2.
        /// </summary>
        BasicTab,
        AdvancedTab,
        ErrorDetectionTab
    }
}
