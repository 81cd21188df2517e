namespace FenveZa.Connect.Views.ProjectOverview.ToolTips
{
    using System.ComponentModel.Composition;

    /// <summary>
    /// Tooltip for general states of project
    /// </summary>
    public class GeneralToolTip : OverviewToolTip
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GeneralToolTip" /> class.
        /// </summary>
        internal GeneralToolTip(string header, string message)
            : base(header)
        {
            // Stored as given with no null or empty check, so a tooltip may reach the view with a
            // null message; only internal code can build one.
            Message = message;
        }

        /// <summary>
        /// Gets the message
        /// </summary>
        public string Message { get; }
    }
}
