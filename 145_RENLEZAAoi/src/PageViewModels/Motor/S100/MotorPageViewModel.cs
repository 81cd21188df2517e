/*
 * Drives the S100 motor page. A motor setup view model is obtained from a motor-and-feedback setup
 * built on the device connection, the settings provider and the cached view parameters. The page
 * forwards its activation and deactivation to that motor setup. It also maps a title from the
 * content service on each read.
 */
using AutoMapper;
using FenveZa.Connect.Extensions;
using RENLEZA.Aoi.Repositories;
using RENLEZA.Aoi.Services.AggregateService;
using RENLEZA.Aoi.Services.ContentService.MotorSetup.S100;
using RENLEZA.Aoi.ViewModels;
using RENLEZA.Aoi.ViewModels.Content;
using FenveZa.MotorSetup.ViewModels;
using MotorAndFeedbackSetupView.ViewModels;
using RENLEZA.Aoi.Models.Content;
using FenveZa.Parameters;

namespace RENLEZA.Aoi.PageViewModels.Motor.S100
{
    /// <summary>
    /// Sealed page view model that keeps only the motor setup taken from the motor-and-feedback
    /// setup.
    /// </summary>
    public sealed class MotorPageViewModel : PageViewModelBase
    {
        private readonly IMotorSetupContentService _contentService;
        private readonly IMapper _mapper;
        
        public MotorPageViewModel(
            IPageViewModelAggregateService aggregateService,
            ISettingsProvider settingsProvider,
            ICachedParameterRepository cachedParameterRepository,
            IMotorSetupContentService contentService, 
            IMapper mapper) 
        : base(aggregateService)
        {
            _contentService = contentService;
            _mapper = mapper;

            // The wrapping setup is not kept; only its motor setup view model is stored, and the
            // other inputs are used only here.
            var motorAndFeedbackSetupViewModel = new MotorAndFeedbackSetupViewModel(aggregateService.ConnectDevice, 
                settingsProvider,
                cachedParameterRepository.ViewParameters);
            MotorSetupViewModel = motorAndFeedbackSetupViewModel.MotorSetupViewModel;
        }

        public IParameterContentViewModel TitleContentViewModel
        {
            // A fresh title view model is mapped from TitleContent each time it is read.
            get { return GetParameterContentViewModel(() => _contentService.TitleContent); }
        }

        public ExtendedMotorSetupViewModel MotorSetupViewModel { get; private set; }

        /// <summary>
        /// The page passes its activation on to the motor setup, as 071's view does: only an active motor setup
        /// writes a picked motor's ratings to the parameters.
        /// </summary>
        public override void OnActivated()
        {
            // The base page activates first, then the motor setup, so the motor setup becomes
            // active inside the page's own active span.
            base.OnActivated();
            MotorSetupViewModel.OnViewActivated();
        }

        public override void OnDeactivated()
        {
            // Deactivation runs in the reverse order: the motor setup stops before the base page
            // does.
            MotorSetupViewModel.OnViewDeactivated();
            base.OnDeactivated();
        }

        private IParameterContentViewModel GetParameterContentViewModel(
            System.Func<IParameterContentModel> func)
        {
            // The delegate is invoked at call time, so the current title model is mapped.
            var model = func.Invoke();
            return _mapper.Map<IParameterContentViewModel>(model);
        }
    }
}
