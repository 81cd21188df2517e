/*
 * Drives an encoder auto-configuration panel. Initialize picks the rotary turns-bits, comms-bits
 * and lines-per-rev parameters out of the encoder model and maps parameter groups into content
 * view models for display. It also watches the first auto-configuration parameter, which switches
 * the bits parameters between editable and locked. While that parameter reads true the command can
 * run: it downloads project values to the drive, then, online, resets the drive, uploads values
 * back, pauses, and copies the drive's live values into the cached parameters. ButtonCommand stays
 * null until Initialize runs, and the description lists only parameters Initialize found.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using System.Windows.Media;
using AutoMapper;
using FenveZa.Common.TraceUtils;
using FenveZa.Connect.Extensions;
using FenveZa.GuidedSetup.PlcControlledMotion.Properties;
using FenveZa.GuidedSetup.Shared.Commands;
using FenveZa.GuidedSetup.Shared.ExtensionMethods;
using FenveZa.GuidedSetup.Shared.Fields.Encoder;
using FenveZa.GuidedSetup.Shared.Models.EncoderSlot;
using FenveZa.GuidedSetup.Shared.Services.ContextHelpService;
using FenveZa.GuidedSetup.Shared.Services.DriveResetService;
using FenveZa.GuidedSetup.Shared.Services.SleepService;
using FenveZa.Parameters;
using FenveZa.SDK.Extensions.Controls.GuidedSetup;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.ExtensionMethods;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Models;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.ViewModels;

namespace FenveZa.GuidedSetup.PlcControlledMotion.ViewModels.Encoder
{
    [TraceEnabled]
    public sealed class EncoderAutoConfigurationControlViewModel
        : BindableBase, IEncoderAutoConfigurationControlViewModel
    {
        #region Private members

        private readonly IConnectDevice _connectDevice;
        private readonly IConnectCommandManager _connectCommandManager;
        private readonly IMapper _mapper;
        private readonly IDriveResetService _driveResetService;
        private readonly ISleepService _sleepService;

        /// <summary>
        /// Three content views: auto-configuration switches, the full encoder-bits list, and that
        /// list without turns and comms bits.
        /// </summary>
        private IParameterContentViewModel _autoConfigurationParametersViewModel;
        private IParameterContentViewModel _encoderParametersViewModel;
        private IParameterContentViewModel _remainingEncoderParametersViewModel;
        /// <summary>
        /// Has no public property; it feeds the description, gates the remaining-parameters view
        /// and is refreshed by UpdateParameters.
        /// </summary>
        private IParameterModel _rotaryLinesPerRevParameter;
        private IParameterModel _rotaryTurnsBitsParameter;
        private IParameterModel _commsBitsParameter;
        /// <summary>
        /// Inverse of the auto-configuration switch: true means the bits parameters may be edited
        /// by hand.
        /// </summary>
        private bool _encoderBitsParametersEnabled;

        #endregion Private members

        #region Public methods and constructors

        /// <summary>
        /// Only stores services; nothing is read or built until Initialize is called.
        /// </summary>
        public EncoderAutoConfigurationControlViewModel(IConnectDevice connectDevice,
            IConnectCommandManager connectCommandManager, IMapper mapper,
            IDriveResetService driveResetService, ISleepService sleepService)
        {
            _connectDevice = connectDevice;
            _connectCommandManager = connectCommandManager;
            _mapper = mapper;
            _driveResetService = driveResetService;
            _sleepService = sleepService;
        }

        public void Initialize(IEncoderModel model)
        {
            // The setter also raises AutoConfigurationVisible, so the panel shows or hides with
            // this assignment.
            AutoConfigurationParametersViewModel =
                _mapper.Map<IParameterContentViewModel>(model.AutoConfigurationModels.ToList());

            // A model without encoder-bits models leaves this null and the whole lookup block
            // below is skipped.
            var encoderBitsModels = model.EncoderBitsModels?.ToList();

            ButtonCommand = new SimpleCommand(ButtonAction, ButtonCanExecute);

            var autoConfigParam = AutoConfigurationParametersViewModel?.Parameters?.FirstOrDefault();
            // Only the first auto-configuration parameter is watched, the same one
            // ButtonCanExecute reads; any property change on it recomputes the enabled state.
            if (autoConfigParam != null)
                autoConfigParam.PropertyChanged += SetParametersIsEnabled;

            if (encoderBitsModels != null)
            {
                // Fallback order is generic field, then P1, then P2; the first non-null wins, so a
                // model carrying only the P2 field still resolves.
                RotaryTurnsBitsParameter =
                    encoderBitsModels.GetParameter(EncoderBitsSetupField.TurnsBits) ??
                    encoderBitsModels.GetParameter(EncoderBitsSetupField.P1RotaryTurnsBits) ??
                    encoderBitsModels.GetParameter(EncoderBitsSetupField.P2RotaryTurnsBits);

                CommsBitsParameter = encoderBitsModels.GetParameter(EncoderBitsSetupField.P1CommsBits) ??
                                     encoderBitsModels.GetParameter(EncoderBitsSetupField.P2CommsBits);

                // If the comms bits are zero, reset the turns bits and default the comms bits
                if (RotaryTurnsBitsParameter != null)
                    if (CommsBitsParameter?.Value == 0)
                    {
                        RotaryTurnsBitsParameter.SetValue(0);
                        CommsBitsParameter.SetValue(18);
                    }

                // Same fallback order as the turns bits: generic, P1, then P2.
                _rotaryLinesPerRevParameter = encoderBitsModels.GetParameter(EncoderBitsSetupField.LinesPerRev) ??
                                              encoderBitsModels.GetParameter(EncoderBitsSetupField.P1RotaryLinesPerRev) ??
                                              encoderBitsModels.GetParameter(EncoderBitsSetupField.P2RotaryLinesPerRev);

                if (_rotaryLinesPerRevParameter != null)
                {
                    // The remaining view omits turns and comms bits because those two are bound
                    // separately; without a lines-per-rev parameter this view is not built and
                    // keeps its earlier value.
                    var modelsToRemove = new List<IParameterModel>
                        {RotaryTurnsBitsParameter, CommsBitsParameter};

                    var parametersContentViewModel = encoderBitsModels.Where(x => !modelsToRemove.Contains(x));
                    RemainingEncoderParametersViewModel = _mapper.Map<IParameterContentViewModel>(parametersContentViewModel);
                }
            }

            // Unlike the remaining view, this one holds every encoder-bits model, turns and comms
            // included.
            EncoderParametersViewModel = _mapper.Map<IParameterContentViewModel>(encoderBitsModels);

            // Seeds the enabled state and colour once, before any change event arrives; the
            // handler ignores its null arguments.
            SetParametersIsEnabled(null, null);

            // The description is computed from the parameters found above, so it needs an explicit
            // notice.
            RaisePropertyChanged(nameof(EncoderAutoConfigurationDescription));
            // Raised again because the setter only notifies on a change, and the branch above may
            // not have set it.
            RaisePropertyChanged(nameof(RemainingEncoderParametersViewModel));
        }

        #endregion Public methods and constructors

        #region Public properties

        public ICommand ButtonCommand { get; private set; }

        // Derived, so the AutoConfigurationParametersViewModel setter's notice carries the new value.
        public bool AutoConfigurationVisible => AutoConfigurationParametersViewModel?.Parameters?.Any() == true;

        public IParameterContentViewModel AutoConfigurationParametersViewModel
        {
            get => _autoConfigurationParametersViewModel;
            private set => SetProperty(ref _autoConfigurationParametersViewModel, value, nameof(AutoConfigurationParametersViewModel),
                () => RaisePropertyChanged(nameof(AutoConfigurationVisible)));
        }

        public IParameterContentViewModel EncoderParametersViewModel
        {
            get => _encoderParametersViewModel;
            private set => SetProperty(ref _encoderParametersViewModel, value, nameof(EncoderParametersViewModel));
        }

        public IParameterContentViewModel RemainingEncoderParametersViewModel
        {
            get => _remainingEncoderParametersViewModel;
            private set => SetProperty(ref _remainingEncoderParametersViewModel, value, nameof(RemainingEncoderParametersViewModel));
        }

        public IParameterModel RotaryTurnsBitsParameter
        {
            get => _rotaryTurnsBitsParameter;
            private set => SetProperty(ref _rotaryTurnsBitsParameter, value, nameof(RotaryTurnsBitsParameter));
        }

        public IParameterModel CommsBitsParameter
        {
            get => _commsBitsParameter;
            private set => SetProperty(ref _commsBitsParameter, value, nameof(CommsBitsParameter));
        }

        public bool EncoderBitsParametersEnabled
        {
            get => _encoderBitsParametersEnabled;
            private set => SetProperty(ref _encoderBitsParametersEnabled, value, nameof(EncoderBitsParametersEnabled));
        }

        /// <summary>
        /// Computed, so the EncoderBitsParametersEnabled setter does not notify it;
        /// SetParametersIsEnabled raises it by hand.
        /// </summary>
        public Brush RotaryTurnsBitsColor => EncoderBitsParametersEnabled ? Brushes.DodgerBlue : Brushes.Gray;

        public string EncoderAutoConfigurationDescription
        {
            get
            {
                // List order (comms, turns, lines) decides which captions the one- and
                // two-parameter texts use.
                var relevantParameters = new List<IParameter>
                    {
                        CommsBitsParameter,
                        RotaryTurnsBitsParameter,
                        _rotaryLinesPerRevParameter
                    }
                    .Where(x => x != null).ToList();

                var description = string.Empty;

                // With none found the switch leaves the text empty, so the result is a space
                // followed by the second resource text.
                switch (relevantParameters.Count)
                {
                    case 3:
                        description = string.Format(Resources.EncoderAutoConfiguration_Description_3param,
                            CommsBitsParameter.Caption, RotaryTurnsBitsParameter.Caption,
                            _rotaryLinesPerRevParameter.Caption);
                        break;
                    case 2:
                        // Example: only comms and lines-per-rev found gives the list [comms,
                        // lines], so their captions fill the slots in that order.
                        description = string.Format(Resources.EncoderAutoConfiguration_Description_2param,
                            relevantParameters[0].Caption, relevantParameters[1].Caption);
                        break;
                    case 1:
                        description = string.Format(Resources.EncoderAutoConfiguration_Description_1param,
                            relevantParameters[0].Caption);
                        break;
                }

                description += " " + Resources.EncoderAutoConfiguration_Description2;
                return description;
            }
        }

        #endregion Public properties

        #region Private methods

        /// <summary>
        /// Download the project values to the drive, reset it and then record the updated parameters in
        /// our cached model.
        /// </summary>
        private void ButtonAction(object o)
        {
            // If no command has this name, the call is skipped silently and the reset and upload
            // still run.
            _connectCommandManager.GetCommandByName("DownloadProjectValuesToDriveCommand")
                ?.Execute(_connectDevice.UnderlyingDevice);

            // The download runs before going online; the reset, upload, pause and read-back all
            // run inside the online callback, in that order.
            _connectDevice.GoOnlineAndExecute(() =>
                {
                    _driveResetService.ResetDrive();

                    _connectCommandManager.GetCommandByName("UploadValuesToProjectDriveCommand")
                        ?.Execute(_connectDevice.UnderlyingDevice);

                    // Pauses between the upload and reading the values back in UpdateParameters.
                    _sleepService.Sleep(1000);

                    UpdateParameters();
                }
            );
        }

        /// <summary>
        /// For each cached parameter found in Initialize, reads the device parameter with the same
        /// name and writes its value into the model; missing parameters are skipped.
        /// </summary>
        private void UpdateParameters()
        {
            if (RotaryTurnsBitsParameter != null)
            {
                var turnsBits= _connectDevice.Parameter(RotaryTurnsBitsParameter.Name).Value;
                RotaryTurnsBitsParameter.SetValue(turnsBits);
            }

            if (CommsBitsParameter != null)
            {
                var commsBits = _connectDevice.Parameter(CommsBitsParameter.Name).Value;
                CommsBitsParameter.SetValue(commsBits);
            }

            if (_rotaryLinesPerRevParameter != null)
            {
                var linesBits = _connectDevice.Parameter(_rotaryLinesPerRevParameter.Name).Value;
                _rotaryLinesPerRevParameter.SetValue(linesBits);
            }
        }

        /// <summary>
        /// True only when the first auto-configuration parameter exists and its value reads true as
        /// a bool; any null on the way gives false.
        /// </summary>
        private bool ButtonCanExecute(object o)
            => AutoConfigurationParametersViewModel?.Parameters?.FirstOrDefault()?.Value.AsBool ?? false;

        private void SetParametersIsEnabled(object sender, PropertyChangedEventArgs e)
        {
            // Editing of the bits parameters is allowed exactly when auto-configuration cannot
            // run.
            EncoderBitsParametersEnabled = !ButtonCanExecute(null);
            RaisePropertyChanged(nameof(RotaryTurnsBitsColor));
        }

        #endregion Private methods
    }
}
