using FenveZa.Virgo.UI.Views.GT8.Autotune.Common.Context;
using FenveZa.Virgo.UI.Views.GT8.Autotune.ConfigPage.Options;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Enums;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Wizards.Contracts.Summary;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Wizards.Summary.ViewModels;

namespace FenveZa.Virgo.UI.Views.GT8.Autotune.Wizard.Summary
{
    /// <summary>
    /// Creates wizard summary elements from the shared config view models etc.
    /// </summary>
    internal class WizardSummaryElementFactory : IWizardSummaryElementFactory
    {
        private readonly ToolConfig _config;

        /// <summary>
        /// Initializes a new instance of the <see cref="WizardSummaryElementFactory" /> class.
        /// </summary>
        /// <param name="config">The config.</param>
        internal WizardSummaryElementFactory(ToolConfig config)
        {
            _config = config;
        }

        /// <summary>
        /// Creates Wizard summary elements specific to the Wizard.
        /// </summary>
        /// <returns>A <see cref="WizardSummaryElementViewModelCollection" /> with all Wizard summary elements used in the Wizard.</returns>
        public WizardSummaryElementViewModelCollection CreateWizardSummaryElements()
        {
            // The autotune test row is always first. The rotation row and then the motor parameter
            // set row follow, each added only when it applies.
            var allViewModels = new WizardSummaryElementViewModelCollection
            {
                CreateAutotuneTestElement()
            };

            var rotationViewModel = CreateRotationElement();
            if (rotationViewModel != null)
            {
                allViewModels.Add(rotationViewModel);
            }

            var motorParameterSetViewModel = CreateMotorParameterSetElement();
            if (motorParameterSetViewModel != null)
            {
                allViewModels.Add(CreateMotorParameterSetElement());
            }
            return allViewModels;
        }

        private WizardSummaryElementViewModel CreateAutotuneTestElement()
        {
            // Uses the enum member's display name rather than the raw enum name, so the summary
            // matches the wording of the options.
            var autotuneTestString = EnumTypeManager.GetEnumMemberDisplayName(_config.AutotuneTest);

            return new WizardSummaryElementViewModel(Strings.ConfigSummary.AutotuneTestLabel, autotuneTestString);
        }

        private WizardSummaryElementViewModel CreateRotationElement()
        {
            var rotationString = EnumTypeManager.GetEnumMemberDisplayName(_config.RotateDirection);
            // With NotRequired there is no rotation to report, so no row is returned.
            return _config.RotateDirection != RotateDirectionType.NotRequired
                       ? new WizardSummaryElementViewModel(Strings.ConfigSummary.RotationLabel, rotationString)
                       : null;
        }

        private WizardSummaryElementViewModel CreateMotorParameterSetElement()
        {
            // The parameter set row is shown only for drives that have motor 2 parameters.
            // Otherwise null tells the caller to leave the row out.
            if (_config.HasMotor2Parameters)
            {
                var motorParameterSetName = EnumTypeManager.GetEnumMemberDisplayName(_config.MotorParameterSet);
                return new WizardSummaryElementViewModel(Strings.ConfigSummary.MotorParameterSetLabel, motorParameterSetName);
            }
            return null;
        }
    }
}
