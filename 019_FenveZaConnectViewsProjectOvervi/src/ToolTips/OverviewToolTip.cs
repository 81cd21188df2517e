namespace FenveZa.Connect.Views.ProjectOverview.ToolTips
{
    /// <summary>
    /// Base container for Overview tool tips
    /// </summary>
    public abstract class OverviewToolTip
	{
        /// <summary>
        /// Protected, so only derived tool tips are built; the header cannot change afterwards.
        /// </summary>
        protected OverviewToolTip(string header)
        {
            this.Header = header;
        }

        /// <summary>
        /// Heading of the tool tip
        /// </summary>        
        public string Header { get; private set; }
	}
}
