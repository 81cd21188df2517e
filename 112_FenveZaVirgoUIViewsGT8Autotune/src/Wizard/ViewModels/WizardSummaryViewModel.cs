namespace FenveZa.Virgo.UI.Views.GT8.Autotune.Wizard.ViewModels
{
    using DriveViewCommon.Wizards.Contracts.Summary;
    using DriveViewCommon.Wizards.Summary.ViewModels;
    using Strings;

    /// <summary>
    /// Summary expander for the configuration page; the elements come from the factory handed to
    /// the base class, and the texts come from string resources.
    /// </summary>
    internal class WizardSummaryViewModel : WizardSummaryViewModelBase
    {
        #region constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="WizardSummaryViewModel"/> class.
        /// </summary>
        /// <param name="factory">
        /// A factory for the creation of wizard summary element view models.
        /// </param>
        internal WizardSummaryViewModel(IWizardSummaryElementFactory factory)
            : base(factory)
        {
        }

        #endregion

        #region properties

        /// <summary>
        /// Gets the title that shall be displayed on this expander.
        /// </summary>
        public override string ExpanderTitle
        {
            // The title, subtitle and tool tip are all read from the summary resource strings, so
            // changing the wording needs no code change here.
            get
            {
                return ConfigSummary.ExpanderTitle;
            }
        }

        /// <summary>
        /// Gets the sub-title that shall be displayed on this expander.
        /// </summary>
        public override string ExpanderSubtitle
        {
            get
            {
                return ConfigSummary.ExpanderSubtitle;
            }
        }

        /// <summary>
        /// Gets the tool tip that shall be displayed when hovering the 
        /// mouse pointer over this expander.
        /// </summary>
        public override string ExpanderToolTip
        {
            get
            {
                return ConfigSummary.ExpanderToolTip;
            }
        }

        #endregion
    }
}
