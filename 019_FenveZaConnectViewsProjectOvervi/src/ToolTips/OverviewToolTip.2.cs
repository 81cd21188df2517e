namespace FenveZa.Connect.Views.ProjectOverview.ToolTips
{
    /// <summary>
    /// Tooltip overview
    /// </summary>
    public abstract class OverviewToolTip 
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="OverviewToolTip" /> class.
        /// </summary>
        /// <param name="header">The header.</param>
        protected OverviewToolTip(string header)
        {
            // Set once here and readable only afterwards; the header is taken as given, null
            // included, by every derived tooltip.
            Header = header;
        }

        /// <summary>
        /// Gets the header
        /// </summary>
        public string Header { get; }
    }
}
