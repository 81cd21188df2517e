using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using FenveZa.Common.Extensions;
using FenveZa.Common.Utils.MVVM.ViewModels;
using FenveZa.Devices;
using FenveZa.Menus;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Services.UI.Views;
using FenveZa.Virgo.Views.Options.OptionViewCommon.Events;
using FenveZa.Virgo.Views.Options.SafetyViews.Encoders;
using FenveZa.Virgo.Views.Options.SafetyViews.Parameters;
using FenveZa.Virgo.Views.Options.SafetyViews.Parameters.Values;
using FenveZa.Virgo.Views.Options.SafetyViews.Strings;
using NLog;

namespace FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.Setup
{
    /// <summary>
    /// ViewModel for the view relating to a single encoder channel.
    /// </summary>
    public class EncoderChannelViewModel : ViewModelBase
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        private readonly EncoderType[] _safeEnDatControlEncoders = new[] { EncoderType.EnDat, EncoderType.SafeEnDat };

        private SetupMainViewModel _mainViewModel;

        private readonly int _channelNumber;
        private readonly string _channelTitle;

        private bool _isDriveEncoder;
        private bool _isSourceSelected;
        private EncoderType _encoderType;
        private bool _hasSelectedDevice;
        private readonly IEnumerable<EncoderInterface> _encoderInterfaces;
        private bool _isInitialised;
        private bool _hasDriveEncoderTypeInvalidWarning;
        private IDrive _parentDrive;
        private ISafetyParameter _reversedParameter;
        private ISafetyParameter[] _encoderSetupParameters;
        private IVersion _databaseVersion;
        private bool _driveEnDatIsSafeEnDat;

        /// <summary>
        /// Event raised when the encoder type is set.
        /// </summary>
        internal event EventHandler EncoderTypeChanged;

        /// <summary>
        /// Event raised when the drive's encoder parameters have been copied to the module.
        /// This is when the validation states of the module parameters need reconsidering.
        /// </summary>
        internal event EventHandler DriveParameterValuesCopied;

        /// <summary>
        /// Event raised when something has happened to do with encoder validation. See usages of this event for those circumstances.
        /// </summary>
        internal event EventHandler ValidationPropertiesChanged;

        /// <summary>
        /// Gets the speed feedback source parameter.
        /// </summary>
        public ISafetyParameter SpeedFeedbackSourceParameter { get; private set; }

        /// <summary>
        /// Gets the encoder type parameter.
        /// </summary>
        public ISafetyParameter EncoderTypeParameter { get; private set; }

        /// <summary>
        /// Gets the selected encoder interface on the module, if any.
        /// </summary>
        internal EncoderInterface EncoderInterface { get; }

        private EncoderInterface DriveEncoderInterface => _encoderInterfaces?.FirstOrDefault(i => i.EncoderSource == EncoderSource);

        /// <summary>
        /// Get the encoder type parameter corresponding to the kit channel.
        /// </summary>
        public IParameter DriveEncoderTypeParameter => DriveEncoderInterface?.EncoderTypeParameter;

        /// <summary>
        /// Assumes a drive interface exists for the current source. If it does not, this throws
        /// instead of returning None.
        /// </summary>
        private EncoderType DriveEncoderType => DriveEncoderInterface.GetEncoderType(DriveEncoderTypeParameter.Value) ?? EncoderType.None;

        /// <summary>
        /// True only for a drive source on channel 1 whose drive type is EnDat or SafeEnDat.
        /// </summary>
        public bool SafeEnDatSettingIsValid => IsDriveEncoder && _channelNumber == 1 && _safeEnDatControlEncoders.Contains(DriveEncoderType);

        /// <summary>
        /// Gets the selected encoder source.
        /// </summary>
        internal EncoderSource EncoderSource { get; private set; }

        /// <summary>
        /// Gets or sets a flag indicating whether a device is selected.
        /// </summary>
        public bool HasSelectedDevice
        {
            get => _hasSelectedDevice;
            set
            {
                if (_hasSelectedDevice != value)
                {
                    _hasSelectedDevice = value;
                    RaisePropertyChanged(() => HasSelectedDevice);
                }
            }
        }

        /// <summary>
        /// Gets a flag indicating whether the selected drive encoder has an invalid encoder type.
        /// </summary>
        public bool HasDriveEncoderTypeInvalidWarning
        {
            get => _hasDriveEncoderTypeInvalidWarning;
            set
            {
                if (_hasDriveEncoderTypeInvalidWarning != value)
                {
                    _hasDriveEncoderTypeInvalidWarning = value;
                    RaisePropertyChanged(() => HasDriveEncoderTypeInvalidWarning);
                }
            }
        }

        /// <summary>
        /// Gets a flag indicating whether a source is selected.
        /// </summary>
        public bool IsSourceSelected
        {
            get => _isSourceSelected;
            private set
            {
                if (_isSourceSelected != value)
                {
                    _isSourceSelected = value;
                    RaisePropertyChanged(() => IsSourceSelected);
                }
            }
        }

        /// <summary>
        /// Gets a flag indicating whether a drive encoder is selected.
        /// </summary>
        public bool IsDriveEncoder
        {
            get => _isDriveEncoder;
            private set
            {
                if (_isDriveEncoder != value)
                {
                    _isDriveEncoder = value;
                    RaisePropertyChanged(() => IsDriveEncoder);
                    RaisePropertyChanged(() => SafeEnDatSettingIsValid);
                }
            }
        }

        /// <summary>
        /// Gets a flag indicating whether the selected drive EnDat encoder is actually of type SafeEnDat.
        /// </summary>
        public bool DriveEnDatIsSafeEnDat
        {
            get => _driveEnDatIsSafeEnDat;
            set
            {
                // No equality check is done here. Every assignment notifies listeners and, for a
                // drive source, copies the drive's parameters again.
                _driveEnDatIsSafeEnDat = value;
                RaisePropertyChanged(nameof(DriveEnDatIsSafeEnDat));
                if (IsDriveEncoder)
                {
                    RaisePropertyChanged(() => DriveEnDatIsSafeEnDat);
                    CopyDriveParametersToModule();
                }
            }
        }

        public ObservableCollection<string> WarningMessages { get; } = new ObservableCollection<string>();
        public ObservableCollection<string> InformationMessages { get; } = new ObservableCollection<string>();

        internal EncoderChannelViewModel(int channelNumber, string channelTitle, EncoderInterface encoderInterface, IEnumerable<EncoderInterface> encoderInterfaces)
        {
            _channelNumber = channelNumber;
            _channelTitle = channelTitle;
            EncoderInterface = encoderInterface;

            if (EncoderInterface != null)
            {
                // This must be uniquely handled in case if a drive or module is offline and as a result driver parameters will become readonly
                if (EncoderInterface.RotaryTurnsBitsParameter != null)
                {
                    // Unsubscribing before subscribing keeps a handler from being attached twice.
                    EncoderInterface.RotaryTurnsBitsParameter.ParameterValueChanged -= OnRotaryTurnsBitsParameter_ParameterValueChanged;
                    EncoderInterface.RotaryTurnsBitsParameter.ParameterValueChanged += OnRotaryTurnsBitsParameter_ParameterValueChanged;
                }

                if (EncoderInterface.CommsBaudRateParameter != null)
                {
                    EncoderInterface.CommsBaudRateParameter.ParameterValueChanged -= OnCommsBaudRateParameter_ParameterValueChanged;
                    EncoderInterface.CommsBaudRateParameter.ParameterValueChanged += OnCommsBaudRateParameter_ParameterValueChanged;
                }
            }

            _encoderInterfaces = encoderInterfaces;
            _encoderType = EncoderType.None;
        }

        /// <summary>
        /// Initializes the EncoderChannelViewModel with the necessary parameters and dependencies.
        /// </summary>
        /// <param name="mainViewModel">The main view model that contains the drive and module information.</param>
        internal void Initialise(SetupMainViewModel mainViewModel)
        {
            _mainViewModel = mainViewModel;

            // Getting Parent drive from module
            if (mainViewModel.ViewDevice is IOption module)
            {
                _parentDrive = module.ParentDrive;
                _databaseVersion = module.Classifier.Version;
            }

            // This reads the module interface's own type. It runs before the source handler is
            // attached so the SafeEnDat flag is already set when the first copy runs. The setter
            // can itself copy when the channel is already a drive source.
            var driveEncoderType = EncoderInterface.GetEncoderType(EncoderInterface.EncoderTypeParameter.Value);
            DriveEnDatIsSafeEnDat = driveEncoderType == EncoderType.SafeEnDat;

            // Create the encoder source parameter now that the encoder is set in the back reference.
            SpeedFeedbackSourceParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter("S" + _channelNumber + "SafeSpeedFb", this);
            SpeedFeedbackSourceParameter.ParameterValueChanged -= OnSpeedFeedbackSourceParameter_ParameterValueChanged;
            SpeedFeedbackSourceParameter.ParameterValueChanged += OnSpeedFeedbackSourceParameter_ParameterValueChanged;
            // Raised once so the source state, mnemonics and copy reflect the stored value.
            // _isInitialised is still false at this point.
            SpeedFeedbackSourceParameter.RaiseParameterValueChanged();
            RestrictMnemonicsForFeedbackSource();

            // Create the encoder status parameter
            _reversedParameter = CreateReversedParameter(mainViewModel); // This may return null if it's not supported in the SafetyModules xml file.

            // Get the valid encoder setup parameters
            var parameters = new List<ISafetyParameter>();
            if (_reversedParameter != null)
            {
                parameters.Add(_reversedParameter);
            }

            parameters.AddRange(EncoderInterface.EncoderSetupParameters);
            _encoderSetupParameters = parameters.ToArray();

            // Get the parameter representing the encoder being used on this input.
            EncoderTypeParameter = EncoderInterface.EncoderTypeParameter;
            EncoderTypeParameter.ParameterValueChanged -= OnEncoderTypeParameter_ParameterValueChanged;
            EncoderTypeParameter.ParameterValueChanged += OnEncoderTypeParameter_ParameterValueChanged;
            // Raises the type handler with _isInitialised still false, so the stored type sets
            // EncoderType without the automatic secondary values.
            EncoderTypeParameter.RaiseParameterValueChanged();

            // IsInitialised must be set here so that the commsBaudRate notification is missed during initialisation.
            _isInitialised = true;
        }

        /// <summary>
        /// Gets the encoder type.  The encoder type is based on the value of the EncoderTypeParameter,
        /// which depends on the SpeedFeedbackSource parameter.
        /// </summary>
        internal EncoderType EncoderType
        {
            get => _encoderType;
            private set
            {
                if (_encoderType != value)
                {
                    _encoderType = value;

                    // Feedback parameters recheck their state for the new type before listeners
                    // are told. Handlers of EncoderTypeChanged therefore see valid states that are
                    // already current.
                    HasSelectedDevice = EncoderType != EncoderType.None;

                    foreach (var feedbackParameter in _encoderSetupParameters.OfType<FeedbackParameter>())
                    {
                        feedbackParameter.CheckParameterState(EncoderType);
                    }

                    RaiseEncoderTypeChanged();
                    RaisePropertyChanged(() => EncoderType);
                    RaisePropertyChanged(() => SafeEnDatSettingIsValid);
                }
            }
        }

        /// <summary>
        /// Gets the valid encoder setup parameters.
        /// </summary>
        public ISafetyParameter[] ValidEncoderSetupParameters
        {
            get
            {
                var parameters = new List<ISafetyParameter>();
                // Turns bits are hidden for a non-drive channel with no type or with Sc, since
                // they are fixed at 25 there.
                if (!IsDriveEncoder
                    && (EncoderType == EncoderType.None
                        || EncoderType == EncoderType.Sc))
                {
                    parameters.Add(EncoderInterface.RotaryTurnsBitsParameter);
                }

                // Only parameters that are currently valid are listed. The result is null until
                // Initialise has built _encoderSetupParameters.
                return _encoderSetupParameters?.Except(parameters).Where(p => p?.ParameterValidState == UiValidStatus.Valid).ToArray();
            }
        }

        /// <summary>
        /// Dispose class
        /// </summary>
        public override void Dispose()
        {
            // Assumes Initialise has run. Otherwise SpeedFeedbackSourceParameter is null.
            SpeedFeedbackSourceParameter.ParameterValueChanged -= OnSpeedFeedbackSourceParameter_ParameterValueChanged;
            if (EncoderTypeParameter != null)
            {
                EncoderTypeParameter.ParameterValueChanged -= OnEncoderTypeParameter_ParameterValueChanged;
            }
            
            if (EncoderInterface != null)
            {
                if (EncoderInterface.RotaryTurnsBitsParameter != null)
                {
                    EncoderInterface.RotaryTurnsBitsParameter.ParameterValueChanged -= OnRotaryTurnsBitsParameter_ParameterValueChanged;
                }
                
                if (EncoderInterface.CommsBaudRateParameter != null)
                {
                    EncoderInterface.CommsBaudRateParameter.ParameterValueChanged -= OnCommsBaudRateParameter_ParameterValueChanged;
                }
            }

            _mainViewModel = null;
            base.Dispose();
        }

        internal void AddWarning(string warning, string resolution = null)
        {
            // The channel title is added so the same warning can be told apart between channels.
            // Any resolution text goes on its own line.
            var warningMessage = string.Format(CultureInfo.CurrentCulture, SR.EncoderWarning_WarningOnChannel, warning, _channelTitle);
            if (resolution != null)
            {
                warningMessage += Environment.NewLine + resolution;
            }

            WarningMessages.Add(warningMessage);
        }

        internal void DefaultUnusedChannel(SetupMainViewModel mainViewModel)
        {
            // Unused channel
            if (EncoderSource != EncoderSource.None)
            {
                return;
            }

            Logger.Debug("Updating encoder setup parameters to default values for unused encoder channel {0}", _channelNumber);

            var encoderSetupMenu = mainViewModel.ViewDevice.Menu("EncoderSetup");
            if (encoderSetupMenu == null)
            {
                Logger.Error("Failed to find menu 'EncoderSetup'");
                return;
            }

            if (SpeedFeedbackSourceParameter == null)
            {
                Logger.Error("Feedback source parameter not defined for channel {0}", _channelNumber);
                return;
            }

            // Parameters of interest are those after this parameter up to and including the parameter which is physically 72 after it (which is the last param of the encoder setup)
            var fromOffset = SpeedFeedbackSourceParameter.ParamNumber + 1;
            // Covers the 72 parameters after the source parameter: with source number 100, from
            // 101 up to and including 172. Both bounds are checked on ParamNumber.
            var toOffset = SpeedFeedbackSourceParameter.ParamNumber + 72;

            foreach (var parameter in encoderSetupMenu.Parameters)
            {
                // Only parameters that are writeable and have a default are reset. A module
                // parameter is reset only when its value differs from the default, so a second
                // call on a channel that is already defaulted changes nothing.
                if (parameter.ParamNumber >= fromOffset && parameter.ParamNumber <= toOffset && !parameter.NoDefault && parameter.Writeable)
                {
                    // Identify the matching module param
                    var moduleParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(parameter.Name);
                    if (moduleParameter != null && moduleParameter.Value != moduleParameter.Default)
                    {
                        Logger.Debug("Defaulting parameter {0} ({1})", moduleParameter.Identifier, moduleParameter.FullContextCaption);
                        moduleParameter.DefaultValue();
                    }
                }
            }
        }

        private ISafetyParameter CreateReversedParameter(SetupMainViewModel mainViewModel)
        {
            var reversedEncoderTypes = new[]
            {
                EncoderType.Ab,
                EncoderType.Sc,
                EncoderType.EnDat,
                EncoderType.Ssi
            };

            var parameterName = $"S{_channelNumber}Reversed";
            return mainViewModel.ParameterFactory.GenerateFeedbackParameter(parameterName, this, reversedEncoderTypes);
        }

        /// <summary>
        /// Limits the feedback source choices to those this channel can use. This has no effect
        /// unless the source parameter is a SafetyParameter.
        /// </summary>
        private void RestrictMnemonicsForFeedbackSource()
        {
            if (SpeedFeedbackSourceParameter is SafetyParameter sourceParameter)
            {
                // Primary encoder input
                if (_channelNumber == 1)
                {
                    var driveEncoderInterface = _encoderInterfaces.Any(i => i.EncoderSource == EncoderSource.DriveP1);
                    if (!driveEncoderInterface)
                    {
                        // Channel 1 offers source 1, the drive's primary encoder, only when an
                        // interface for DriveP1 exists. Values 0 and 3 are always offered.
                        sourceParameter.RestrictMnemonics(new long[] { 0, 3 });
                    }
                    else
                    {
                        sourceParameter.RestrictMnemonics(new long[] { 0, 1, 3 });
                    }

                    return;
                }

                // Secondary encoder input
                var driveEncoderInterface2 = _encoderInterfaces.Any(i => i.EncoderSource == EncoderSource.DriveP2);
                if (!driveEncoderInterface2)
                {
                    sourceParameter.RestrictMnemonics(new long[] { 0, 4 });
                }
                else
                {
                    // Channel 2 uses sources 2 and 4 in place of 1 and 3, and offers 2 only when a
                    // DriveP2 interface exists.
                    sourceParameter.RestrictMnemonics(new long[] { 0, 2, 4 });
                }
            }
        }

        private void RaiseEncoderTypeChanged()
        {
            EncoderTypeChanged?.Invoke(this, new EventArgs());
        }

        private void OnSpeedFeedbackSourceParameter_ParameterValueChanged(object sender, ParameterValueChangedEventArgs e)
        {
            // Determine associated encoder interface (if any)
            var speedFeedbackSource = e.NewValue.AsInt;
            // The integer is parsed through its string form, so a value with no matching enum name
            // leaves the channel without a source. Note that Enum.TryParse also accepts numeric
            // strings, including values that are not defined in the enum.
            if (!System.Enum.TryParse(speedFeedbackSource.ToString(), out EncoderSource encoderSource))
            {
                IsDriveEncoder = false;
                EncoderSource = EncoderSource.None;
                IsSourceSelected = false;
                return;
            }

            EncoderSource = encoderSource;
            IsSourceSelected = encoderSource != EncoderSource.None;
            IsDriveEncoder = encoderSource == EncoderSource.DriveP1 || encoderSource == EncoderSource.DriveP2;

            // During start-up the stored encoder type is kept. Only a change of source made later
            // by the user resets the type for SafetyPA or SafetyPB.
            if (_mainViewModel.PostInitialiseIsComplete)
            {
                // If the channel encoder is being used as either a PA or PB then the encoder type must be default since these channels cannot be used
                // with standard delta-x encoders.
                if (encoderSource == EncoderSource.SafetyPA || encoderSource == EncoderSource.SafetyPB)
                {
                    EncoderTypeParameter?.DefaultValue();
                }
            }

            if (EncoderInterface.CommsBaudRateParameter is SafetyParameter commsBaudRateParameter)
            {
                if (IsDriveEncoder)
                {
                    // Ensure all standard mnemonics are correct (for offline only, the parameter will be readonly for drive or module)
                    commsBaudRateParameter.RestoreStandardMnemonics();
                }
                else
                {
                    // Ensure that mnemonics only include 100k, 200k, 500k, 1M or 2M
                    commsBaudRateParameter.RestrictMnemonics(new long[] { 0, 1, 2, 3 ,4 });
                    if (commsBaudRateParameter.Value.AsInt > 4)
                    {
                        commsBaudRateParameter.DefaultValue();
                    }
                }

                RaisePropertyChanged(() => ValidEncoderSetupParameters);
            }

            // Runs after the baud rate mnemonics are changed, so the drive's baud rate is copied
            // into the module once the standard mnemonics are restored.
            CopyDriveParametersToModule();

            RaiseEncoderTypeChanged();
        }

        internal void CopyDriveParametersToModule()
        {
            // Do not copy parameters if source is not drive, there is no drive or drive online
            if (!IsDriveEncoder || _parentDrive == null || _parentDrive.IsOnline)
            {
                return;
            }

            Logger.Debug($"Copying drive encoder parameters to module");

            var moduleInterface = EncoderInterface;
            var driveInterface = DriveEncoderInterface;

            if (driveInterface == null)
            {
                Logger.Warn("Cannot copy encoder parameters because failed to find drive encoder interface for source {0}", EncoderSource);
                return;
            }

            CopyDriveParametersToModule(driveInterface, moduleInterface);
        }

        private void CopyDriveParametersToModule(EncoderInterface driveInterface, EncoderInterface moduleInterface)
        {
            // Setup values are copied only after the type has been copied. Copying the type first
            // lets the module's visibility and valid state match the new type, and
            // CopyParameterValue depends on those.
            if (CopyEncoderType(driveInterface, moduleInterface))
            {
                Logger.Debug("Copying encoder values from drive interface {0} to module interface {1}", driveInterface.EncoderSource, moduleInterface.EncoderSource);
                CopyParameterValues(driveInterface.EncoderSetupParameters, moduleInterface.EncoderSetupParameters);
                DriveParameterValuesCopied?.Invoke(this, new EventArgs());
            }
            else
            {
                Logger.Debug("Not copying encoder values from drive interface {0} to module interface {1} because source device type {2} is not valid on the module interface", driveInterface.EncoderSource, moduleInterface.EncoderSource, driveInterface.EncoderTypeParameter.Value.AsInt);
            }
        }

        private bool CopyEncoderType(EncoderInterface driveInterface, EncoderInterface moduleInterface)
        {
            var driveEncoderTypeName = driveInterface.EncoderTypeParameter.MnemonicCaption;

            // This casting fix the problem until we had a new xml driver and module's encoder type will be updated
            if (driveEncoderTypeName == EncoderType.EnDat.GetDescription() && DriveEnDatIsSafeEnDat)
            {
                driveEncoderTypeName = EncoderType.SafeEnDat.GetDescription();
            }

            var moduleEncoderTypeParameter = moduleInterface.EncoderTypeParameter;
            // The matching is done by caption text, ignoring case, against the module menu's
            // mnemonic list. If the module has no mnemonic with that caption, the type and all
            // setup values are left uncopied.
            var moduleEncoder = moduleEncoderTypeParameter.ParentMenu.Parameter(moduleEncoderTypeParameter.Name).MnemonicCaptionList
                .FirstOrDefault(mnemonic => mnemonic.Name.Equals(driveEncoderTypeName, StringComparison.OrdinalIgnoreCase));

            if (moduleEncoder == null)
            {
                return false;
            }

            Logger.Debug("Copying device type {0} from drive interface {1} to module interface {2}", driveEncoderTypeName, driveInterface.EncoderTypeParameter, moduleInterface.EncoderTypeParameter);
            moduleInterface.EncoderTypeParameter.Value = moduleEncoder.Value;

            return true;
        }

        private void CopyParameterValues(ISafetyParameter[] driveParameters, ISafetyParameter[] moduleParameters)
        {
            // Check parameter count matches
            if (driveParameters.Length != moduleParameters.Length)
            {
                Logger.Warn("Not copying values of encoder parameters because the two arrays have different lengths: {0} and {1}", driveParameters.Length, moduleParameters.Length);
                return;
            }

            // Iterate parameters
            for (var index = 0; index < driveParameters.Length; index++)
            {
                var driveParameter = driveParameters[index];
                var moduleParameter = moduleParameters[index];
                CopyParameterValue(driveParameter, moduleParameter);
            }
        }

        private void CopyParameterValue(ISafetyParameter driveParameter, ISafetyParameter moduleParameter)
        {
            if (driveParameter == null || moduleParameter == null)
            {
                return;
            }

            if (!driveParameter.Visible)
            {
                Logger.Debug("Not copying value from drive parameter {0} because it is not visible", driveParameter.FullContextCaption);
                return;
            }

            if (!moduleParameter.Visible)
            {
                Logger.Debug("Not copying value to module parameter {0} because it is not visible", moduleParameter.FullContextCaption);
                return;
            }

            // A module parameter that is invalid for the current type is never written.
            if (moduleParameter.ParameterValidState != UiValidStatus.Valid)
            {
                Logger.Debug("Not copying value to module parameter {0} because the module parameter is not valid", moduleParameter);
                return;
            }

            Logger.Debug("Copying value {0} from drive parameter {1} to module parameter {2}", driveParameter.Value, driveParameter, moduleParameter);
            moduleParameter.Value = driveParameter.Value;
        }

        internal bool ValidateDriveEncoderType()
        {
            // Reset warning state
            HasDriveEncoderTypeInvalidWarning = false;

            // The warning is cleared and listeners are told before any early return, so a channel
            // that has stopped being a drive source does not keep a stale warning.
            RaisePropertyChanged(nameof(SafeEnDatSettingIsValid));

            // If the channel is not connected then skip validation
            if (EncoderInterface == null)
            {
                return true;
            }

            // Only validate if drive encoder
            if (!IsDriveEncoder)
            {
                return true;
            }

            var driveInterface = DriveEncoderInterface;

            if (driveInterface == null)
            {
                Logger.Warn("Cannot validate encoder parameters because failed to find selected encoder interface for source {0}", EncoderSource);
                return false;
            }

            // The check passes only when the drive reports EnDat or SafeEnDat. A drive set to
            // any other type raises the warning.
            var encoderTypeValid = driveInterface.GetEncoderType(driveInterface.EncoderTypeParameter.Value) is EncoderType reportedType
                && _safeEnDatControlEncoders.Contains(reportedType);

            if (!encoderTypeValid)
            {
                HasDriveEncoderTypeInvalidWarning = true;
                AddWarning(string.Format(SR.EncoderWarning_EncoderTypeNotSupported, DriveEncoderTypeParameter.MnemonicCaption, EncoderSource), SR.EncoderWarning_EncoderTypeNotSupportedResolution); 
            }

            return encoderTypeValid;
        }

        internal bool ValidateDriveMenuMatchesModuleMenu()
        {
            // If the channel is not connected then skip validation
            if (EncoderInterface == null)
            {
                return true;
            }

            // Only validate if drive encoder
            if (!IsDriveEncoder)
            {
                return true;
            }

            var driveInterface = DriveEncoderInterface;

            if (driveInterface == null)
            {
                Logger.Warn("Cannot validate encoder parameters because failed to find selected encoder interface for source {0}", EncoderSource);
                return false;
            }

            return ValidateDriveMenuMatchesModuleMenu(driveInterface, EncoderInterface);
        }

        private bool ValidateDriveMenuMatchesModuleMenu(EncoderInterface driveInterface, EncoderInterface moduleInterface)
        {
            var valid = true;

            Logger.Debug("Validating encoder values in drive interface {0} and module interface {1}", driveInterface.EncoderSource, moduleInterface.EncoderSource);

            valid &= ValidateEncoderType(driveInterface, moduleInterface);
            valid &= ValidateParameterValues(driveInterface.EncoderSetupParameters, moduleInterface.EncoderSetupParameters);
            return valid;
        }

        /// <summary>
        /// Validate the equivalent module encoder type against the drive-specified encoder type.
        /// </summary>
        /// <param name="driveInterface">The drive encoder interface.</param>
        /// <param name="moduleInterface">The module encoder interface.</param>
        /// <returns>True if the device types match, otherwise false.</returns>
        private bool ValidateEncoderType(EncoderInterface driveInterface, EncoderInterface moduleInterface)
        {
            // Get drive encoder type
            var driveEncoderType = driveInterface.GetEncoderType(driveInterface.EncoderTypeParameter.Value);

            // Clear warning state
            HasDriveEncoderTypeInvalidWarning = false;

            if (driveEncoderType != null)
            {
                // Get equivalent module encoder type
                var moduleEncoderType = moduleInterface.GetDeviceTypeParameterValue(driveEncoderType.Value);

                // Special case of safe EnDat version 
                // Drive encoder type mismatch with control board for EnDat. 
                // Drive auto corrected that to SafeEnDat. "DriveEnDatIsSafeEnDat" indicates whether it was auto corrected or is a valid EnDat type selection. 
                // Used this logic so even of equivalent EnDat is SafeEnDat but when drive is updated to SafeEnDat, It matches module's 2nd channel encoder type
                if (_safeEnDatControlEncoders.Contains(driveEncoderType.Value) && DriveEnDatIsSafeEnDat)
                {
                    driveEncoderType = EncoderType.SafeEnDat;
                }

                // If the drive's type has no module equivalent the channel counts as mismatched.
                // The comparison itself uses the integer value of the drive enum, not
                // moduleEncoderType.
                if (moduleEncoderType != null)
                {
                    // Compare encoder types
                    return moduleInterface.EncoderTypeParameter.Value == (PValue)(int)driveEncoderType;
                }
            }

            return false;
        }

        /// <summary>
        /// Validate that each parameter of the module has the same value as the corresponding parameter on the drive.
        /// </summary>
        /// <param name="driveParameters">The drive encoder parameters.</param>
        /// <param name="moduleParameters">The module encoder parameters.</param>
        /// <returns>True if the parameter values match, otherwise false.</returns>
        private bool ValidateParameterValues(ISafetyParameter[] driveParameters, ISafetyParameter[] moduleParameters)
        {
            // Check parameter count matches
            if (driveParameters.Length != moduleParameters.Length)
            {
                Logger.Warn("Not copying values of encoder parameters because the two arrays have different lengths: {0} and {1}", driveParameters.Length, moduleParameters.Length);
                return false;
            }

            // Iterate parameters
            for (var index = 0; index < driveParameters.Length; index++)
            {
                var driveParameter = driveParameters[index];
                var moduleParameter = moduleParameters[index];

                // Stops at the first pair of values that differ.
                if (!ValidateParameterValue(driveParameter, moduleParameter))
                {
                    return false;
                }
            }

            return true;
        }

        private bool ValidateParameterValue(ISafetyParameter driveParameter, ISafetyParameter moduleParameter)
        {
            if (driveParameter == null || moduleParameter == null)
            {
                // Not all encoder types have the same number of parameters. For a given encoder source, if
                // drive has an encoder otion type selected (e.g. Sin/Cos) and the module doesn't (e.g. Abs), then this can happen. 
                // So skip.
                return true;
            }

            if (!driveParameter.Visible)
            {
                Logger.Debug("Not comparing value of drive parameter {0} because it is not visible", driveParameter.FullContextCaption);
                return true;
            }

            if (!moduleParameter.Visible)
            {
                Logger.Debug("Not copying value of module parameter {0} because it is not visible", moduleParameter.FullContextCaption);
                return true;
            }

            // Compares the values only and ignores the parameters' valid state, unlike the copy.
            return moduleParameter.Value == driveParameter.Value;
        }

        internal bool ValidateRotaryTurnsBits()
        {
            // If the channel is not connected then skip validation
            if (EncoderInterface == null)
            {
                return true;
            }

            // Only validate if not drive encoder
            if (IsDriveEncoder)
            {
                return true;
            }

            // Skip validation if no encoder source is selected
            if (EncoderSource == EncoderSource.None)
            {
                return true;
            }

            // Validate value is 25
            if (EncoderType == EncoderType.None || EncoderType == EncoderType.Sc)
            {
                // For a non-drive channel with no type or with Sc, the turns bits must be exactly
                // 25. This matches the value set automatically in
                // OnEncoderTypeParameter_ParameterValueChanged.
                if (EncoderInterface.RotaryTurnsBitsParameter.Value.AsInt != 25)
                {
                    return false;
                }
            }

            return true;
        }

        internal void ValidateCommsBaudRate()
        {
            // If the channel is not connected then skip validation
            if (EncoderInterface == null)
            {
                return;
            }

            // Skip validation if no encoder source is selected
            if (EncoderSource == EncoderSource.None)
            {
                return;
            }

            // If the type hasn't been selected, then do nothing.
            if (!HasSelectedDevice)
            {
                return;
            }

            // Skip validation if comms baud rate parameter is read only
            if (EncoderInterface.CommsBaudRateParameter.ParameterValidState == UiValidStatus.Invalid)
            {
                return;
            }

            if (IsDriveEncoder)
            {
                // Validate selection of 1M, 2M or 4M
                if (!CommsBaudRateIs1M2M4M())
                {
                    AddWarning(SR.EncoderWarning_CommsBaudRate_Not1M_2M_4M);
                }
            }
            else
            {
                // Validate 500k
                if (EncoderInterface.CommsBaudRateParameter.Value.AsInt > 4)
                {
                    AddWarning(SR.EncoderWarning_CommsBaudRate_500k);
                }

                // Validate 100k
                if (EncoderType == EncoderType.EnDat || EncoderType == EncoderType.SafeEnDat)
                {
                    // For EnDat and SafeEnDat on a module channel, mnemonic 0 or lower gets a
                    // warning. The type-change handler raises it to 1 in the same situation.
                    if (EncoderInterface.CommsBaudRateParameter.Value.AsInt <= 0)
                    {
                        AddWarning(SR.EncoderWarning_CommsBaudRate_100k);
                    }
                }
            }
        }

        private bool CommsBaudRateIs1M2M4M()
        {
            // These are mnemonic values, not rates. The comment gives their captions.
            var validValues = new[] { 5, 7, 8 };    // 1M, 2M, 4M
            var value = EncoderInterface.CommsBaudRateParameter.Value.AsInt;
            return validValues.Contains(value);
        }

        private void OnEncoderTypeParameter_ParameterValueChanged(object sender, ParameterValueChangedEventArgs e)
        {
            var commsValue = e.NewValue.AsInt;
            var encoderType = EncoderInterface.GetEncoderType(commsValue);
            if (encoderType != null)
            {
                // Set encoder type property
                var oldEncoderType = EncoderType;
                EncoderType = encoderType.Value;

                // Automatic values apply only after Initialise and only on a real change of type,
                // so loading a stored configuration never overwrites its values.
                if (_isInitialised && oldEncoderType != EncoderType)
                {
                    // Auto set secondary parameters to their 'safe' value depending on the selected encoder type
                    if (!IsDriveEncoder)
                    {
                        // 25
                        if (EncoderType == EncoderType.None || EncoderType == EncoderType.Sc)
                        {
                            // Uses the same value of 25 that ValidateRotaryTurnsBits requires for
                            // these types.
                            EncoderInterface.RotaryTurnsBitsParameter.Value = new decimal(25);
                        }

                        // Ensure 100k is the minimum for Dat
                        if (EncoderType == EncoderType.EnDat || EncoderType == EncoderType.SafeEnDat)
                        {
                            if (EncoderInterface.CommsBaudRateParameter.Value.AsInt <= 0)
                            {
                                EncoderInterface.CommsBaudRateParameter.Value = decimal.One; // 100k
                            }
                        }
                    }

                    // Default reverse flag if it has become invalid, i.e. when changing from off to SinCos
                    if (_reversedParameter != null && _reversedParameter.ParameterValidState != UiValidStatus.Valid)
                    {
                        _reversedParameter.DefaultValue();
                    }
                }
            }
            else
            {
                // Set to none
                EncoderType = EncoderType.None;
            }

            HasSelectedDevice = EncoderType != EncoderType.None;

            RaisePropertyChanged(() => ValidEncoderSetupParameters);
        }

        private void OnRotaryTurnsBitsParameter_ParameterValueChanged(object sender, ParameterValueChangedEventArgs e)
        {
            ValidationPropertiesChanged?.Invoke(this, new EventArgs());
        }

        private void OnCommsBaudRateParameter_ParameterValueChanged(object sender, ParameterValueChangedEventArgs e)
        {
            ValidationPropertiesChanged?.Invoke(this, new EventArgs());
        }
    }
}
