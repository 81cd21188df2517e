using FenveZa.Common.Devices;
using FenveZa.Devices;
using FenveZa.GuidedSetup.PlcControlledMotion.Fields;
using FenveZa.GuidedSetup.Shared.Enums;
using FenveZa.GuidedSetup.Shared.ViewModels.Io;

namespace FenveZa.GuidedSetup.PlcControlledMotion.PageViewModels
{
    public sealed partial class MechanicalBrakePageViewModel
    {
        /// <summary>
        /// Builds the brake control output and, except on Unidrive or in open loop, the brake
        /// released input, linked both ways. Runs again when the option module's selected device
        /// changes, as that changes the I/O on offer.
        /// </summary>
        public void InitializeParametersIo()
        {
            _ioParameterModelBrakeControl = _ioParameterModelFactory.Build(MechanicalBrakeControlSetupIoField.AppsMenu1ReadWriteBit50, IoDirection.AllOutput, IoType.Digital);
            IoParameterViewModelBrakeControl = _ioParameterModelBrakeControl == null
                ? null
                : new IoParameterViewModel.Builder { IoParameterModel = _ioParameterModelBrakeControl }.Build();
            RaisePropertyChanged(nameof(IoParameterViewModelBrakeControl));

            // The mode is read on every call, as this also runs after a module change.
            var mode = (DriveModes)(int)_connectDevice.Mode.Value;
            if (_connectDevice.UnderlyingDevice.Classifier.IsOneOf(Products.Unidrive) || mode == DriveModes.OpenLoop)
            {
                return;
            }

            _ioParameterModelBrakeRelease = _ioParameterModelFactory.Build(MechanicalBrakeControlSetupIoField.BcExternalBrakeReleasedIndicator, IoDirection.AllInput, IoType.Digital);
            IoParameterViewModelBrakeRelease = _ioParameterModelBrakeRelease == null
                ? null
                : new IoParameterViewModel.Builder { IoParameterModel = _ioParameterModelBrakeRelease }.Build();
            RaisePropertyChanged(nameof(IoParameterViewModelBrakeRelease));

            if (_ioParameterModelBrakeControl == null || _ioParameterModelBrakeRelease == null)
            {
                return;
            }

            // Removed first, so repeated calls never link the pair twice.
            _ioParameterModelBrakeControl.SelectedItemChanged -= _ioParameterModelBrakeRelease.OnRemoteSelectedItemChanged;
            _ioParameterModelBrakeRelease.SelectedItemChanged -= _ioParameterModelBrakeControl.OnRemoteSelectedItemChanged;
            _ioParameterModelBrakeControl.SelectedItemChanged += _ioParameterModelBrakeRelease.OnRemoteSelectedItemChanged;
            _ioParameterModelBrakeRelease.SelectedItemChanged += _ioParameterModelBrakeControl.OnRemoteSelectedItemChanged;
        }
    }
}
