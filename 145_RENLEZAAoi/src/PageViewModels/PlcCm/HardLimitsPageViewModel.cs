/*
 * Builds two digital-input IO parameter models, one for the forward limit switch and one for the
 * reverse limit switch, and exposes them for binding. Each model's selection changes are forwarded
 * to the other model. Both are built once in the constructor and rebuilt each time the option
 * module's selected device changes.
 */
using RENLEZA.Aoi.Constants;
using RENLEZA.Aoi.Enums;
using RENLEZA.Aoi.Fields.PlcCm;
using RENLEZA.Aoi.Models.Io;
using RENLEZA.Aoi.ExtensionMethods;
using RENLEZA.Aoi.Repositories;
using RENLEZA.Aoi.Events;
using RENLEZA.Aoi.Factories;
using RENLEZA.Aoi.Models;
using RENLEZA.Aoi.Services.AggregateService;
using RENLEZA.Aoi.Services.OptionModuleService;
using RENLEZA.Aoi.ViewModels;

namespace RENLEZA.Aoi.PageViewModels.PlcCm
{
    /// <summary>
    /// Hard Limits view-model
    /// </summary>
    public sealed class HardLimitsPageViewModel : PageViewModelBase
    {
        private readonly IIoParameterModelFactory _ioParameterModelFactory;

        public HardLimitsPageViewModel(IPageViewModelAggregateService aggregateService, 
            IIoParameterModelFactory ioParameterModelFactory,
            IOptionModuleService optionModuleService)
            : base(aggregateService)
        {
            // Kept so that InitializeParametersIo can build fresh models on every device change,
            // not only at construction.
            _ioParameterModelFactory = ioParameterModelFactory;

            // The lambda handler stays subscribed for the lifetime of the service, so every device
            // change replaces both models.
            optionModuleService.OptionModuleSelectedDeviceChanged +=
                (sender, args) => 
                {
                    InitializeParametersIo();
                };

            InitializeParametersIo();
        }

        private IIoParameterModel _ioParameterModelForward;
        private IIoParameterModel _ioParameterModelReverse;

        public IIoParameterModel IoParameterModelForward
        {
            get => _ioParameterModelForward;
            private set => SetProperty(ref _ioParameterModelForward, value);
        }
        
        public IIoParameterModel IoParameterModelReverse
        {
            get => _ioParameterModelReverse;
            private set => SetProperty(ref _ioParameterModelReverse, value);
        }

        public void InitializeParametersIo()
        {
            // The setter goes through SetProperty, which raises the change notification so bound
            // views switch to the newly built model.
            IoParameterModelForward = 
                _ioParameterModelFactory.Build(HardLimitSetupLimitField.ForwardLimitSwitch,
                IoDirection.AllInput,
                IoType.Digital, 
                Properties.Resources.HardLimitsSetupViewSelectPositive);

            IoParameterModelReverse =
                _ioParameterModelFactory.Build(HardLimitSetupLimitField.ReverseLimitSwitch,
                IoDirection.AllInput,
                IoType.Digital,
                Properties.Resources.HardLimitsSetupViewSelectNegative);

            // Removing the handlers before adding them means that, if the factory hands back
            // models that are already wired, the pair ends up with one subscription in each
            // direction, not two.
            IoParameterModelForward.SelectedItemChanged -= IoParameterModelReverse.OnRemoteSelectedItemChanged;
            IoParameterModelReverse.SelectedItemChanged -= IoParameterModelForward.OnRemoteSelectedItemChanged;

            // Cross-wiring: a selection change on either model is passed to the other model's
            // OnRemoteSelectedItemChanged.
            IoParameterModelForward.SelectedItemChanged += IoParameterModelReverse.OnRemoteSelectedItemChanged;
            IoParameterModelReverse.SelectedItemChanged += IoParameterModelForward.OnRemoteSelectedItemChanged;
        }
    }
}
