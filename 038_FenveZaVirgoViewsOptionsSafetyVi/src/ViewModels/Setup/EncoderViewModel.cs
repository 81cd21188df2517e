/*
 * Builds and checks the encoder setup page of a safety option. Initialise runs once: it gathers
 * the available encoder ports (drive P1 and P2 when the drive shows their device-type parameter,
 * plus safety PA and PB), creates the shared encoder parameters and two channel view models, and
 * subscribes to change events. Every handler ends in Validate. Validate rebuilds the warning and
 * information messages from per-channel checks, a combination validator, the encoder needs of
 * active functions, supply monitoring and user-unit settings, and maps the result to a
 * ValidationCode. Dispose removes each subscription that Initialise made and discards unsaved
 * user-unit edits.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using FenveZa.Common.Devices;
using FenveZa.Common.Extensions;
using FenveZa.Data;
using FenveZa.Devices;
using FenveZa.Menus;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Virgo.Views.Options.OptionViewCommon.Contracts;
using FenveZa.Virgo.Views.Options.OptionViewCommon.Events;
using FenveZa.Virgo.Views.Options.SafetyViews.Encoders;
using FenveZa.Virgo.Views.Options.SafetyViews.Parameters;
using FenveZa.Virgo.Views.Options.SafetyViews.Parameters.Factories;
using FenveZa.Virgo.Views.Options.SafetyViews.Parameters.Values;
using FenveZa.Virgo.Views.Options.SafetyViews.State;
using FenveZa.Virgo.Views.Options.SafetyViews.Strings;
using FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.SetupFunctions;
using FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.UserUnits;
using NLog;

namespace FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.Setup
{
    /// <summary>
    /// Initialise must run before Validate, Dispose or DefaultUnusedChannels, because each of them
    /// enumerates EncoderChannels, which stays null until Initialise assigns it.
    /// </summary>
    public class EncoderViewModel : SetupViewModelBase
    {
        /// <summary>
        /// Used as the minimum turns count shown in the rotary turns warning, and as the upper
        /// bound on parameter Number when DefaultUnusedChannels resets shared menu parameters.
        /// </summary>
        public const int MinimumTurnsAbAndSc = 25;
        public const int MinimumBaudRateAllEnDat = 200;

        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Created in Initialise from the main view model. It gives the drive-side encoder
        /// interfaces and raises DriveEncoderEdited. It is disposed in Dispose.
        /// </summary>
        private DriveParameterFactory _driveParameterFactory;
        /// <summary>
        /// Holds the ratio numerator, ratio denominator, difference tolerance, internal supply
        /// monitoring and external supply monitoring parameters, in that order. Entries can be null
        /// because factory results are added without checks.
        /// </summary>
        private List<ISafetyParameter> _commonEncoderSetupParameters;
        private ISafetyParameter _encoderRatioNumeratorParameter;
        private ISafetyParameter _encoderRatioDenominatorParameter;
        private ISafetyParameter _encoderDifferenceToleranceParameter;
        private ISafetyParameter _internalEncoderSupplyMonitoringParameter;
        private ISafetyParameter _externalEncoderSupplyMonitoringParameter;
        /// <summary>
        /// Set when an encoder type change raises the number of valid common parameters. Cleared on
        /// data commit. While it is set, Validate adds the "additional settings available" notice.
        /// </summary>
        private bool _additionalParametersHaveAppeared;

        public UserUnitsViewModel UserUnitViewModel { get; private set; }

        internal EncoderViewModel()
        {
        }

        /// <summary>
        /// Raised again for this view model whenever either channel reports an encoder type change.
        /// </summary>
        internal event EventHandler EncoderTypeChanged;

        public EncoderChannelViewModel EncoderChannel1 { get; private set; }

        public EncoderChannelViewModel EncoderChannel2 { get; private set; }

        /// <summary>
        /// Holds Channel1 then Channel2. Stays null until Initialise finishes building the
        /// channels.
        /// </summary>
        public IEnumerable<EncoderChannelViewModel> EncoderChannels { get; private set; }

        public ISafetyParameter[] ValidCommonEncoderSetupParameters
        {
            get
            {
                // Returns null before Initialise. Afterwards it drops null entries and any
                // parameter whose state is not Valid, so hidden ratio or tolerance parameters are
                // left out.
                return this._commonEncoderSetupParameters?.Where(p => p?.ParameterValidState == UiValidStatus.Valid).ToArray();
            }
        }

        public bool IsAnyChannelActive
        {
            // A channel counts as active only if it has both a selected source and a selected
            // device. A source with no device does not count.
            get { return this.EncoderChannels.Any(c => c.IsSourceSelected && c.HasSelectedDevice); }
        }

        public ISafetyParameter EncoderAveragerTimeParameter { get; private set; }

        internal override void Initialise(SetupMainViewModel mainViewModel)
        {
            // EncoderChannels is assigned only after the channels are built, so it marks a
            // finished initialisation and makes repeat calls do nothing.
            if (this.EncoderChannels != null)
            {
                return;
            }

            base.Initialise(mainViewModel);

            if (this._driveParameterFactory == null)
            {
                this._driveParameterFactory = new DriveParameterFactory(mainViewModel);
            }

            List<EncoderInterface> encoders = new List<EncoderInterface>();

            // Drive ports are offered only when the drive exposes a visible device-type parameter
            // for them. If ParentDrive is null, neither drive port is added.
            IParameter drivep1type = mainViewModel.ParentDrive?.Parameter("P1DeviceType");
            if (drivep1type != null && drivep1type.Visible)
            {
                encoders.Add(new EncoderInterface(EncoderSource.DriveP1, this._driveParameterFactory, mainViewModel));
            }

            IParameter drivep2type = mainViewModel.ParentDrive?.Parameter("P2DeviceType");
            if (drivep2type != null && drivep2type.Visible)
            {
                encoders.Add(new EncoderInterface(EncoderSource.DriveP2, this._driveParameterFactory, mainViewModel));
            }

            // The safety ports are always added, after any drive ports, so the list reads P1, P2,
            // PA, PB with the drive entries optional. Channel 1 starts on PA and channel 2 on PB.
            var paEncoder = new EncoderInterface(EncoderSource.SafetyPA, this._mainViewModel.ParameterFactory, mainViewModel);
            var pbEncoder = new EncoderInterface(EncoderSource.SafetyPB, this._mainViewModel.ParameterFactory, mainViewModel);
            encoders.Add(paEncoder);
            encoders.Add(pbEncoder);

            var encoderList = encoders.ToArray();

            // The insertion order below fixes the display order of the common parameters.
            this._commonEncoderSetupParameters = new List<ISafetyParameter>();

            this._encoderRatioNumeratorParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter("EncoderRatioNumerator", this);
            this._encoderRatioDenominatorParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter("EncoderRatioDenominator", this);
            this._encoderDifferenceToleranceParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter("EncoderDifferenceTolerance", this);

            this._commonEncoderSetupParameters.Add(this._encoderRatioNumeratorParameter);
            this._commonEncoderSetupParameters.Add(this._encoderRatioDenominatorParameter);
            this._commonEncoderSetupParameters.Add(this._encoderDifferenceToleranceParameter);

            this._internalEncoderSupplyMonitoringParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter("InternalEncoderSupplyMonitoring", this);
            this._commonEncoderSetupParameters.Add(this._internalEncoderSupplyMonitoringParameter);
            if (this._internalEncoderSupplyMonitoringParameter != null)
            {
                // Removing the handler before adding it keeps exactly one subscription. The same
                // pattern is used for every event below.
                this._internalEncoderSupplyMonitoringParameter.ParameterValueChanged -= this.OnEncoderSupplyMonitoringParameter_ParameterValueChanged;
                this._internalEncoderSupplyMonitoringParameter.ParameterValueChanged += this.OnEncoderSupplyMonitoringParameter_ParameterValueChanged;
            }

            this._externalEncoderSupplyMonitoringParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter("ExternalEncoderSupplyMonitoring", this);
            this._commonEncoderSetupParameters.Add(this._externalEncoderSupplyMonitoringParameter);
            if (this._externalEncoderSupplyMonitoringParameter != null)
            {
                this._externalEncoderSupplyMonitoringParameter.ParameterValueChanged -= this.OnEncoderSupplyMonitoringParameter_ParameterValueChanged;
                this._externalEncoderSupplyMonitoringParameter.ParameterValueChanged += this.OnEncoderSupplyMonitoringParameter_ParameterValueChanged;
            }

            if (mainViewModel.ParentDrive != null)
            {
                mainViewModel.ParentDrive.OnlineStateChanged -= this.OnlineStateChanged;
                mainViewModel.ParentDrive.OnlineStateChanged += this.OnlineStateChanged;
            }

            this.EncoderAveragerTimeParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter("EncoderAveragerTime", this);
            // An averager time that reads as zero is replaced by the parameter's default. Any
            // other stored value is kept.
            if (this.EncoderAveragerTimeParameter is SafetyParameter setZeroValue && setZeroValue.Value == (PValue)0)
            {
                this.EncoderAveragerTimeParameter.DefaultValue();
            }

            this.EncoderChannel1 = new EncoderChannelViewModel(1, SR.Encoder_PrimaryEncoderChannel, paEncoder, encoderList);
            this.EncoderChannel2 = new EncoderChannelViewModel(2, SR.Encoder_SecondaryEncoderChannel, pbEncoder, encoderList);
            this.EncoderChannels = new[] { this.EncoderChannel1, this.EncoderChannel2 };

            // Each channel is initialised before its events are hooked, so changes made during its
            // own initialisation do not trigger Validate on a half-built page.
            foreach (EncoderChannelViewModel encoderChannel in this.EncoderChannels)
            {
                encoderChannel.Initialise(mainViewModel);
                encoderChannel.EncoderTypeChanged -= this.OnEncoderChannel_EncoderTypeChanged;
                encoderChannel.EncoderTypeChanged += this.OnEncoderChannel_EncoderTypeChanged;
                encoderChannel.DriveParameterValuesCopied -= this.OnEncoderChannel_DriveParameterValuesCopied;
                encoderChannel.DriveParameterValuesCopied += this.OnEncoderChannel_DriveParameterValuesCopied;
                encoderChannel.ValidationPropertiesChanged -= this.OnEncoderChannel_ValidationPropertiesChanged;
                encoderChannel.ValidationPropertiesChanged += this.OnEncoderChannel_ValidationPropertiesChanged;
            }

            // Runs after the channel loop, so handlers attached while the channels were
            // initialised receive these value-changed notifications for the cached drive
            // parameters.
            foreach (var driveEncoderParam in this._driveParameterFactory.ViewParameters.OfType<ICachedToolParameter>())
            {
                driveEncoderParam.RaiseParameterValueChanged();
            }

            if (this._mainViewModel?.FunctionsSetup != null)
            {
                this._mainViewModel.FunctionsSetup.FunctionsChanged -= this.OnFunctionsSetup_FunctionsChanged;
                this._mainViewModel.FunctionsSetup.FunctionsChanged += this.OnFunctionsSetup_FunctionsChanged;
            }

            this._driveParameterFactory.DriveEncoderEdited -= this.OnDriveParameterFactory_DriveEncoderEdited;
            this._driveParameterFactory.DriveEncoderEdited += this.OnDriveParameterFactory_DriveEncoderEdited;

            // Called only once both channels exist, because the visibility rules count active
            // channels.
            this.UpdateCommonEncoderSetupParameterStates();

            mainViewModel.DataCommitted -= this.OnMainViewModel_DataCommitted;
            mainViewModel.DataCommitted += this.OnMainViewModel_DataCommitted;

            mainViewModel.CommitPropertiesChanged -= this.MainViewModel_CommitPropertiesChanged;
            mainViewModel.CommitPropertiesChanged += this.MainViewModel_CommitPropertiesChanged;

            var safetyOption = this._mainViewModel.SafetyOption;
            // UserUnitViewModel is created only here. Dispose and Validate read it without a null
            // check, so both depend on Initialise having run.
            this.UserUnitViewModel = new UserUnitsViewModel(new Guid("EED44906-2DBE-4B21-92A7-1F009ECCE961"), safetyOption, 64);

            this.UserUnitViewModel.PropertyChanged += this.OnUserUnitViewModel_PropertyChanged;

            // Registers three derivative units, with suffixes "/s", "/s²" and "/ms²", on the main
            // user unit.
            this.UserUnitViewModel.AddDerivative(new Guid("8474F203-BE92-4699-A5F4-CA1DD2E1EA2E"), 65, "/s");
            this.UserUnitViewModel.AddDerivative(new Guid("0167B3C8-16C6-44DC-8088-900CE0977575"), 66, "/s²");
            this.UserUnitViewModel.AddDerivative(new Guid("2E30DC15-067F-4F51-AB3C-3B9C29FFB9C4"), 71, "/ms²");

            var userTimeDerivative = new Guid("FD13D1FA-BEEE-4453-A664-40C592F7E556");
            var whiteListSdmTimeout = new List<string> { "SdmTimeout" };
            int blockIdSdmTimeout = 33;
            // A second user unit scoped to the SdmTimeout parameter. If it is not yet enabled, it
            // is filled with a fixed setting (Seconds, numerator 1, denominator 1000), enabled,
            // saved at once and pushed to the device. If it is already enabled, it is left as
            // stored. It is not kept in a field.
            var userSecondsDerivative = new UserUnitsViewModel(userTimeDerivative, safetyOption, blockIdSdmTimeout);
            if (!userSecondsDerivative.UserUnitEnabled)
            {
                userSecondsDerivative.Name = "Seconds";
                userSecondsDerivative.Symbol = "s";
                userSecondsDerivative.Numerator = 1;
                userSecondsDerivative.Denominator = 1000;
                userSecondsDerivative.WhiteList = whiteListSdmTimeout;
                userSecondsDerivative.UserUnitEnabled = true;
                userSecondsDerivative.SaveChanges();
                UserUnitsIntegrity.UpdateDevice(this._mainViewModel.SafetyOption);
            }
        }

        /// <summary>
        /// Appends items in source order. Duplicates already in the target are kept.
        /// </summary>
        private void AppendCollection(ObservableCollection<string> from, ObservableCollection<string> to)
        {
            foreach (string s in from)
            {
                to.Add(s);
            }
        }

        internal override ValidationCode Validate()
        {
            // Both lists are cleared first, because Validate runs on every change and would
            // otherwise pile up repeated messages.
            this.WarningMessages.Clear();
            this.InformationMessages.Clear();

            this.UpdateInfoMessageAdditionalParametersHaveAppeared();
            this.UpdateUserUnitsWarningMessage();

            ValidationCode validationCode = ValidationCode.Success;
            bool showEncoderError = false;
            foreach (EncoderChannelViewModel encoderChannel in this.EncoderChannels)
            {
                encoderChannel.WarningMessages.Clear();
                encoderChannel.InformationMessages.Clear();

                // The mismatch, rotary turns and baud rate checks run only for channels whose
                // drive encoder type passes. A mismatch also sets showEncoderError, which later
                // selects the failure code.
                if (encoderChannel.ValidateDriveEncoderType())
                {
                    if (!encoderChannel.ValidateDriveMenuMatchesModuleMenu())
                    {
                        showEncoderError = true;
                        encoderChannel.AddWarning(SR.EncoderWarning_DriveEncoderSetupMismatch);
                    }

                    if (!encoderChannel.ValidateRotaryTurnsBits())
                    {
                        encoderChannel.AddWarning(string.Format(SR.EncoderWarning_RotaryTurnsBits, MinimumTurnsAbAndSc, encoderChannel.EncoderType.GetDescription()));
                    }

                    encoderChannel.ValidateCommsBaudRate();
                }
            }

            // The combination validator checks both channels together. Its messages come first in
            // the merged lists, followed by channel 1's and then channel 2's.
            EncoderCombinationValidator combinationValidator = new EncoderCombinationValidator(this.EncoderChannels.ToArray());
            combinationValidator.Validate();

            this.AppendCollection(combinationValidator.WarningMessages, this.WarningMessages);
            this.AppendCollection(combinationValidator.InformationMessages, this.InformationMessages);

            foreach (EncoderChannelViewModel encoderChannel in this.EncoderChannels)
            {
                this.AppendCollection(encoderChannel.WarningMessages, this.WarningMessages);
                this.AppendCollection(encoderChannel.InformationMessages, this.InformationMessages);
            }

            // Without an active functions list, only one generic warning is added and all
            // function-based checks are skipped. The safety-port supply notice below still runs.
            if (this._mainViewModel?.FunctionsSetup?.ActiveFunctions == null)
            {
                this.WarningMessages.Add(SR.EncoderWarning_ActiveFunctionsNotInitialised);
            }
            else
            {
                FunctionBase[] activeFunctionsRequiringMultiplePositionSignals = this._mainViewModel.FunctionsSetup.ActiveFunctions.Where(f => f.RequiresMultiplePositionEncoders).ToArray();
                FunctionBase[] activeFunctionsRequiringPositionSignals = this._mainViewModel.FunctionsSetup.ActiveFunctions.Where(f => f.RequiresPositionEncoder).ToArray();
                FunctionBase[] activeFunctionsRequiringMotionSignals = this._mainViewModel.FunctionsSetup.ActiveFunctions.Where(f => f.RequiresMotionEncoder).ToArray();
                // An active function named SDM lifts the single-position-signal requirement.
                bool isActiveSdq = this._mainViewModel.FunctionsSetup.ActiveFunctions.Any(f => f.Name.Equals("SDM"));

                // Counts channels that have both a source and a device. Example: channel 1 on PA
                // with a device and channel 2 with no source gives 1.
                int assignedPositionSignalsCount = this.EncoderChannels.Count(c => c.EncoderSource != EncoderSource.None && c.HasSelectedDevice);

                EncoderType[] absoluteEncoders = new EncoderType[] { EncoderType.EnDat, EncoderType.SafeEnDat, EncoderType.Ssi };
                // Counts channels whose type is EnDat, SafeEnDat or Ssi. Unlike the count above,
                // no selected device is required.
                int assignedAbsoluteEncoders = this.EncoderChannels.Count(c => c.EncoderSource != EncoderSource.None && absoluteEncoders.Contains(c.EncoderType));

                // The two position checks are exclusive. Example: a function needing multiple
                // position signals, with one SafeEnDat channel, gives 1 < 2, so the
                // multiple-signal warning is added and the single-signal check is skipped.
                if (activeFunctionsRequiringMultiplePositionSignals.Any() && assignedAbsoluteEncoders < 2)
                {
                    string functionNames = string.Join(", ", activeFunctionsRequiringMultiplePositionSignals.Select(f => f.Name));
                    // Joining the enum array produces the type names "EnDat, SafeEnDat, Ssi" for
                    // the message.
                    string encoders = string.Join(", ", absoluteEncoders);
                    this.WarningMessages.Add(string.Format(SR.EncoderWarning_MultiplePositionSignalRequired, functionNames, encoders));
                }
                else if (activeFunctionsRequiringPositionSignals.Any() && assignedAbsoluteEncoders < 1 && !isActiveSdq)
                {
                    string functionNames = string.Join(", ", activeFunctionsRequiringPositionSignals.Select(f => f.Name));
                    string encoders = string.Join(", ", absoluteEncoders);
                    this.WarningMessages.Add(string.Format(SR.EncoderWarning_PositionSignalRequired, functionNames, encoders));
                }

                if (activeFunctionsRequiringMotionSignals.Any() && assignedPositionSignalsCount == 0)
                {
                    string functionNames = string.Join(", ", activeFunctionsRequiringMotionSignals.Select(f => f.Name));
                    this.WarningMessages.Add(string.Format(SR.EncoderWarning_SpeedOrAccelSignalRequired, functionNames));
                }

                // With assigned channels, the version decides the extra warning. If no motion
                // functions are active, exactly 1060000 adds the CE1 warning, a lower version adds
                // the Phase2 warning, and a higher one adds nothing. If exactly one motion
                // function is active and SBC is active, only versions below 1060000 add the Phase2
                // warning. Two or more motion functions add nothing here.
                if (assignedPositionSignalsCount > 0)
                {
                    if (!activeFunctionsRequiringMotionSignals.Any())
                    {
                        if (this._mainViewModel.SafetyOption.Version.Value == 1060000)
                        {
                            this.WarningMessages.Add(SR.WarningMessage_EncoderMSFsCE1);
                        }
                        else if (this._mainViewModel.SafetyOption.Version.Value < 1060000)
                        {
                            this.WarningMessages.Add(SR.WarningMessage_EncoderMSFsPhase2);
                        }
                    }
                    else if (activeFunctionsRequiringMotionSignals.Count() == 1)
                    {
                        if (this._mainViewModel.FunctionsSetup.ActiveFunctions.Any(f => f.Name.Equals("SBC")))
                        {
                            if (this._mainViewModel.SafetyOption.Version.Value < 1060000)
                            {
                                this.WarningMessages.Add(SR.WarningMessage_EncoderMSFsPhase2);
                            }
                        }
                    }
                }

                // A missing parameter gives null, and the lifted comparison null > 0 is false, so
                // a missing parameter counts as monitoring off.
                bool internalMonitoringOn = this._internalEncoderSupplyMonitoringParameter?.Value.AsInt > 0;
                bool externalMonitoringOn = this._externalEncoderSupplyMonitoringParameter?.Value.AsInt > 0;

                // Monitoring both supplies with fewer than two assigned channels produces a
                // warning. Example: one channel assigned, both values 1, gives a warning.
                if (assignedPositionSignalsCount < 2 && internalMonitoringOn && externalMonitoringOn)
                {
                    this.WarningMessages.Add(SR.EncoderWarning_MonitorTwoEncoderSupplies);
                }
            }

            if (this.EncoderChannels.Any(c => (c.EncoderSource == EncoderSource.SafetyPA || c.EncoderSource == EncoderSource.SafetyPB) && c.HasSelectedDevice))
            {
                // The negation makes a missing internal monitoring parameter count as "not
                // selected", so the notice still appears.
                if (!(this._internalEncoderSupplyMonitoringParameter?.Value.AsInt > 0))
                {
                    this.InformationMessages.Add(SR.Encoder_NoInternalSupplyVoltageSelected);
                }
            }

            // Any warning fails validation, but information messages never do. ScopeSetupFailed is
            // chosen only when a drive/module mismatch was found while the drive is offline. Every
            // other warning gives EncoderSetupFailed.
            if (this.WarningMessages.Any())
            {
                if (showEncoderError && this._driveParameterFactory.ViewData.OnlineState == OnlineState.Offline)
                {
                    validationCode = ValidationCode.ScopeSetupFailed;
                }
                else
                {
                    validationCode = ValidationCode.EncoderSetupFailed;
                }
            }

            return validationCode;
        }

        /// <summary>
        /// Requires a prior Initialise, because EncoderChannels and UserUnitViewModel are
        /// dereferenced without null checks.
        /// </summary>
        public override void Dispose()
        {
            if (this._mainViewModel?.FunctionsSetup != null)
            {
                this._mainViewModel.FunctionsSetup.FunctionsChanged -= this.OnFunctionsSetup_FunctionsChanged;
            }

            if (this._mainViewModel != null)
            {
                this._mainViewModel.DataCommitted -= this.OnMainViewModel_DataCommitted;
                this._mainViewModel.CommitPropertiesChanged -= this.MainViewModel_CommitPropertiesChanged;
                if (this._mainViewModel.ParentDrive != null)
                {
                    this._mainViewModel.ParentDrive.OnlineStateChanged -= this.OnlineStateChanged;
                }
            }

            foreach (EncoderChannelViewModel encoderChannelViewModel in this.EncoderChannels)
            {
                encoderChannelViewModel.EncoderTypeChanged -= this.OnEncoderChannel_EncoderTypeChanged;
                encoderChannelViewModel.DriveParameterValuesCopied -= this.OnEncoderChannel_DriveParameterValuesCopied;
                encoderChannelViewModel.ValidationPropertiesChanged -= this.OnEncoderChannel_ValidationPropertiesChanged;
                // Each channel is unhooked before it is disposed, so it cannot call back into this
                // view model during its own teardown.
                encoderChannelViewModel.Dispose();
            }

            if (this._driveParameterFactory != null)
            {
                this._driveParameterFactory.DriveEncoderEdited -= this.OnDriveParameterFactory_DriveEncoderEdited;
                this._driveParameterFactory.Dispose();
            }

            if (this._internalEncoderSupplyMonitoringParameter != null)
            {
                this._internalEncoderSupplyMonitoringParameter.ParameterValueChanged -= this.OnEncoderSupplyMonitoringParameter_ParameterValueChanged;
            }

            if (this._externalEncoderSupplyMonitoringParameter != null)
            {
                this._externalEncoderSupplyMonitoringParameter.ParameterValueChanged -= this.OnEncoderSupplyMonitoringParameter_ParameterValueChanged;
            }

            this.UserUnitViewModel.PropertyChanged -= this.OnUserUnitViewModel_PropertyChanged;
            // Unsaved user-unit edits are discarded. Only changes saved during a commit survive.
            this.UserUnitViewModel.UndoChanges();

            base.Dispose();
        }

        /// <summary>
        /// Each channel first defaults itself. The shared menu parameters are reset only when both
        /// channels end up with no source.
        /// </summary>
        internal void DefaultUnusedChannels()
        {
            foreach (EncoderChannelViewModel encoderChannel in this.EncoderChannels)
            {
                // Runs before the both-unused check below, since defaulting a channel may change
                // its EncoderSource.
                encoderChannel.DefaultUnusedChannel(this._mainViewModel);
            }

            bool bothEncodersUnused = this.EncoderChannels.All(c => c.EncoderSource == EncoderSource.None);

            if (bothEncodersUnused)
            {
                Logger.Debug("Updating common encoder setup parameters to default values because both encoder channels are unused");

                // If the menu is missing, an error is logged and the method stops. Channel
                // defaulting has already happened by then.
                IMenu menu = this._mainViewModel.ViewDevice.Menu("EncoderSetup");
                if (menu == null)
                {
                    Logger.Error("Failed to find menu 'EncoderSetup'");
                    return;
                }

                foreach (IParameter param in menu.Parameters)
                {
                    // Only writable parameters that allow a default, with ParamNumber of at least
                    // 1 and Number of at most MinimumTurnsAbAndSc, are considered. Parameters
                    // already at their default are left untouched.
                    if (param.ParamNumber >= 1 && param.Number <= MinimumTurnsAbAndSc &&
                        !param.NoDefault && param.Writeable)
                    {
                        // Generated with a null owner, so these instances are separate from the
                        // ones this view model holds.
                        ISafetyParameter settingParam = this._mainViewModel.ParameterFactory.GenerateSafetyParameter(param.Name, null);
                        if (settingParam != null && settingParam.Value != settingParam.Default)
                        {
                            Logger.Debug("Defaulting parameter {0} ({1})", settingParam.Identifier, settingParam.FullContextCaption);
                            settingParam.DefaultValue();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Selects the encoder help group when the view device provides it, and otherwise clears
        /// the help panel selection.
        /// </summary>
        internal override void RefreshHelp()
        {
            string groupId = "ENCODER_ALL_SETUP";
            IGroup group = this.GetGroup(this._mainViewModel.ViewDevice, groupId);

            if (group != null)
            {
                this.SetHelpPanelSelection(group);
            }
            else
            {
                this.SetHelpPanelSelection(null);
            }
        }

        private void UpdateCommonEncoderSetupParameterStates()
        {
            // Restore default P-parameter values if no encoders are selected
            if (!this.IsAnyChannelActive)
            {
                // With no active channel, both supply monitoring values go back to their defaults,
                // whatever the user had set.
                this._internalEncoderSupplyMonitoringParameter?.DefaultValue();
                this._externalEncoderSupplyMonitoringParameter?.DefaultValue();
            }

            // Encoder ratio parameters are only enabled when two encoders are in use
            bool showTwoEncoderSetupOnly = this.EncoderChannels.Count(c => c.IsSourceSelected && c.HasSelectedDevice) == 2;
            // Example: both channels active gives Valid. One or zero active channels gives Hidden.
            UiValidStatus validState = showTwoEncoderSetupOnly ? UiValidStatus.Valid : UiValidStatus.Hidden;
            this._encoderRatioNumeratorParameter.CheckParameterState(validState);
            this._encoderRatioDenominatorParameter.CheckParameterState(validState);

            // Difference tolerance param is only shown when two encoders or a SafeEnDat-type encoder are in use
            bool anySafeEnDatEncoder = this.EncoderChannels.Count(c => c.EncoderSource != EncoderSource.None && c.EncoderType == EncoderType.SafeEnDat) > 0;
            // Example: one active channel of type SafeEnDat keeps the ratio parameters hidden but
            // shows the tolerance. The SafeEnDat test ignores whether a device is selected.
            UiValidStatus showEncoderDifferenceTolerance = showTwoEncoderSetupOnly || anySafeEnDatEncoder ? UiValidStatus.Valid : UiValidStatus.Hidden;
            this._encoderDifferenceToleranceParameter.CheckParameterState(showEncoderDifferenceTolerance);

            // Notifies bindings that the filtered list has changed, because the visibility of its
            // members may have changed above.
            this.RaisePropertyChanged(nameof(this.ValidCommonEncoderSetupParameters));
        }

        /// <summary>
        /// Only adds the notice. The flag itself is set and cleared by the event handlers.
        /// </summary>
        private void UpdateInfoMessageAdditionalParametersHaveAppeared()
        {
            if (this._additionalParametersHaveAppeared)
            {
                this.InformationMessages.Add(SR.EncoderNotification_AdditionalSettingsAvailable);
            }
        }

        private void UpdateUserUnitsWarningMessage()
        {
            // The denominator is checked first so the ratio is never divided by zero. The ratio
            // warning applies only when the user unit is enabled.
            if (this.UserUnitViewModel.UserUnitEnabled
                && this.UserUnitViewModel.Denominator != 0
                && Math.Abs(this.UserUnitViewModel.Numerator / this.UserUnitViewModel.Denominator) > 1)
            {
                this.WarningMessages.Add(SR.EncoderWarning_UserUnitRatioOverUnity);
            }

            // The zero numerator and zero denominator warnings are raised whether or not the user
            // unit is enabled.
            if (this.UserUnitViewModel.Numerator == 0)
            {
                this.WarningMessages.Add(SR.EncoderWarning_UserUnitNumeratorIsZero);
            }

            if (this.UserUnitViewModel.Denominator == 0)
            {
                this.WarningMessages.Add(SR.EncoderWarning_UserUnitDenominatorIsZero);
            }
        }

        /// <summary>
        /// Visibility is recomputed between two counts of valid common parameters. Example: 1
        /// before and 3 after sets the flag. An equal or smaller count clears it, so a later type
        /// change can remove the notice.
        /// </summary>
        private void OnEncoderChannel_EncoderTypeChanged(object sender, EventArgs e)
        {
            this.RaisePropertyChanged(() => this.IsAnyChannelActive);
            this.EncoderTypeChanged?.Invoke(this, new EventArgs());

            int originalParameterCount = this.ValidCommonEncoderSetupParameters.Length;
            this.UpdateCommonEncoderSetupParameterStates();
            int newParameterCount = this.ValidCommonEncoderSetupParameters.Length;

            this._additionalParametersHaveAppeared = newParameterCount > originalParameterCount;

            // The returned validation code is not used by this handler or by the other handlers.
            // They call Validate only to refresh the message lists.
            this.Validate();
        }

        private void OnEncoderChannel_DriveParameterValuesCopied(object sender, EventArgs eventArgs)
        {
            this.Validate();
        }

        private void OnEncoderChannel_ValidationPropertiesChanged(object sender, EventArgs e)
        {
            this.Validate();
        }

        private void OnFunctionsSetup_FunctionsChanged(object sender, EventArgs e)
        {
            this.Validate();
        }

        private void OnDriveParameterFactory_DriveEncoderEdited(object sender, EventArgs e)
        {
            // After a drive-side edit, drive values are copied into the module for both channels
            // before revalidating, so the mismatch check compares current data.
            foreach (EncoderChannelViewModel encoderChannel in this.EncoderChannels)
            {
                encoderChannel.CopyDriveParametersToModule();
            }

            this.Validate();
        }

        private void OnlineStateChanged(object sender, OnlineState state)
        {
            // Only the switch to Online triggers a copy and revalidation. Going offline is ignored
            // here.
            if (state == OnlineState.Online)
            {
                foreach (EncoderChannelViewModel encoderChannel in this.EncoderChannels)
                {
                    encoderChannel.CopyDriveParametersToModule();
                }

                this.Validate();
            }
        }

        private void MainViewModel_CommitPropertiesChanged(object sender, EventArgs e)
        {
            // User units are saved and pushed to the device only while the main view model is
            // committing. Other commit property changes are ignored.
            if (this._mainViewModel.IsCommittingData)
            {
                this.UserUnitViewModel.SaveChanges();
                UserUnitsIntegrity.UpdateDevice(this._mainViewModel.SafetyOption);
            }
        }

        private void OnEncoderSupplyMonitoringParameter_ParameterValueChanged(object sender, ParameterValueChangedEventArgs e)
        {
            this.Validate();
        }

        private void OnUserUnitViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only numerator and denominator changes affect the user-unit warnings, so other
            // property changes do not revalidate.
            if (e.PropertyName == nameof(this.UserUnitViewModel.Numerator) ||
                e.PropertyName == nameof(this.UserUnitViewModel.Denominator))
            {
                this.Validate();
            }
        }

        private void OnMainViewModel_DataCommitted(object sender, CommittedDataEventArgs e)
        {
            // After a commit, the additional-settings notice is dropped until another encoder type
            // change adds parameters.
            this._additionalParametersHaveAppeared = false;
            this.Validate();
        }
    }
}
