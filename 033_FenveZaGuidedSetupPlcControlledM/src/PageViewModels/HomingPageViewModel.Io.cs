using FenveZa.GuidedSetup.PlcControlledMotion.Fields;
using FenveZa.GuidedSetup.Shared.Enums;
using FenveZa.GuidedSetup.Shared.Models.Io;
using FenveZa.GuidedSetup.Shared.ViewModels.Io;

namespace FenveZa.GuidedSetup.PlcControlledMotion.PageViewModels
{
    public sealed partial class HomingPageViewModel
    {
        /// <summary>
        /// Builds the home switch and the positive and negative limit sensor inputs, and links each
        /// pair both ways so one input is not offered to two sensors. Runs again when the option
        /// module's selected device changes, as that changes the inputs on offer.
        /// </summary>
        public void InitializeParametersIo()
        {
            _ioParameterModelSensor = _ioParameterModelFactory.Build(HomingSetupSensorIoField.AmcHomeSwitchState, IoDirection.AllInput, IoType.Digital);
            _ioParameterModelPositiveSensor = _ioParameterModelFactory.Build(HomingSetupSensorIoField.AmcPositiveLimitState, IoDirection.AllInput, IoType.Digital);
            _ioParameterModelNegativeSensor = _ioParameterModelFactory.Build(HomingSetupSensorIoField.AmcNegativeLimitState, IoDirection.AllInput, IoType.Digital);

            IoParameterViewModelSensor = BuildIoParameterViewModel(_ioParameterModelSensor);
            IoParameterViewModelPositiveSensor = BuildIoParameterViewModel(_ioParameterModelPositiveSensor);
            IoParameterViewModelNegativeSensor = BuildIoParameterViewModel(_ioParameterModelNegativeSensor);

            Link(_ioParameterModelSensor, _ioParameterModelPositiveSensor);
            Link(_ioParameterModelSensor, _ioParameterModelNegativeSensor);
            Link(_ioParameterModelPositiveSensor, _ioParameterModelNegativeSensor);

            RaisePropertyChanged(nameof(IoParameterViewModelSensor));
            RaisePropertyChanged(nameof(IoParameterViewModelPositiveSensor));
            RaisePropertyChanged(nameof(IoParameterViewModelNegativeSensor));
        }

        /// <summary>
        /// No view model for an input the drive does not have.
        /// </summary>
        private static IIoParameterViewModel BuildIoParameterViewModel(IIoParameterModel model)
            => model == null ? null : new IoParameterViewModel.Builder { IoParameterModel = model }.Build();

        /// <summary>
        /// Each side passes its selection to the other; the handlers are removed first so that a
        /// pair is never linked twice.
        /// </summary>
        private static void Link(IIoParameterModel first, IIoParameterModel second)
        {
            if (first == null || second == null)
            {
                return;
            }

            first.SelectedItemChanged -= second.OnRemoteSelectedItemChanged;
            second.SelectedItemChanged -= first.OnRemoteSelectedItemChanged;
            first.SelectedItemChanged += second.OnRemoteSelectedItemChanged;
            second.SelectedItemChanged += first.OnRemoteSelectedItemChanged;
        }
    }
}
