/*
 * Drives the encoder auto-configuration panel. Initialize must run first: it maps the model's
 * auto-configuration and encoder-bits parameters into content view-models, picks out the
 * turns-bits, comms-bits and lines-per-rev parameters, and creates ButtonCommand. The first
 * auto-configuration parameter acts as a switch, because while it reads true the command can run
 * and the encoder-bits fields are disabled. Running the command downloads project values to the
 * drive, resets the drive online, uploads the values back to the project and copies the three
 * picked parameters from the device into the model parameters that the description text names.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using AutoMapper;
using FenveZa.Connect.Extensions;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using RENLEZA.Aoi.Models;
using RENLEZA.Aoi.Commands;
using RENLEZA.Aoi.ExtensionMethods;
using RENLEZA.Aoi.Models.EncoderSlot;
using RENLEZA.Aoi.Properties;
using RENLEZA.Aoi.Services.DriveResetService;
using RENLEZA.Aoi.Services.SleepService;
using RENLEZA.Aoi.ViewModels.Content;
using RENLEZA.Aoi.ViewModels.Parameter;
using RENLEZA.Aoi.Fields.Encoder;

namespace RENLEZA.Aoi.ViewModels.Encoder.PlcCm
{
    public sealed class EncoderAutoConfigurationControlViewModel : BindableBase, IEncoderAutoConfigurationControlViewModel
    {
        private readonly IConnectDevice _connectDevice;
        private readonly IConnectCommandManager _connectCommandManager;
        private readonly IMapper _mapper;
        private readonly IDriveResetService _driveResetService;
        private readonly ISleepService _sleepService;

        private IParameterContentViewModel _autoConfigurationParametersViewModel;
        private IParameterContentViewModel _encoderParametersViewModel;
        private IParameterContentViewModel _remainingEncoderParametersViewModel;

        private IParameterModel _rotaryLinesPerRevParameter;
        private IParameterModel _rotaryTurnsBitsParameter;
        private IParameterModel _commsBitsParameter;

        private bool _encoderBitsParametersEnabled;

        public EncoderAutoConfigurationControlViewModel(IConnectDevice connectDevice, IConnectCommandManager connectCommandManager, IMapper mapper, IDriveResetService driveResetService, ISleepService sleepService)
        {
            _connectDevice = connectDevice;
            _connectCommandManager = connectCommandManager;
            _mapper = mapper;
            _driveResetService = driveResetService;
            _sleepService = sleepService;
        }

        /// <summary>
        /// Must be called before the view binds, because ButtonCommand and the content view-models
        /// stay null until it runs.
        /// </summary>
        public void Initialize(IEncoderModel model)
        {
            // Maps the whole auto-configuration list as one content view-model; ToList throws if
            // AutoConfigurationModels is null, whereas EncoderBitsModels below is allowed to be
            // null.
            AutoConfigurationParametersViewModel = _mapper.Map<IParameterContentViewModel>(model.AutoConfigurationModels.ToList());
            var encoderBitsModels = model.EncoderBitsModels?.ToList();

            ButtonCommand = new SimpleCommand(ButtonAction, ButtonCanExecute);

            // Only the first auto-configuration parameter is watched, and its changes re-evaluate
            // whether the encoder-bits fields are editable.
            var autoConfParameter = AutoConfigurationParametersViewModel?.Parameters?.FirstOrDefault();
            if (autoConfParameter != null)
            {
                autoConfParameter.PropertyChanged += SetParametersIsEnabled;
            }

            if (encoderBitsModels != null)
            {
                // Each lookup tries the generic field first, then the P1 variant, then the P2
                // variant, and takes the first one found; the result is null when no variant
                // exists.
                RotaryTurnsBitsParameter = encoderBitsModels.GetParameter(EncoderBitsSetupField.TurnsBits)
                                           ?? encoderBitsModels.GetParameter(EncoderBitsSetupField.P1RotaryTurnsBits)
                                           ?? encoderBitsModels.GetParameter(EncoderBitsSetupField.P2RotaryTurnsBits);
                CommsBitsParameter = encoderBitsModels.GetParameter(EncoderBitsSetupField.P1CommsBits)
                                     ?? encoderBitsModels.GetParameter(EncoderBitsSetupField.P2CommsBits);

                // When a turns-bits parameter exists and comms bits reads 0, both get starting
                // values: turns bits becomes 0 and comms bits becomes 18.
                if (RotaryTurnsBitsParameter != null && CommsBitsParameter?.Value == (PValue)0)
                {
                    RotaryTurnsBitsParameter.SetValue((PValue)0);
                    CommsBitsParameter.SetValue((PValue)18);
                }

                _rotaryLinesPerRevParameter = encoderBitsModels.GetParameter(EncoderBitsSetupField.LinesPerRev)
                                              ?? encoderBitsModels.GetParameter(EncoderBitsSetupField.P1RotaryLinesPerRev)
                                              ?? encoderBitsModels.GetParameter(EncoderBitsSetupField.P2RotaryLinesPerRev);

                // The remaining list is built only when lines-per-rev exists. It holds every
                // encoder-bits parameter except the turns-bits and comms-bits ones, so those two
                // can be shown separately.
                if (_rotaryLinesPerRevParameter != null)
                {
                    var modelsToRemove = new List<IParameterModel> { RotaryTurnsBitsParameter, CommsBitsParameter };
                    var newEncoderBits = encoderBitsModels.Where(x => !modelsToRemove.Contains(x));
                    RemainingEncoderParametersViewModel = _mapper.Map<IParameterContentViewModel>(newEncoderBits);
                }
            }
            EncoderParametersViewModel = _mapper.Map<IParameterContentViewModel>(encoderBitsModels);

            // Sets the initial enabled state without waiting for a parameter change. It raises the
            // description and remaining-list notices because both depend on the parameters just
            // picked, even where no setter reported a change.
            SetParametersIsEnabled(null, null);
            RaisePropertyChanged(nameof(EncoderAutoConfigurationDescription));
            RaisePropertyChanged(nameof(RemainingEncoderParametersViewModel));
        }

        #region GUI Commands

        public ICommand ButtonCommand { get; private set; }

        #endregion

        #region GUI Properties

        // Derived, so the AutoConfigurationParametersViewModel setter's notice carries the new value.
        public bool AutoConfigurationVisible => AutoConfigurationParametersViewModel?.Parameters?.Any() ?? false;

        public IParameterContentViewModel AutoConfigurationParametersViewModel
        {
            get { return _autoConfigurationParametersViewModel; }

            private set
            {
                SetProperty(ref _autoConfigurationParametersViewModel, value, () =>
                {
                    RaisePropertyChanged(nameof(AutoConfigurationVisible));
                });
            }
        }

        public IParameterContentViewModel EncoderParametersViewModel
        {
            get { return _encoderParametersViewModel; }

            private set
            {
                SetProperty(ref _encoderParametersViewModel, value);
            }
        }

        public IParameterContentViewModel RemainingEncoderParametersViewModel
        {
            get { return _remainingEncoderParametersViewModel; }

            private set
            {
                SetProperty(ref _remainingEncoderParametersViewModel, value);
            }
        }

        public IParameterModel RotaryTurnsBitsParameter
        {
            get { return _rotaryTurnsBitsParameter; }

            private set
            {
                SetProperty(ref _rotaryTurnsBitsParameter, value);
            }
        }

        public IParameterModel CommsBitsParameter
        {
            get { return _commsBitsParameter; }

            private set
            {
                SetProperty(ref _commsBitsParameter, value);
            }
        }

        public bool EncoderBitsParametersEnabled
        {
            get { return _encoderBitsParametersEnabled; }

            private set
            {
                SetProperty(ref _encoderBitsParametersEnabled, value);
            }
        }

        /// <summary>
        /// Derived from EncoderBitsParametersEnabled, so SetParametersIsEnabled raises this
        /// property's change itself.
        /// </summary>
        public Brush RotaryTurnsBitsColor => EncoderBitsParametersEnabled ? Brushes.DodgerBlue : Brushes.Gray;

        public string EncoderAutoConfigurationDescription
        {
            get
            {
                // Keeps comms bits, turns bits and lines-per-rev in that order, drops the nulls,
                // and lets the count pick the format.
                var paramsToShow = new List<IParameter> { CommsBitsParameter, RotaryTurnsBitsParameter, _rotaryLinesPerRevParameter }.Where(x => x != null).ToList();

                string msg = string.Empty;
                switch (paramsToShow.Count)
                {
                    case 3:
                        msg = string.Format(Resources.EncoderAutoConfiguration_Description_3param, CommsBitsParameter.Caption, RotaryTurnsBitsParameter.Caption, _rotaryLinesPerRevParameter.Caption);
                        break;

                    // Uses the filtered list, so when turns bits is missing the two captions are
                    // comms bits followed by lines-per-rev.
                    case 2:
                        msg = string.Format(Resources.EncoderAutoConfiguration_Description_2param, paramsToShow[0].Caption, paramsToShow[1].Caption);
                        break;

                    case 1:
                        msg = string.Format(Resources.EncoderAutoConfiguration_Description_1param, paramsToShow[0].Caption);
                        break;
                }

                // When no parameter was found, the switch leaves msg empty and the result is a
                // single space followed by the second description.
                msg = msg + " " + Resources.EncoderAutoConfiguration_Description2;

                return msg;
            }
        }

        #endregion

        #region GUI Event Handlers

        /// <summary>
        /// The download comes before the reset and the upload comes after it, so the values
        /// uploaded to the project are the ones the drive holds after resetting. A named command is
        /// skipped silently when the command manager returns null for it.
        /// </summary>
        private void ButtonAction(object o)
        {
            //download AMC config values to drive
            _connectCommandManager.GetCommandByName("DownloadProjectValuesToDriveCommand")?.Execute(_connectDevice.UnderlyingDevice);

            _connectDevice.GoOnlineAndExecute(() =>
            {
                //reset the drive
                _driveResetService.ResetDrive();

                //upload autoconfigured params to projectfile
                _connectCommandManager.GetCommandByName("UploadValuesToProjectDriveCommand")?.Execute(_connectDevice.UnderlyingDevice);

                //wait before continuing in case value display is slow to update
                _sleepService.Sleep(1000);

                // Runs inside the same callback after the pause, so the device values are read
                // only after the reset and upload have been issued.
                UpdateParameters();
            });
        }

        /// <summary>
        /// Reads each of the three picked parameters from the device by name and writes that value
        /// into the matching model parameter; any parameter not found in Initialize is skipped.
        /// </summary>
        private void UpdateParameters()
        {
            if (RotaryTurnsBitsParameter != null)
            {
                var rotaryTurnsBitsValue = _connectDevice.Parameter(RotaryTurnsBitsParameter.Name).Value;
                RotaryTurnsBitsParameter.SetValue(rotaryTurnsBitsValue);
            }

            if (CommsBitsParameter != null)
            {
                var commsBitsValue = _connectDevice.Parameter(CommsBitsParameter.Name).Value;
                CommsBitsParameter.SetValue(commsBitsValue);
            }

            if (_rotaryLinesPerRevParameter != null)
            {
                var rotaryLinesPerRev = _connectDevice.Parameter(_rotaryLinesPerRevParameter.Name).Value;
                _rotaryLinesPerRevParameter.SetValue(rotaryLinesPerRev);
            }
        }

        private bool ButtonCanExecute(object o)
        {
            // True only when a first auto-configuration parameter exists and its value reads true;
            // a null anywhere along the chain gives false. The argument is unused, so callers can
            // pass null.
            return AutoConfigurationParametersViewModel?.Parameters?.FirstOrDefault()?.Value.AsBool == true;
        }

        /// <summary>
        /// Hooked to the first auto-configuration parameter's PropertyChanged and also called from
        /// Initialize with null arguments, which it ignores. The encoder-bits fields are enabled
        /// exactly when the command cannot run.
        /// </summary>
        private void SetParametersIsEnabled(object sender, PropertyChangedEventArgs e)
        {
            EncoderBitsParametersEnabled = !ButtonCanExecute(null);
            RaisePropertyChanged(nameof(RotaryTurnsBitsColor));
        }
        #endregion
    }
}
