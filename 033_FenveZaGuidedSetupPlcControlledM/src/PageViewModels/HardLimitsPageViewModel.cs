/*
 * Builds the view models for picking the digital inputs of the forward and reverse hardware limit
 * switches, each from the same field enum with a resource caption. The build runs once in the
 * constructor and again each time the option module service reports a change of selected device,
 * replacing both properties with new instances. After each build the two models are
 * cross-subscribed so that a selection on one side is passed to the other.
 */
using FenveZa.GuidedSetup.PlcControlledMotion.Fields;
using FenveZa.GuidedSetup.PlcControlledMotion.Properties;
using FenveZa.GuidedSetup.Shared.Enums;
using FenveZa.GuidedSetup.Shared.Events;
using FenveZa.GuidedSetup.Shared.Factories;
using FenveZa.GuidedSetup.Shared.Models.Io;
using FenveZa.GuidedSetup.Shared.Services.AggregateService;
using FenveZa.GuidedSetup.Shared.Services.OptionModuleService;
using FenveZa.GuidedSetup.Shared.ViewModels;
using FenveZa.GuidedSetup.Shared.ViewModels.Io;

namespace FenveZa.GuidedSetup.PlcControlledMotion.PageViewModels
{
    public sealed class HardLimitsPageViewModel : PageViewModelBase
    {
        private readonly IIoParameterModelFactory _ioParameterModelFactory;

        public HardLimitsPageViewModel(
            IPageViewModelAggregateService aggregateService,
            IIoParameterModelFactory ioParameterModelFactory,
            IOptionModuleService optionModuleService)
            : base(aggregateService)
        {
            _ioParameterModelFactory = ioParameterModelFactory;
            // Every selected-device change rebuilds both view models so the input choices follow
            // the newly selected device.
            optionModuleService.OptionModuleSelectedDeviceChanged += (sender, args) =>
            {
                InitializeParametersIo();
            };
            InitializeParametersIo();
        }

        private IIoParameterViewModel _ioParameterViewModelForward;
        private IIoParameterViewModel _ioParameterViewModelReverse;

        /// <summary>
        /// The properties are replaced on each rebuild and raise PropertyChanged, so bindings take
        /// the new model.
        /// </summary>
        public IIoParameterViewModel IoParameterViewModelForward
        {
            get => _ioParameterViewModelForward;
            private set => SetProperty(ref _ioParameterViewModelForward, value);
        }

        public IIoParameterViewModel IoParameterViewModelReverse
        {
            get => _ioParameterViewModelReverse;
            private set => SetProperty(ref _ioParameterViewModelReverse, value);
        }

        public void InitializeParametersIo()
        {
            // Both sides use IoDirection.Both and IoType.RemoteKeypad; the target caption is
            // overwritten right after the build, replacing whatever the factory set.
            var ioParameterModelFwd = _ioParameterModelFactory.Build<HardLimitSetupLimitField>(HardLimitSetupLimitField.ForwardLimitSwitch, IoDirection.Both, IoType.RemoteKeypad);
            ioParameterModelFwd.TargetParameter.Caption = Resources.HardLimitsSetupViewSelectPositive;
            IoParameterViewModelForward = new IoParameterViewModel.Builder
            {
                IoParameterModel = ioParameterModelFwd
            }.Build();

            // Built the same way as the forward model, differing only in field and caption.
            var ioParameterModelRev = _ioParameterModelFactory.Build<HardLimitSetupLimitField>(HardLimitSetupLimitField.ReverseLimitSwitch, IoDirection.Both, IoType.RemoteKeypad);
            ioParameterModelRev.TargetParameter.Caption = Resources.HardLimitsSetupViewSelectNegative;
            IoParameterViewModelReverse = new IoParameterViewModel.Builder
            {
                IoParameterModel = ioParameterModelRev
            }.Build();

            // The forward and reverse hardware limit switches may use the same digital input.
            // Therefore there has to be a coupling [of forward & reverse hardware limit switches] between the selected values
            // This is necessary, otherwise you can't select e.g Input-24 for both at the same time

            ioParameterModelFwd.SelectedItemChanged -= ioParameterModelRev.OnRemoteSelectedItemChanged;
            ioParameterModelRev.SelectedItemChanged -= ioParameterModelFwd.OnRemoteSelectedItemChanged;

            // Both handlers were removed just above before being added here, so if the factory
            // returns the same model instances on a rebuild, each handler stays attached once
            // instead of firing twice.
            ioParameterModelFwd.SelectedItemChanged += ioParameterModelRev.OnRemoteSelectedItemChanged;
            // The wiring is symmetric: a selection change in either model calls the other's
            // OnRemoteSelectedItemChanged, so neither side can drift out of step.
            ioParameterModelRev.SelectedItemChanged += ioParameterModelFwd.OnRemoteSelectedItemChanged;
    }
  }
}
