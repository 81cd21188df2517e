/*
 * Builds the motor setup page's parameter content from the motor coordinator's parameter model
 * collections, giving each a resource title, an empty description and a context help id. Both
 * properties rebuild their content on every read. The service listens to the coordinator and
 * announces a change of ControlConfigurationContent whenever ControlConfigurationModels changes.
 */
using FenveZa.GuidedSetup.HVAC.Properties;
using FenveZa.GuidedSetup.Shared.ContextHelp;
using FenveZa.GuidedSetup.Shared.Coordinators.Motor;
using FenveZa.GuidedSetup.Shared.Factories;
using FenveZa.GuidedSetup.Shared.Models;
using FenveZa.GuidedSetup.HVAC.Coordinators;
using FenveZa.GuidedSetup.Shared.Services.ContentService;
using FenveZa.GuidedSetup.Shared.Models.Content;
using FenveZa.SDK.Extensions.Controls.GuidedSetup;

namespace FenveZa.GuidedSetup.HVAC.Services.ContentService.MotorSetup
{
    /// <summary>
    /// Provides the content of the motor setup page.
    /// </summary>
    public sealed class MotorSetupContentService : BindableBase, IMotorSetupContentService
    {
        #region Private Fields

        /// <summary>
        /// Supplies the parameter model collections and the change events that drive
        /// ControlConfigurationContent.
        /// </summary>
        private readonly IMotorSetupCoordinator _coordinator;
        /// <summary>
        /// Receives each model collection together with its title, description and context help.
        /// </summary>
        private readonly IParameterContentModelFactory _parameterContentModelFactory;

        #endregion

        #region Public Constructors

        public MotorSetupContentService(
            IMotorSetupCoordinator coordinator,
            IParameterContentModelFactory parameterContentModelFactory)
        {
            _coordinator = coordinator;
            _parameterContentModelFactory = parameterContentModelFactory;
            // Subscribing here means the notification relay is active from construction onward.
            _coordinator.PropertyChanged += CoordinatorOnPropertyChanged;
        }

        #endregion Public Constructors

        #region Private Methods

        /// <summary>
        /// Only ControlConfigurationModels is relayed; a change of NameplateModels raises no
        /// notification here, so bindings to NameplateParametersContent see new models only when
        /// they read again.
        /// </summary>
        private void CoordinatorOnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (Equals(e.PropertyName, nameof(_coordinator.ControlConfigurationModels)))
                RaisePropertyChanged(nameof(ControlConfigurationContent));
        }

        #endregion Private Methods

        #region Public Properties

        /// <summary>
        /// Gets the motor control configuration.
        /// </summary>
        public IParameterContentModel ControlConfigurationContent =>
            _parameterContentModelFactory.Build(_coordinator.ControlConfigurationModels, Shared.Properties.Resources.MotorSetupViewMotorControlConfigurationTitle, "", new ContextHelpModel { ContextHelpId = "motor-configuration" });

        /// <summary>
        /// Gets the NameplateParametersContent.
        /// </summary>
        public IParameterContentModel NameplateParametersContent =>
            _parameterContentModelFactory.Build(_coordinator.NameplateModels, Shared.Properties.Resources.MotorPageView_Nameplate_Title, "", new ContextHelpModel { ContextHelpId = "motor-nameplate" });
        #endregion Public Properties
    }
}
