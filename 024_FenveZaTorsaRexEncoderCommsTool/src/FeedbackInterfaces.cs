namespace FenveZa.TorsaRex.EncoderCommsTool
{
    /// <summary>
    /// The drive's position feedback interfaces, in the order of the tool's interface list.
    /// </summary>
    public enum FeedbackInterfaces
    {
        Drive,
        DriveP2
    }
}
