/*
 * Builds the parameter content models shown on the speed page. Each model comes from a
 * coordinator's model collection, a localized title and description, and a context help id.
 * Acceleration and speed limit draw on the speed setup coordinator, while speed references and jog
 * draw on the control setup coordinator. Every property calls the factory again on each read. Only
 * a change of the control coordinator's speed reference models is relayed as a content change.
 */
using FenveZa.GuidedSetup.FastStart.Coordinators;
using FenveZa.GuidedSetup.FastStart.Properties;
using FenveZa.GuidedSetup.Shared.ContextHelp;
using FenveZa.GuidedSetup.Shared.Factories;
using FenveZa.GuidedSetup.Shared.Models.Content;
using FenveZa.GuidedSetup.Shared.Services.ContentService;
using System.ComponentModel;

namespace FenveZa.GuidedSetup.FastStart.Services.ContentService
{
    public class SpeedSetupContentService : ContentServiceBase, ISpeedSetupContentService
    {
        private readonly IParameterContentModelFactory _parameterContentModelFactory;
        private readonly ISpeedSetupCoordinator _speedSetupCoordinator;
        private readonly IControlSetupCoordinator _controlSetupCoordinator;

        public SpeedSetupContentService(IParameterContentModelFactory parameterContentModelFactory,
            ISpeedSetupCoordinator speedSetupCoordinator, IControlSetupCoordinator controlSetupCoordinator)
        {
            _parameterContentModelFactory = parameterContentModelFactory;
            _speedSetupCoordinator = speedSetupCoordinator;
            _controlSetupCoordinator = controlSetupCoordinator;

            // This subscription lets listeners such as SpeedPageViewModel refresh speed reference
            // content when the control setup coordinator reports new SpeedReferenceModels.
            _controlSetupCoordinator.PropertyChanged += ControlSetupCoordinatorOnPropertyChanged;
        }

        public IParameterContentModel AccelerationContent => _parameterContentModelFactory.Build(_speedSetupCoordinator.AccelerationRateModels,
            Resources.SpeedSetupContentService_AccelerationContent_Title, Resources.SpeedSetupContentService_AccelerationContent_Description, new ContextHelpModel(){ContextHelpId = @"tab-Speed_Accel"});

        /// <summary>
        /// Speed reference settings are owned by the control setup coordinator, though they are
        /// shown on the speed page.
        /// </summary>
        public IParameterContentModel SpeedReferencesContent => _parameterContentModelFactory.Build(_controlSetupCoordinator.SpeedReferenceModels,
            Resources.SpeedSetupContentService_SpeedReferencesContent_Title, Resources.SpeedSetupContentService_SpeedReferencesContent_Description, new ContextHelpModel(){ContextHelpId = @"tab-Speed_References"});

        public IParameterContentModel JogContent => _parameterContentModelFactory.Build(_controlSetupCoordinator.JogConfigurationModels,
            Resources.SpeedSetupContentService_JogContent_Title, Resources.SpeedSetupContentService_JogContent_Description, new ContextHelpModel(){ContextHelpId = @"help-JogSpeed"});

        public IParameterContentModel SpeedLimitContent => _parameterContentModelFactory.Build(_speedSetupCoordinator.SpeedLimitModels,
            Resources.SpeedSetupContentService_SpeedLimitContent_Title, Resources.SpeedSetupContentService_SpeedLimitContent_Description, new ContextHelpModel(){ContextHelpId = @"tab-Speed_Clamp"});




        /// <summary>
        /// Only SpeedReferenceModels is matched. Any other property name from the control setup
        /// coordinator raises nothing from this service.
        /// </summary>
        private void ControlSetupCoordinatorOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (Equals(e.PropertyName, nameof(IControlSetupCoordinator.SpeedReferenceModels)))
            {
                RaisePropertyChanged(nameof(SpeedReferencesContent));
            }
        }
    }
}
