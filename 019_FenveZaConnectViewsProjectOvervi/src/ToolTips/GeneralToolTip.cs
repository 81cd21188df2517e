namespace FenveZa.Connect.Views.ProjectOverview.ToolTips
{
    /// <summary>
    /// Container for status item tool tip
    /// </summary>
    public class GeneralToolTip : OverviewToolTip
    {
        /// <summary>
        /// The header goes to the base; the message is the body text, fixed after construction.
        /// </summary>
        internal GeneralToolTip(string header, string message) : base(header)
        {
            this.Message = message;
        }

        public string Message { get; private set; }
    }
}
