namespace FenveZa.Virgo.UI.Views.GT8.Autotune.Wizard.Utilities
{
    using Config;
    using FenveZa.Virgo.UI.Views.GT8.Autotune.ConfigPage.Options;
    using DriveViewCommon.Enums;
    using DriveViewCommon.Wizards.Contracts.Summary;
    using DriveViewCommon.Wizards.Summary.ViewModels;
    using Strings;

    /// <summary>
    /// Builds the summary rows from the tool configuration read when the rows are created, so it
    /// shows the choices current at that moment.
    /// </summary>
    internal class WizardSummaryElementFactory : IWizardSummaryElementFactory
    {
        #region fields

        private readonly ToolConfig _config;

        #endregion

        #region constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="WizardSummaryElementFactory"/> class.
        /// </summary>
        /// <param name="config">
        /// The tool configuration.
        /// </param>
        internal WizardSummaryElementFactory(ToolConfig config)
        {
            this._config = config;
        }

        #endregion

        #region methods

        /// <summary>
        /// Creates a collection of wizard summary element view models.
        /// </summary>
        /// <returns>
        /// The collection of wizard summary element views models.
        /// </returns>
        public WizardSummaryElementViewModelCollection CreateWizardSummaryElements()
        {
            var elementViewModelCollection = new WizardSummaryElementViewModelCollection();

            // The test row is always present and always first; the other rows follow in a fixed
            // order.
            elementViewModelCollection.Add(this.CreateAutotuneTestElement());

            var rotationElement = this.CreateRotationElement();

            if (rotationElement != null)
            {
                elementViewModelCollection.Add(rotationElement);
            }

            // The element is built twice, once for the check and once for the add; both calls read
            // the same configuration and give the same result.
            if (this.CreateMotorParameterSetElement() != null)
            {
                elementViewModelCollection.Add(this.CreateMotorParameterSetElement());
            }

            return elementViewModelCollection;
        }

        /// <summary>
        /// Creates the summary view model for the autotune test element.
        /// </summary>
        /// <returns>
        /// The view model for the autotune test element.
        /// </returns>
        private WizardSummaryElementViewModel CreateAutotuneTestElement()
        {
            // The row shows the enum member's display name, not its raw value.
            var autotuneTestName = EnumTypeManager.GetEnumMemberDisplayName(this._config.AutotuneTest);

            return new WizardSummaryElementViewModel(ConfigSummary.AutotuneTestLabel, autotuneTestName);
        }

        /// <summary>
        /// Creates the summary view model for the rotation element.
        /// </summary>
        /// <returns>
        /// The view model for the rotation element or <c>null</c> if it is not required.
        /// </returns>
        private WizardSummaryElementViewModel CreateRotationElement()
        {
            // The direction row appears only when the question exists and the answer is something
            // other than not required.
            if (this._config.HasRotateDirectionQuestion
                && this._config.RotateDirection != RotateDirectionType.NotRequired)
            {
                var rotateDirectionName = EnumTypeManager.GetEnumMemberDisplayName(this._config.RotateDirection);

                return new WizardSummaryElementViewModel(ConfigSummary.RotationLabel, rotateDirectionName);
            }

            return null;
        }

        /// <summary>
        /// Creates the summary view model for the motor parameter set element.
        /// </summary>
        /// <returns>
        /// The view model for the motor parameter set element or <c>null</c> if it is not required.
        /// </returns>
        private WizardSummaryElementViewModel CreateMotorParameterSetElement()
        {
            // Unlike rotation, this row is shown whenever the question exists, even if the answer
            // is still unspecified.
            if (this._config.HasMotorParameterSetQuestion)
            {
                var motorParameterSetName = EnumTypeManager.GetEnumMemberDisplayName(this._config.MotorParameterSet);

                return new WizardSummaryElementViewModel(ConfigSummary.MotorParameterSetLabel, motorParameterSetName);
            }

            return null;
        }

        #endregion
    }
}
