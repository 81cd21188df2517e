/*
 * Builds the content models for the S100 speed setup page by wrapping parameter model collections
 * from two coordinators with titles, descriptions and help ids. Acceleration and speed limit
 * content come from the speed setup coordinator, and speed reference and jog content come from the
 * control setup coordinator. Only the control setup coordinator is subscribed to, and only its
 * SpeedReferenceModels change is forwarded, as SpeedReferencesContent.
 */
namespace RENLEZA.Aoi.Services.ContentService.S100
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using RENLEZA.Aoi.ContextHelp;
    using RENLEZA.Aoi.Coordinators.S100;
    using RENLEZA.Aoi.Factories;
    using RENLEZA.Aoi.Models;
    using RENLEZA.Aoi.Models.Content;
    using RENLEZA.Aoi.Properties;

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
            // The speed setup coordinator gets no handler, so acceleration and speed limit content
            // refresh only when the view reads them again.
            _controlSetupCoordinator.PropertyChanged += ControlSetupCoordinatorOnPropertyChanged;
        }

        public IParameterContentModel AccelerationContent
        {
            get
            {
                return _parameterContentModelFactory.Build(_speedSetupCoordinator.AccelerationRateModels, 
                    Resources.SpeedSetupContentService_AccelerationContent_Title, Resources.SpeedSetupContentService_AccelerationContent_Description,
                new ContextHelpModel { ContextHelpId = "tab-Speed_Accel" });
            }
        }

        public IParameterContentModel SpeedReferencesContent
        {
            get
            {
                // The coordinator's collection is passed to the factory as it is, with no list
                // copy and no help prefix stamped on its models.
                IEnumerable<IParameterModel> parameterModels = _controlSetupCoordinator.SpeedReferenceModels;
                return _parameterContentModelFactory.Build(parameterModels, 
                    Resources.SpeedSetupContentService_SpeedReferencesContent_Title, Resources.SpeedSetupContentService_SpeedReferencesContent_Description,
                    new ContextHelpModel{ContextHelpId = "tab-Speed_References"});
            }
        }

        public IParameterContentModel JogContent
        {
            get
            {
                // Jog settings come from the control setup coordinator, but the handler below does
                // not forward their changes.
                return _parameterContentModelFactory.Build(_controlSetupCoordinator.JogConfigurationModels, 
                    Resources.SpeedSetupContentService_JogContent_Title, Resources.SpeedSetupContentService_JogContent_Description,
                    new ContextHelpModel { ContextHelpId = "help-JogSpeed" });
            }
        }

        public IParameterContentModel SpeedLimitContent
        {
            get
            {
                return _parameterContentModelFactory.Build(_speedSetupCoordinator.SpeedLimitModels, 
                    Resources.SpeedSetupContentService_SpeedLimitContent_Title, Resources.SpeedSetupContentService_SpeedLimitContent_Description,
                    new ContextHelpModel { ContextHelpId = "tab-Speed_Clamp" });
            }
        }

        /// <summary>
        /// Raises SpeedReferencesContent when the control setup coordinator reports
        /// SpeedReferenceModels. The names must match exactly, and any other property name from
        /// that coordinator is ignored.
        /// </summary>
        private void ControlSetupCoordinatorOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (Equals(e.PropertyName, "SpeedReferenceModels"))
            {
                RaisePropertyChanged("SpeedReferencesContent");
            }
        }
    }
}
