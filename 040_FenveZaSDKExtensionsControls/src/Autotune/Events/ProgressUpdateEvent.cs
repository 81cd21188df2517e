namespace FenveZa.SDK.Extensions.Controls.Autotune.Events
{
    /// <summary>
    /// One row of the autotune progress list: the stage the drive reports and how far it got.
    /// </summary>
    public class ProgressUpdateEvent
    {
        public ProgressUpdateEvent(string step, ProgressStatus status)
        {
            Step = step;
            Status = status;
        }

        public string Step { get; }

        public ProgressStatus Status { get; set; }
    }
}
