namespace FenveZa.GuidedSetup.PlcControlledMotion.Services
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.Linq;
    using AutoMapper;
    using Common.WPFUserControls.Parameters;
    using FenveZa.GuidedSetup.PlcControlledMotion.Fields;
    using FenveZa.GuidedSetup.PlcControlledMotion.Helpers;
    using FenveZa.GuidedSetup.PlcControlledMotion.Properties;
    using FenveZa.GuidedSetup.Shared.Constants;
    using FenveZa.GuidedSetup.Shared.DataModel;
    using FenveZa.GuidedSetup.Shared.Enums;
    using FenveZa.GuidedSetup.Shared.Events;
    using FenveZa.GuidedSetup.Shared.ExtensionMethods;
    using FenveZa.GuidedSetup.Shared.Factories;
    using FenveZa.GuidedSetup.Shared.Fields.Encoder;
    using FenveZa.GuidedSetup.Shared.Helpers;
    using FenveZa.GuidedSetup.Shared.Models.Content;
    using FenveZa.GuidedSetup.Shared.Models.EncoderSlot;
    using FenveZa.GuidedSetup.Shared.Repositories;
    using FenveZa.GuidedSetup.Shared.Services;
    using FenveZa.GuidedSetup.Shared.Services.DriveModeService;
    using FenveZa.GuidedSetup.Shared.Services.FeedbackService;
    using FenveZa.GuidedSetup.Shared.Services.SlotEncoderService;
    using FenveZa.GuidedSetup.Shared.Units;
    using FenveZa.SDK.Extensions.Controls.GuidedSetup.Factories;
    using FenveZa.SDK.Extensions.Controls.GuidedSetup.Repositories;
    using FenveZa.SDK.Extensions.Controls.GuidedSetup.ViewModels;
    using ExtensionMethods;
    using static Helpers.CalculationHelper;
    using FenveZa.SDK.Extensions.Controls.GuidedSetup.ExtensionMethods;
    using IParameterModel = FenveZa.SDK.Extensions.Controls.GuidedSetup.Models.IParameterModel;
    using ParameterType = FenveZa.Parameters.ParameterType;

    /// <summary>
    /// Defines the <see cref="UnitsService" />.
    /// </summary>
    public sealed class UnitsService : SDK.Extensions.Controls.GuidedSetup.BindableBase, IUnitsService
    {
        /// <summary>
        /// Defines the _unitsHelper.
        /// </summary>
        private readonly IUnitsHelper _unitsHelper;

        /// <summary>
        /// Defines the _cachedParameterRepository.
        /// </summary>
        private readonly ICachedParameterRepository _cachedParameterRepository;

        /// <summary>
        /// Defines the _parameterModelFactory.
        /// </summary>
        private readonly IParameterModelFactory _parameterModelFactory;

        /// <summary>
        /// Defines the _mapper.
        /// </summary>
        private readonly IMapper _mapper;

        /// <summary>
        /// Defines the _parameterContentModelFactory.
        /// </summary>
        private readonly IParameterContentModelFactory _parameterContentModelFactory;

        /// <summary>
        /// Defines the _errorService.
        /// </summary>
        private readonly IErrorService _errorService;

        /// <summary>
        /// Defines the _dataRepository.
        /// </summary>
        private readonly IUnitsServiceDataRepository _dataRepository;

        /// <summary>
        /// Defines the _feedbackService.
        /// </summary>
        private readonly IFeedbackService _feedbackService;

        /// <summary>
        /// Defines the _slotEncoderService.
        /// </summary>
        private readonly ISlotEncoderService _slotEncoderService;

        /// <summary>
        /// Defines the _driveModeService.
        /// </summary>
        private readonly IDriveModeService _driveModeService;

        /// <summary>
        /// Defines the _speedFeedbackNormalizationTurns.
        /// </summary>
        private Parameters.IParameter _speedFeedbackNormalizationTurns;

        /// <summary>
        /// Defines the _speedFeedbackNormalizationTurnsParameter.
        /// </summary>
        private Parameters.IParameter _speedFeedbackNormalizationTurnsParameter;

        /// <summary>
        /// Defines the _amcOutputSpeedClampParameter.
        /// </summary>
        private Parameters.IParameter _amcOutputSpeedClampParameter;

        /// <summary>
        /// Defines the _valueCalculatedNumerator.
        /// </summary>
        private double _valueCalculatedNumerator;

        /// <summary>
        /// Defines the _valueCalculatedDenominator.
        /// </summary>
        private double _valueCalculatedDenominator;

        /// <summary>
        /// Defines the _axisNegativeAxisLengthMinimumUserUnits.
        /// </summary>
        private int _axisNegativeAxisLengthMinimumUserUnits;

        /// <summary>
        /// Defines the _axisPositiveAxisLengthMinimumUserUnits.
        /// </summary>
        private int _axisPositiveAxisLengthMinimumUserUnits;

        /// <summary>
        /// Defines the _valueMaxOperateAxisSpeed.
        /// </summary>
        private double _valueMaxOperateAxisSpeed;

        /// <summary>
        /// Defines the _valueMaximumAxisSpeed.
        /// </summary>
        private double _valueMaximumAxisSpeed;

        /// <summary>
        /// Defines the PGainSpeedClamp.
        /// </summary>
        private decimal _valuePGainSpeedClamp;

        /// <summary>
        /// Defines the _valueOutputRatioMarginOfError.
        /// </summary>
        private double _valueOutputRatioMarginOfError;

        /// <summary>
        /// Defines the _valueDecimalOutputRatio.
        /// </summary>
        private double _valueDecimalOutputRatio;

        /// <summary>
        /// Defines the _valueOutputDenominator.
        /// </summary>
        private double _valueOutputDenominator;

        private double _valueOutputNumerator;

        private decimal _valueActualCpor;

        private decimal _valueDistancePerRevolution;

        private double _valueMarginOfError;

        private double _valueDecimalFeedbackRatio;
        private List<IParameterModel> _unitConfigModels;

        private IParameterContentViewModel _parametersUnitConfigLimits;

        /// <summary>
        /// Defines the _rotaryRolloverParameter.
        /// </summary>
        private IParameterModel _rotaryRolloverParameter;

        /// <summary>
        /// Defines the _positionFeedbackResolutionParameters.
        /// </summary>
        private IParameterContentViewModel _positionFeedbackResolutionParameters;

        /// <summary>
        /// Defines the _positionFeedbackResolutionInformationParameters.
        /// </summary>
        private IParameterContentViewModel _positionFeedbackResolutionInformationParameters;


        /// <summary>
        /// Initializes a new instance of the <see cref="UnitsService"/> class.
        /// </summary>
        /// <param name="unitsHelper">
        /// The unitsHelper.
        /// </param>
        /// <param name="cachedParameterRepository"><see cref="ICachedParameterRepository"/>.</param>
        /// <param name="parameterModelFactory"><see cref="IParameterModelFactory"/>.</param>
        /// <param name="mapper"><see cref="IMapper"/>.</param>
        /// <param name="parameterContentModelFactory"><see cref="IParameterContentModelFactory"/>.</param>
        /// <param name="systemUnitSetting">
        /// The systemUnitSetting.
        /// </param>
        /// <param name="machineTypeUnitSettingFactory">
        /// The machineTypeUnitSettingFactory.
        /// </param>
        /// <param name="errorService"><see cref="IErrorService"/>.</param>
        /// <param name="dataRepository">
        /// The dataRepository.
        /// </param>
        /// <param name="feedbackService"><see cref="IFeedbackService"/>.</param>
        /// <param name="slotEncoderService"><see cref="ISlotEncoderService"/>.</param>
        /// <param name="driveModeService"><see cref="IDriveModeService"/>.</param>
        [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Design Pattern.")]
        public UnitsService(
            IUnitsHelper unitsHelper,
            ICachedParameterRepository cachedParameterRepository,
            IParameterModelFactory parameterModelFactory,
            IMapper mapper,
            IParameterContentModelFactory parameterContentModelFactory,
            Shared.Settings.ISystemUnitSetting systemUnitSetting,
            IMachineTypeUnitSettingFactory machineTypeUnitSettingFactory,
            IErrorService errorService,
            IUnitsServiceDataRepository dataRepository,
            IFeedbackService feedbackService,
            ISlotEncoderService slotEncoderService,
            IDriveModeService driveModeService)
        {
            _unitsHelper = unitsHelper;
            _cachedParameterRepository = cachedParameterRepository;
            _parameterModelFactory = parameterModelFactory;
            _mapper = mapper;
            _parameterContentModelFactory = parameterContentModelFactory;
            _errorService = errorService;
            _dataRepository = dataRepository;
            _feedbackService = feedbackService;
            _slotEncoderService = slotEncoderService;
            _driveModeService = driveModeService;
            slotEncoderService.EncoderConfigurationChanged += EncoderServiceOnEncoderConfigurationChanged;
            SystemUnitSetting = systemUnitSetting;
            // The machine-type setting is fetched from the factory once and kept for the life of
            // this instance. All three of its events below lead to Calculate.
            MachineTypeUnitSetting = machineTypeUnitSettingFactory.CurrentMachineTypeUnitSetting();

            MachineTypeUnitSetting.PropertyChanged += MachineTypeUnitSettingOnPropertyChanged;
            MachineTypeUnitSetting.UnitTypeSelectedChanged += MachineTypeUnitSettingOnPropertyChanged;
            MachineTypeUnitSetting.RatioTypeSelectedChanged += MachineTypeUnitSettingOnPropertyChanged;

            // InitializeUnits subscribes to the system unit setting. InitializeParameters must
            // come after it and before Calculate, because Calculate reads and writes
            // _unitConfigModels through ParametersUnitConfig, and that list is null until
            // InitializeParameters builds it.
            InitializeUnits();

            InitializeParameters();

            // This is the first calculation. It has no effect while no unit type or precision is
            // selected, or while a drive mode change is in progress.
            Calculate();

            // Symbols are applied after the first calculation. CalculateLinear sets the slave
            // symbols only on its dual-encoder path, while this pass gives every model its base
            // symbol and value-and-unit display.
            ParametersUnitConfigSymbolSetter();

            // The feedback-service subscription is added last, and it is the one Dispose removes.
            RegisterEvents();
        }

        private void EncoderServiceOnEncoderConfigurationChanged(object sender, EncoderModelParameterChangedEventArgs e)
        {
            // Only a device type change on either port, or a change to the linear line pitch,
            // comms pitch or pitch units, triggers a recalculation. The three linear fields are
            // the setup values CalculateCprLinear reads, and any other property name is ignored.
            if (Equals(e.PropertyName, EncoderParameter.P1DeviceType.ToString()) ||
                Equals(e.PropertyName, EncoderParameter.P2DeviceType.ToString()) ||
                Equals(e.PropertyName, EncoderSetupField.P1LinearCommsPitch.ToString()) ||
                Equals(e.PropertyName, EncoderSetupField.P1LinearLinePitch.ToString()) ||
                Equals(e.PropertyName, EncoderSetupField.P1LinearCommsAndLinePitchUnits.ToString()))
            {
                Calculate();
            }
        }

        #region events
        /// <summary>
        /// The MachineTypeUnitSettingOnPropertyChanged.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e<see cref="PropertyChangedEventArgs"/>.
        /// </param>
        private void MachineTypeUnitSettingOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Property changes and the unit-type and ratio-type selection events of the
            // machine-type setting all share this handler. It recalculates whichever property
            // changed.
            Calculate();
        }

        private void FeedbackServiceOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A switch between single and dual encoder, or between linear and rotary, changes
            // which parameters apply. The position resolution information, the speed feedback
            // turns parameter and the rollover parameter are therefore rebuilt before
            // recalculating. Other feedback properties are ignored.
            if (Equals(e.PropertyName, nameof(IFeedbackService.IsDualEncoder)) ||
                Equals(e.PropertyName, nameof(IFeedbackService.IsLinear)))
            {
                InitializePositionFeedbackResolutionInformation();
                InitializeSpeedFeedbackResolutionParameter();
                InitializeRotaryRolloverParameters();
                Calculate();
            }
        }

        /// <summary>
        /// Parses each unit-configuration model's name as a UnitConfigField to choose its symbol,
        /// and sets value-and-unit display on every model. The slave numerator and output
        /// denominator show user units per revolution, the slave denominator and output numerator
        /// show counts per revolution, and all other fields get an empty symbol.
        /// </summary>
        private void ParametersUnitConfigSymbolSetter()
        {
            foreach (var item in _unitConfigModels)
            {
                Enum.TryParse(item.Name, out UnitConfigField unitConfigField);
                switch (unitConfigField)
                {
                    case UnitConfigField.AmcSlaveUserUnitsRatioNumerator:
                    case UnitConfigField.AmcOutputUserUnitsRatioDenominator:
                        item.UnitSymbol = Resources.UnitsConfigUserUnitsPerRevolution;
                        break;

                    case UnitConfigField.AmcSlaveUserUnitsRatioDenominator:
                    case UnitConfigField.AmcOutputUserUnitsRatioNumerator:
                        item.UnitSymbol = Resources.UnitsConfigCountsPerRevolution;
                        break;

                    default:
                        item.UnitSymbol = string.Empty;
                        break;
                }

                item.DisplayMode = DisplayMode.ValueAndUnit;
            }

            // For a linear dual-encoder setup, the slave pair is relabelled as plain units and
            // counts, overriding the per-revolution symbols set just above. A missing numerator
            // skips the denominator as well.
            if (_feedbackService.IsLinear && _feedbackService.IsDualEncoder)
            {
                var numerator = _unitConfigModels.GetParameter(UnitConfigField.AmcSlaveUserUnitsRatioNumerator);
                if (numerator == null)
                {
                    return;
                }

                var denominator = _unitConfigModels.GetParameter(UnitConfigField.AmcSlaveUserUnitsRatioDenominator);

                numerator.UnitSymbol = Resources.UnitsConfigUnits;
                if (denominator != null)
                {
                    denominator.UnitSymbol = Resources.UnitsConfigCounts;
                }
            }
        }

        /// <summary>
        /// The OnParameterModelMaxReferenceClampChanged.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="eventArgs">
        /// The eventArgs.
        /// </param>
        private void OnParameterModelMaxReferenceClampChanged(object sender, PropertyChangedEventArgs eventArgs)
        {
            // Only Value changes get through, and other property names return early. A null
            // argument counts as a value change.
            if (eventArgs != null && !eventArgs.PropertyName.Equals(nameof(Parameters.IParameter.Value), StringComparison.OrdinalIgnoreCase))
            {
                return;
            }

            // The clamp is read from the limits view model, using 0 when the parameter or its
            // value is missing. It is copied into the cached output speed clamp parameter before
            // recalculating.
            var maxReferenceClamp = ParametersUnitConfigLimits.GetParameterViewModel(UnitConfigSpeedFieldSpeedLimit.MaxReferenceClamp)?.Value.Value ?? 0;
            _amcOutputSpeedClampParameter?.SetValue(maxReferenceClamp);
            Calculate();

            // The position-control clamp is written after Calculate because _valuePGainSpeedClamp
            // is produced by CalculateMaximumAxisSpeed inside it. Writing it first would push the
            // previous value.
            var amcPositionControlSpeedClamp = ParametersUnitConfigLimits.GetParameterViewModel(UnitConfigSpeedFieldSpeedLimit.AmcPositionControlSpeedClamp);
            amcPositionControlSpeedClamp?.SetValue(new Parameters.Values.PValue(_valuePGainSpeedClamp, 2));
        }

        private void PositionFeedbackResolution_OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Recalculates when the event concerns Value, compared without regard to case, or when
            // no event arguments are given.
            if (e?.PropertyName.Equals(nameof(Parameters.IParameter.Value), StringComparison.OrdinalIgnoreCase) ?? true)
            {
                Calculate();
            }
        }

        private void SpeedFeedbackResolution_OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Uses the same filter as the position resolution handler. On a dual-encoder axis, a
            // change to these turns changes the counts per revolution that
            // CalculateDualLoopCountPerRev returns.
            if (e?.PropertyName.Equals(nameof(Parameters.IParameter.Value), StringComparison.OrdinalIgnoreCase) ?? true)
            {
                Calculate();
            }
        }

        private void RotaryRolloverParameterOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Unlike the other parameter handlers, this one compares the property name with exact
            // case.
            if (e.PropertyName == nameof(Parameters.IParameter.Value))
            {
                Calculate();

                // The rollover flag and both axis bounds depend on the rollover value and on the
                // recalculated numerator, so their bindings are refreshed after the recalculation.
                RaisePropertyChanged(nameof(RotaryRolloverRequired));
                RaisePropertyChanged(nameof(UnitsConfigAxisMinimum));
                RaisePropertyChanged(nameof(UnitsConfigAxisMaximum));
            }
        }

        private void SystemUnitSettingOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A unit type change alters the user units per revolution and the unit conversion in
            // CalculateLinear, so the ratios are recalculated first. The rollover limit is then
            // rewritten from the new calculated numerator, keeping its current on or off state.
            if (Equals(e.PropertyName, nameof(Shared.Settings.ISystemUnitSetting.UnitTypeSelected)))
            {
                Calculate();

                // Update rotary rollover parameter.
                SetRotaryRolloverParameter(RotaryRolloverRequired);

                RaisePropertyChanged(nameof(UnitsConfigAxisMinimum));
                RaisePropertyChanged(nameof(UnitsConfigAxisMaximum));

                // The position-control clamp is refreshed from the P-gain clamp that the
                // recalculation just produced.
                ParametersUnitConfigLimits.GetParameterViewModel(
                    UnitConfigSpeedFieldSpeedLimit.AmcPositionControlSpeedClamp).SetValue(new Parameters.Values.PValue(_valuePGainSpeedClamp, 2));
            }
            else if (Equals(e.PropertyName, nameof(Shared.Settings.ISystemUnitSetting.UnitPrecisionSelected)))
            {
                // The selected precision is stored as an integer in the power-down save parameter
                // before recalculating. If the parameter is absent, this step is skipped.
                var appsMenu1P1D100PowerDownSaveInt1 = _cachedParameterRepository.Parameter(UnitPrecisionField.AppsMenu1PowerDownSaveInt1);
                appsMenu1P1D100PowerDownSaveInt1?.SetValue(new Parameters.Values.PValue((int)SystemUnitSetting.UnitPrecisionSelected.Item));

                Calculate();

                // Update rotary rollover parameter.
                SetRotaryRolloverParameter(RotaryRolloverRequired);

                RaisePropertyChanged(nameof(UnitsConfigAxisMinimum));
                RaisePropertyChanged(nameof(UnitsConfigAxisMaximum));

                // The rest mirrors the unit-type branch: recalculate, rewrite the rollover limit,
                // refresh both bounds, then update the position-control clamp from the new P-gain
                // clamp.
                var amcPositionControlSpeedClamp = ParametersUnitConfigLimits.GetParameterViewModel(UnitConfigSpeedFieldSpeedLimit.AmcPositionControlSpeedClamp);
                amcPositionControlSpeedClamp.SetValue(new Parameters.Values.PValue(_valuePGainSpeedClamp, 2));
            }
        }

        #endregion events

        #region properties

        /// <summary>
        /// The feedback ratio numerator before rationalising. On rotary axes it is user units per
        /// revolution times 10^p; on linear axes it is the converted count times 10^p. It is also
        /// the value written as the rotary rollover limit, and the rollover axis maximum is one
        /// less than it.
        /// </summary>
        public double ValueCalculatedNumerator
        {
            get => _valueCalculatedNumerator;
            private set => SetProperty(ref _valueCalculatedNumerator, value);
        }

        /// <summary>
        /// The feedback ratio denominator. It is 1 on linear axes. On rotary axes it is the counts
        /// per revolution, multiplied by the machine ratio unless the axis uses two encoders.
        /// </summary>
        public double ValueCalculatedDenominator
        {
            get => _valueCalculatedDenominator;
            private set => SetProperty(ref _valueCalculatedDenominator, value);
        }

        /// <summary>
        /// ValueCalculatedNumerator divided by ValueCalculatedDenominator, before rationalising.
        /// Validate checks that it lies strictly between 0.1 and 10.
        /// </summary>
        public double ValueDecimalFeedbackRatio
        {
            get => _valueDecimalFeedbackRatio;
            private set => SetProperty(ref _valueDecimalFeedbackRatio, value);
        }

        /// <summary>
        /// The exact feedback ratio minus the quotient of the rationalised pair written to the
        /// slave ratio parameters.
        /// </summary>
        public double ValueMarginOfError
        {
            get => _valueMarginOfError;
            private set => SetProperty(ref _valueMarginOfError, value);
        }

        /// <summary>
        /// Holds the rationalised feedback numerator, the same value written to the slave numerator
        /// parameter.
        /// </summary>
        public decimal ValueDistancePerRevolution
        {
            get => _valueDistancePerRevolution;
            private set => SetProperty(ref _valueDistancePerRevolution, value);
        }

        /// <summary>
        /// Holds the rationalised feedback denominator, the same value written to the slave
        /// denominator parameter.
        /// </summary>
        public decimal ValueActualCpor
        {
            get => _valueActualCpor;
            private set => SetProperty(ref _valueActualCpor, value);
        }

        /// <summary>
        /// The output ratio numerator before rationalising. On a single-encoder axis it is the
        /// feedback denominator; on a dual-encoder axis it is the machine ratio times the counts
        /// per revolution from the speed feedback turns.
        /// </summary>
        public double ValueOutputNumerator
        {
            get => _valueOutputNumerator;
            private set => SetProperty(ref _valueOutputNumerator, value);
        }

        /// <summary>
        /// Gets or sets the ValueOutputDenominator.
        /// </summary>
        public double ValueOutputDenominator
        {
            get => _valueOutputDenominator;
            private set => SetProperty(ref _valueOutputDenominator, value);
        }

        /// <summary>
        /// Gets or sets the ValueDecimalOutputRatio.
        /// </summary>
        public double ValueDecimalOutputRatio
        {
            get => _valueDecimalOutputRatio;
            private set => SetProperty(ref _valueDecimalOutputRatio, value);
        }

        /// <summary>
        /// Gets or sets the ValueOutputRatioMarginOfError.
        /// </summary>
        public double ValueOutputRatioMarginOfError
        {
            get => _valueOutputRatioMarginOfError;
            private set => SetProperty(ref _valueOutputRatioMarginOfError, value);
        }

        /// <summary>
        /// Gets or sets the ValueMaximumAxisSpeed.
        /// </summary>
        public double ValueMaximumAxisSpeed
        {
            // Set by CalculateMaximumAxisSpeed from the maximum reference clamp and the output
            // ratio parameters. It is 0 when either output ratio parameter is missing.
            get => _valueMaximumAxisSpeed;
            private set => SetProperty(ref _valueMaximumAxisSpeed, value);
        }

        /// <summary>
        /// Gets or sets the ValueMaxOperateAxisSpeed.
        /// </summary>
        public double ValueMaxOperateAxisSpeed
        {
            // 0.9 times ValueMaximumAxisSpeed. Calculate writes its integer part to the power-down
            // save long parameter.
            get => _valueMaxOperateAxisSpeed;
            private set => SetProperty(ref _valueMaxOperateAxisSpeed, value);
        }

        /// <summary>
        /// Gets the SystemUnitSetting.
        /// </summary>
        public Shared.Settings.ISystemUnitSetting SystemUnitSetting { get; }

        /// <summary>
        /// Gets the MachineTypeUnitSetting.
        /// </summary>
        public Shared.Settings.IMachineTypeUnitSetting MachineTypeUnitSetting { get; }

        /// <summary>
        /// Gets or sets the AxisPositiveAxisLengthMinimumUserUnits.
        /// </summary>
        public int AxisPositiveAxisLengthMinimumUserUnits
        {
            // int.MaxValue divided by the power of two chosen in CalculateResultantAxisLength. It
            // is the axis maximum whenever rollover is off.
            get => _axisPositiveAxisLengthMinimumUserUnits;
            private set => SetProperty(ref _axisPositiveAxisLengthMinimumUserUnits, value);
        }

        /// <summary>
        /// Gets or sets the AxisNegativeAxisLengthMinimumUserUnits.
        /// </summary>
        public int AxisNegativeAxisLengthMinimumUserUnits
        {
            // int.MinValue divided by the same power of two. It is the axis minimum whenever
            // rollover is off.
            get => _axisNegativeAxisLengthMinimumUserUnits;
            private set => SetProperty(ref _axisNegativeAxisLengthMinimumUserUnits, value);
        }

        /// <summary>
        /// Gets the SpeedFeedbackNormalizationTurnsParameter.
        /// </summary>
        public Parameters.IParameter SpeedFeedbackNormalizationTurnsParameter
        {
            // The drive parameter for the speed feedback normalisation turns, chosen in
            // InitializeSpeedFeedbackResolutionParameter. It stays null until a dual-encoder setup
            // finds one.
            get => _speedFeedbackNormalizationTurnsParameter;
            private set => SetProperty(ref _speedFeedbackNormalizationTurnsParameter, value);
        }

        /// <summary>
        /// Gets the SpeedFeedbackNormalizationTurns.
        /// </summary>
        public IEnumerable<NullableKeyValuePair<long, string>> SpeedFeedbackNormalizationTurns => Enumerable.Range(16, 16).Select(x => new NullableKeyValuePair<long, string>(32 - x, Math.Pow(2, x).ToString(CultureInfo.InvariantCulture))).ToList();

        /// <summary>
        /// Gets the ParametersUnitConfig.
        /// </summary>
        public IParameterContentViewModel ParametersUnitConfig
        {
            get
            {
                // Each read builds a new content model from _unitConfigModels and maps it to a new
                // view model, so repeated reads return distinct view model objects.
                var contentModel = _parameterContentModelFactory.Build(_unitConfigModels);
                return GetParameterContentViewModel(() => contentModel);
            }
        }

        /// <summary>
        /// The speed-limit view model built in InitializeParameters. The clamp handlers read
        /// MaxReferenceClamp and write AmcPositionControlSpeedClamp through it.
        /// </summary>
        public IParameterContentViewModel ParametersUnitConfigLimits
        {
            get => _parametersUnitConfigLimits;
            private set => SetProperty(ref _parametersUnitConfigLimits, value);
        }

        /// <summary>
        /// Gets the RotaryRolloverParameter.
        /// </summary>
        public IParameterModel RotaryRolloverParameter
        {
            get => _rotaryRolloverParameter;
            private set => SetProperty(ref _rotaryRolloverParameter, value);
        }

        /// <summary>
        /// Gets or sets a value indicating whether RotaryRolloverRequired.
        /// </summary>
        public bool RotaryRolloverRequired
        {
            // Rollover counts as required when the rollover parameter's value reads as a true
            // boolean. With no parameter, it is false.
            get => RotaryRolloverParameter?.Value.AsBool ?? false;
            set
            {
                // Assigning the current state does nothing. Otherwise the parameter receives the
                // calculated numerator or zero, and the rollover flag and both bounds are
                // re-announced.
                if (!Equals(RotaryRolloverRequired, value))
                {
                    SetRotaryRolloverParameter(value);

                    RaisePropertyChanged(nameof(RotaryRolloverRequired));
                    RaisePropertyChanged(nameof(UnitsConfigAxisMinimum));
                    RaisePropertyChanged(nameof(UnitsConfigAxisMaximum));
                }
            }
        }

        /// <summary>
        /// Gets the UnitsConfigAxisMinimum.
        /// </summary>
        public int UnitsConfigAxisMinimum => RotaryRolloverRequired ? 0 : AxisNegativeAxisLengthMinimumUserUnits;

        /// <summary>
        /// Gets the UnitsConfigAxisMaximum.
        /// </summary>
        public int UnitsConfigAxisMaximum => RotaryRolloverRequired ? (int)ValueCalculatedNumerator - 1 : AxisPositiveAxisLengthMinimumUserUnits;

        /// <summary>
        /// Gets the PositionFeedbackResolutionParameters.
        /// </summary>
        public IParameterContentViewModel PositionFeedbackResolutionParameters
        {
            get => _positionFeedbackResolutionParameters;
            private set => SetProperty(ref _positionFeedbackResolutionParameters, value);
        }

        /// <summary>
        /// Gets the PositionFeedbackResolutionInformationParameters.
        /// </summary>
        public IParameterContentViewModel PositionFeedbackResolutionInformationParameters
        {
            get => _positionFeedbackResolutionInformationParameters;
            private set => SetProperty(ref _positionFeedbackResolutionInformationParameters, value);
        }

        #endregion

        #region methods

        /// <summary>
        /// The Calculate.
        /// </summary>
        private void Calculate()
        {
            // Nothing is calculated until both a unit type and a precision are selected, because
            // every path scales by them.
            if (SystemUnitSetting.UnitTypeSelected == null || SystemUnitSetting.UnitPrecisionSelected == null)
            {
                return;
            }

            // While the drive mode service reports a change in progress, the calculation is
            // skipped and all results keep their previous values.
            if (_driveModeService.DriveModeChangeInProgress)
            {
                return;
            }

            // The linear or rotary path sets the feedback ratio and the output ratio parameters.
            // The steps that follow read those output parameters, so they must come after it.
            if (_feedbackService.IsLinear)
            {
                CalculateLinear();
            }
            else
            {
                CalculateRotary();
            }

            // The maximum speed and the axis length both read the output ratio parameter models.
            // Validate then checks the feedback ratio range.
            CalculateMaximumAxisSpeed();
            CalculateResultantAxisLength();
            Validate();

            // The integer part of the operating speed is stored in the power-down save long
            // parameter when that parameter exists; for example, 45.7 becomes 45.
            _cachedParameterRepository.Parameter(UnitPrecisionField.AppsMenu1PowerDownSaveLong51)
                ?.SetValue(new Parameters.Values.PValue((int)ValueMaxOperateAxisSpeed));
        }

        private double CalculateDualLoopCountPerRev()
        {
            // A dual-encoder axis uses the speed feedback turns parameter; otherwise
            // P1NormalisationTurns from the cache is used, and either defaults to 16 when missing.
            // Counts per revolution are 2^(32 − turns), so 16 turns gives 65536 and 12 turns gives
            // 1048576.
            var speedNormalizationTurns = _feedbackService.IsDualEncoder
                ? SpeedFeedbackNormalizationTurnsParameter?.Value.AsInt ?? 16
                : _cachedParameterRepository.Parameter(EncoderNormalisationTurnsField.P1NormalisationTurns)?.Value.AsInt ?? 16;
            var countPerRev = Math.Pow(2, 32 - speedNormalizationTurns);
            return countPerRev;
        }

        /// <summary>
        /// Builds the dual-encoder linear output ratio. The numerator is the machine ratio times
        /// the counts per revolution, and the denominator is user units per revolution times 10^p.
        /// For ratio 2, 16 turns, 10 user units per revolution and p = 3, this gives 131072 over
        /// 10000, a decimal ratio of 13.1072. Without a ratio or a user units per revolution value,
        /// nothing changes.
        /// </summary>
        private void CalculateDualLoopOutputRatioLinear()
        {
            if (!TryGetRatio(out var ratio))
            {
                return;
            }

            var countPerRev = CalculateDualLoopCountPerRev();

            double numerator = ratio * countPerRev;

            if (!TryGetUserUnitsPerRev(out var userUnitsPerRev))
            {
                return;
            }

            var userUnitsResolution = 1d / Math.Pow(10, (int)SystemUnitSetting.UnitPrecisionSelected.Item);
            double denominator = userUnitsPerRev / userUnitsResolution;

            ValueOutputNumerator = numerator;
            ValueOutputDenominator = denominator;
            ValueDecimalOutputRatio = ValueOutputNumerator / ValueOutputDenominator;

            var amcUnitsConfigUserUnitsRatioNumerator = ParametersUnitConfig.GetParameterViewModel(UnitConfigField.AmcOutputUserUnitsRatioNumerator);
            var amcUnitsConfigUserUnitsRatioDenominator = ParametersUnitConfig.GetParameterViewModel(UnitConfigField.AmcOutputUserUnitsRatioDenominator);

            // The rationalised pair is written to the output ratio parameters, and the margin
            // records how far its quotient lies from the exact ratio.
            Rationalize(ValueOutputNumerator, ValueOutputDenominator, out var numeratorValue, out var denominatorValue);
            ValueOutputRatioMarginOfError = ValueDecimalOutputRatio - ((double)numeratorValue / denominatorValue);

            amcUnitsConfigUserUnitsRatioNumerator?.SetValue(numeratorValue);
            amcUnitsConfigUserUnitsRatioDenominator?.SetValue(denominatorValue);
        }

        /// <summary>
        /// Builds the dual-encoder rotary output ratio. The denominator is
        /// ValueCalculatedNumerator, so this must run after CalculateRotary has set it. For
        /// example, ratio 1 and 65536 counts per revolution over 36000 gives about 1.8204.
        /// </summary>
        private void CalculateDualLoopOutputRatioRotary()
        {
            if (!TryGetRatio(out var ratio))
            {
                return;
            }

            var countPerRev = CalculateDualLoopCountPerRev();
            double numerator = ratio * countPerRev;
            double denominator = ValueCalculatedNumerator;

            ValueOutputNumerator = numerator;
            ValueOutputDenominator = denominator;
            ValueDecimalOutputRatio = ValueOutputNumerator / ValueOutputDenominator;

            var amcUnitsConfigUserUnitsRatioNumerator = ParametersUnitConfig.GetParameterViewModel(UnitConfigField.AmcOutputUserUnitsRatioNumerator);
            var amcUnitsConfigUserUnitsRatioDenominator = ParametersUnitConfig.GetParameterViewModel(UnitConfigField.AmcOutputUserUnitsRatioDenominator);

            Rationalize(ValueOutputNumerator, ValueOutputDenominator, out var numeratorValue, out var denominatorValue);
            ValueOutputRatioMarginOfError = ValueDecimalOutputRatio - ((double)numeratorValue / denominatorValue);

            amcUnitsConfigUserUnitsRatioNumerator?.SetValue(numeratorValue);
            amcUnitsConfigUserUnitsRatioDenominator?.SetValue(denominatorValue);
        }

        /// <summary>
        /// The CalculateLinear.
        /// </summary>
        private void CalculateLinear()
        {
            // The count comes from CalculateCpr, which falls back to 1 when no encoder model or
            // matching map entry is found.
            var cpr = CalculateCpr();
            // The figure, in micrometres, is converted into the selected unit type before scaling. The
            // numerator is then cpr × 10^p with a denominator fixed at 1, so the feedback ratio
            // equals the numerator.
            cpr = _unitsHelper.Convert(cpr, UnitType.Micrometre, SystemUnitSetting.UnitTypeSelected.Item);
            // For example, with p = 3 and a converted value of 0.005, the resolution is 0.001, so
            // the numerator is 5 and the feedback ratio is 5.
            var userUnitsResolution = 1d / Math.Pow(10, (int)SystemUnitSetting.UnitPrecisionSelected.Item);

            ValueCalculatedNumerator = cpr / userUnitsResolution;
            ValueCalculatedDenominator = 1;
            ValueDecimalFeedbackRatio = ValueCalculatedNumerator / ValueCalculatedDenominator;

            // The linear path reads the slave numerator directly from _unitConfigModels rather
            // than through ParametersUnitConfig. Without it, the method stops and the output ratio
            // keeps its previous values.
            var pUnitsConfigUserUnitsRatioNumerator = _unitConfigModels.GetParameter(UnitConfigField.AmcSlaveUserUnitsRatioNumerator);
            if (pUnitsConfigUserUnitsRatioNumerator == null)
            {
                return;
            }

            // round to an integer
            Rationalize(ValueDecimalFeedbackRatio, 1, out var numeratorValue, out var denominatorValue);
            // The margin is the exact feedback ratio minus the quotient of the rationalised pair.
            ValueMarginOfError = ValueDecimalFeedbackRatio - ((double)numeratorValue / denominatorValue);

            pUnitsConfigUserUnitsRatioNumerator.SetValue(numeratorValue);

            var pUnitsConfigUserUnitsRatioDenominator = _unitConfigModels.GetParameter(UnitConfigField.AmcSlaveUserUnitsRatioDenominator);
            pUnitsConfigUserUnitsRatioDenominator?.SetValue(denominatorValue);

            // Distance per revolution and actual Cpor report the rationalised pair unchanged.
            ValueDistancePerRevolution = numeratorValue;
            ValueActualCpor = denominatorValue;

            // With two encoders, the output ratio is computed separately from the speed feedback
            // turns. The slave symbols are also reset here, as in
            // ParametersUnitConfigSymbolSetter.
            if (_feedbackService.IsDualEncoder)
            {
                pUnitsConfigUserUnitsRatioNumerator.UnitSymbol = Resources.UnitsConfigUnits;
                if (pUnitsConfigUserUnitsRatioDenominator != null)
                {
                    pUnitsConfigUserUnitsRatioDenominator.UnitSymbol = Resources.UnitsConfigCounts;
                }

                CalculateDualLoopOutputRatioLinear();
            }
            else
            {
                // With one encoder, the output ratio is the feedback ratio inverted: numerator and
                // denominator swap, and the rationalised pair is written swapped. A feedback ratio
                // of 5 over 1 gives an output ratio of 1 over 5.
                ValueOutputNumerator = ValueCalculatedDenominator;
                ValueOutputDenominator = ValueCalculatedNumerator;
                ValueDecimalOutputRatio = ValueOutputNumerator / ValueOutputDenominator;
                ValueOutputRatioMarginOfError = ValueDecimalOutputRatio - ((double)denominatorValue / numeratorValue);

                ParametersUnitConfig.GetParameterViewModel(UnitConfigField.AmcOutputUserUnitsRatioNumerator)
                    ?.SetValue(denominatorValue);
                ParametersUnitConfig.GetParameterViewModel(UnitConfigField.AmcOutputUserUnitsRatioDenominator)
                    ?.SetValue(numeratorValue);
            }
        }

        private void CalculateMaximumAxisSpeed()
        {
            // Uses the same counts per revolution as the dual-loop output ratios.
            var countPerRev = CalculateDualLoopCountPerRev();

            var maxReferenceClampParameter = _cachedParameterRepository.Parameter(UnitConfigSpeedFieldSpeedLimit.MaxReferenceClamp);
            var amcOutputUserUnitsRatioDenominatorParameter = ParametersUnitConfig.GetParameterViewModel(UnitConfigField.AmcOutputUserUnitsRatioDenominator);
            var amcOutputUserUnitsRatioNumeratorParameter = ParametersUnitConfig.GetParameterViewModel(UnitConfigField.AmcOutputUserUnitsRatioNumerator);
            // The speed is clamp × counts per revolution × output denominator ÷ 60000 ÷ output
            // numerator. With a clamp of 3000, 65536 counts, output denominator 1000 and output
            // numerator 65536, this gives 50. The operating speed is then 45 and the P-gain clamp
            // is 5.
            var duplicationUnitFromMapper = (double)maxReferenceClampParameter.Value * countPerRev;
            // The ratio values are nullable, so a missing output parameter makes the whole
            // expression null and the maximum speed falls back to 0.
            var amcOutputUserUnitsRatioDenominatorDouble = (double?)amcOutputUserUnitsRatioDenominatorParameter?.Value;
            const double convertUnitsFromMinsToMilliseconds = 60000;
            var userUnitsResolutionMillisecond = duplicationUnitFromMapper * amcOutputUserUnitsRatioDenominatorDouble / convertUnitsFromMinsToMilliseconds;
            var amcOutputUserUnitsRatioNumeratorDouble = (double?)amcOutputUserUnitsRatioNumeratorParameter?.Value;
            var maxOperateAxisSpeedDerivedFromUnitsPerMillisecond = userUnitsResolutionMillisecond / amcOutputUserUnitsRatioNumeratorDouble;
            ValueMaximumAxisSpeed = maxOperateAxisSpeedDerivedFromUnitsPerMillisecond ?? 0;

            // The remaining tenth of the maximum speed becomes the P-gain speed clamp, which the
            // clamp handlers push into AmcPositionControlSpeedClamp.
            ValueMaxOperateAxisSpeed = ValueMaximumAxisSpeed * 0.9;
            _valuePGainSpeedClamp = (decimal)(ValueMaximumAxisSpeed * 0.1);
        }

        /// <summary>
        /// The TryGetRatio.
        /// </summary>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        private bool TryGetRatio(out double result)
        {
            // Delegates to the machine-type setting. A false result makes the rotary path and the
            // dual-loop output ratios return without changes.
            return MachineTypeUnitSetting.TryGetRatio(out result);
        }

        /// <summary>
        /// The TryGetUserUnitsPerRev.
        /// </summary>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        private bool TryGetUserUnitsPerRev(out double userUnitsPerRev)
        {
            // NaN is the out value whenever a selection is missing or the machine-type setting
            // cannot supply one.
            userUnitsPerRev = double.NaN;

            if (SystemUnitSetting.UnitPrecisionSelected == null ||
                SystemUnitSetting.UnitTypeSelected == null)
            {
                return false;
            }

            // Otherwise the machine-type setting supplies user units per revolution for the
            // selected unit type and reports whether it succeeded.
            return MachineTypeUnitSetting.TryGetUserUnitsPerRevolution(SystemUnitSetting.UnitTypeSelected.Item, out userUnitsPerRev);
        }

        /// <summary>
        /// The CalculateResultantAxisLength.
        /// </summary>
        private void CalculateResultantAxisLength()
        {
            // Reads the output ratio parameters written earlier in the same Calculate. Without
            // either of them, the axis limits keep their previous values.
            var amcUnitsConfigUserUnitsRatioNumerator = ParametersUnitConfig.GetParameterViewModel(UnitConfigField.AmcOutputUserUnitsRatioNumerator);
            var amcUnitsConfigUserUnitsRatioDenominator = ParametersUnitConfig.GetParameterViewModel(UnitConfigField.AmcOutputUserUnitsRatioDenominator);

            if (amcUnitsConfigUserUnitsRatioNumerator == null || amcUnitsConfigUserUnitsRatioDenominator == null)
            {
                return;
            }

            // Finds the smallest power of two that brings numerator over denominator down to 1 or
            // less, then steps back one, never going below zero. For 65536 over 1000 (65.536),
            // factor reaches 7 (0.512) and becomes 6. The limits are then 2147483647 / 64 =
            // 33554431 and -2147483648 / 64 = -33554432.
            var factor = 0;
            while ((amcUnitsConfigUserUnitsRatioNumerator.Value.AsDouble /
                    (amcUnitsConfigUserUnitsRatioDenominator.Value.AsDouble * Math.Pow(2, factor))) > 1)
            {
                factor++;
                // The search is bounded, so a very large or non-finite ratio cannot loop without
                // end; it stops once factor exceeds 32.
                if (factor > 32)
                {
                    // uninterpretable
                    break;
                }
            }

            // A ratio of 1 or less leaves factor at 0, so after the step back and the clamp, the
            // full signed 32-bit range is allowed.
            factor--;
            factor = Math.Max(0, factor);

            // Integer division truncates toward zero on both sides, so the negative limit's
            // magnitude can be one larger than the positive limit.
            AxisPositiveAxisLengthMinimumUserUnits = (int)(Math.Pow(2, 31) - 1) / (int)Math.Pow(2, factor);
            AxisNegativeAxisLengthMinimumUserUnits = (int)Math.Pow(-2, 31) / (int)Math.Pow(2, factor);

            // Both bounds depend on these limits when rollover is off, so their bindings are
            // refreshed every time.
            RaisePropertyChanged(nameof(UnitsConfigAxisMinimum));
            RaisePropertyChanged(nameof(UnitsConfigAxisMaximum));
        }

        /// <summary>
        /// The CalculateRotary.
        /// </summary>
        private void CalculateRotary()
        {
            // calculate output ratio.
            if (!TryGetRatio(out var ratio))
            {
                return;
            }

            if (!TryGetUserUnitsPerRev(out var userUnitsPerRev))
            {
                return;
            }

            // Builds the rotary feedback ratio. The numerator is user units per revolution times
            // 10^p, and the denominator is the counts per revolution, times the machine ratio on a
            // single-encoder axis. For 360 units, p = 2, 65536 counts and ratio 1, this gives
            // 36000 over 65536, about 0.5493, which is inside the range Validate checks.
            var cpr = CalculateCpr();
            var userUnitsResolution = 1d / Math.Pow(10, (int)SystemUnitSetting.UnitPrecisionSelected.Item);
            ValueCalculatedNumerator = userUnitsPerRev / userUnitsResolution;
            ValueCalculatedDenominator = _feedbackService.IsDualEncoder ? cpr : (cpr * ratio);
            ValueDecimalFeedbackRatio = ValueCalculatedNumerator / ValueCalculatedDenominator;

            var amcSlaveUnitsConfigUserUnitsRatioNumerator = ParametersUnitConfig.GetParameterViewModel(UnitConfigField.AmcSlaveUserUnitsRatioNumerator);

            // The slave numerator must be found and must also exist. Otherwise the feedback
            // figures above stay set, but nothing is written and the output ratio is left as it
            // was.
            if (amcSlaveUnitsConfigUserUnitsRatioNumerator == null || !amcSlaveUnitsConfigUserUnitsRatioNumerator.Exists)
            {
                return;
            }

            // round to integers
            Rationalize(ValueCalculatedNumerator, ValueCalculatedDenominator, out var numerator, out var denominator);
            ValueMarginOfError = ValueDecimalFeedbackRatio - ((double)numerator / denominator);

            amcSlaveUnitsConfigUserUnitsRatioNumerator.SetValue(numerator);

            var amcSlaveUnitsConfigUserUnitsRatioDenominator = ParametersUnitConfig.GetParameterViewModel(UnitConfigField.AmcSlaveUserUnitsRatioDenominator);
            amcSlaveUnitsConfigUserUnitsRatioDenominator?.SetValue(denominator);


            // As for linear axes, the rationalized numerator is reported as distance per revolution
            // and the denominator as actual CPOR.
            ValueDistancePerRevolution = numerator;
            ValueActualCpor = denominator;

            // A dual-encoder axis derives the output ratio from the speed feedback turns. A
            // single-encoder axis inverts the feedback ratio, as on the linear path.
            if (_feedbackService.IsDualEncoder)
            {
                CalculateDualLoopOutputRatioRotary();
            }
            else
            {
                // For example, feedback of 36000 over 65536 gives an output of 65536 over 36000,
                // about 1.8204, with the rationalised pair written in swapped order.
                ValueOutputNumerator = ValueCalculatedDenominator;
                ValueOutputDenominator = ValueCalculatedNumerator;
                ValueDecimalOutputRatio = ValueOutputNumerator / ValueOutputDenominator;
                ValueOutputRatioMarginOfError = ValueDecimalOutputRatio - ((double)denominator / numerator);

                ParametersUnitConfig.GetParameterViewModel(UnitConfigField.AmcOutputUserUnitsRatioNumerator)
                    ?.SetValue(denominator);
                ParametersUnitConfig.GetParameterViewModel(UnitConfigField.AmcOutputUserUnitsRatioDenominator)
                    ?.SetValue(numerator);
            }
        }

        internal double CalculateCpr()
        {
            // Returns counts per revolution for the first port of slot 0. The result is 1 when
            // that encoder model is missing or when no map entry matches both the axis kind and
            // the selected encoder type. SingleOrDefault throws if the map holds two matching
            // entries.
            if (_slotEncoderService.EncoderModelSlot0Port1 == null)
            {
                return 1;
            }

            var lines = _dataRepository.GetEncoderCprCalculationTypeMap();
            var isRotary = !_feedbackService.IsLinear;
            var calculationTypeMap = lines.SingleOrDefault(x =>
                x.IsRotary == isRotary &&
                x.EncoderType == _slotEncoderService.EncoderModelSlot0Port1.SelectedEncoderType);

            if (calculationTypeMap == null)
            {
                return 1;
            }

            double cpr;
            if (isRotary)
            {
                // Rotary counts are computed from P1NormalisationTurns, or 16 when it is absent,
                // as 2^(32 − turns), with a minimum of 65536. For example, 8 turns gives 16777216,
                // while 20 turns gives 4096, which is raised to 65536.
                var p1NormalizationTurns = _cachedParameterRepository.Parameter(EncoderNormalisationTurnsField.P1NormalisationTurns)?.Value ?? 16;
                var cprUsingP1NormalizationTurns = Math.Pow(2, 32 - (double)p1NormalizationTurns);
                cpr = Math.Max(65536, cprUsingP1NormalizationTurns);
            }
            else
            {
                // Linear counts come from the mapped calculation type, and a null result falls
                // back to 1.
                var cprLinear = CalculateCprLinear(calculationTypeMap);
                cpr = cprLinear ?? 1;
            }

            return cpr;
        }

        /// <summary>
        /// Computes linear counts from the setup models of slot 0 port 1, using the calculation
        /// type in the map entry. The result is null when the needed setup model or its value is
        /// missing.
        /// </summary>
        private double? CalculateCprLinear(EncoderCprCalculationTypeMap calculationTypeMap)
        {
            const decimal resolution1 = 4;
            const decimal resolution2 = 1024;
            decimal? cpr = null;
            // The line pitch model is looked up once for both line-pitch cases. A null SetupModels
            // gives null, and two models with the same name would throw.
            var rotaryEncoderPulseCount =
                _slotEncoderService.EncoderModelSlot0Port1.SetupModels
                    ?.SingleOrDefault(x => x.Name == EncoderSetupField.P1LinearLinePitch.ToString());

            // For a line pitch of 40, this gives 10 with divide-by-4 and 0.0390625 with
            // divide-by-1024. The comms-pitch case uses the comms pitch value unchanged.
            switch (calculationTypeMap.CprCalculationType)
            {
                case CprCalculationType.P1LinearLinePitchDivideBy4:
                    // The line pitch is divided by 4 or by 1024 according to the map entry. A
                    // missing line pitch model gives null.
                    cpr = rotaryEncoderPulseCount?.Value.Value / resolution1;
                    break;
                case CprCalculationType.P1LinearLinePitchDivideBy1024:
                    cpr = rotaryEncoderPulseCount?.Value.Value / resolution2;
                    break;
                case CprCalculationType.P1LinearCommsPitch:
                    var linearEncoderPitch =
                        _slotEncoderService.EncoderModelSlot0Port1.SetupModels
                            ?.SingleOrDefault(x => x.Name == EncoderSetupField.P1LinearCommsPitch.ToString());
                    cpr = linearEncoderPitch?.Value.Value;
                    break;
                default:
                    // A calculation type below 0 or above P1LinearCommsPitch throws. Any other
                    // type not listed leaves the count null.
                    if (calculationTypeMap.CprCalculationType < 0 ||
                        calculationTypeMap.CprCalculationType > CprCalculationType.P1LinearCommsPitch)
                    {
                        throw new ArgumentOutOfRangeException();
                    }

                    break;
            }

            // The decimal count is converted to double only when it is present, so a null stays
            // null through the scaling below.
            double? tempCpr = null;
            if (cpr != null)
            {
                tempCpr = (double)cpr;
            }

            // For example, a count of 5 with the units field set to 0 becomes 5000. Any other
            // units value, or no units model at all, returns 5.
            var dustCover =
                _slotEncoderService.EncoderModelSlot0Port1.SetupModels
                    ?.SingleOrDefault(x => x.Name == EncoderSetupField.P1LinearCommsAndLinePitchUnits.ToString());
            // A pitch units value of 0 (micrometres) scales the count by 1000. A null count stays null.
            if (dustCover != null && dustCover.Value.Value == 0)
            {
                return tempCpr * 1000;
            }
            else
            {
                return tempCpr;
            }
        }

        /// <summary>
        /// The InitializePositionFeedbackResolutionParameter.
        /// </summary>
        private void InitializePositionFeedbackResolutionParameter()
        {
            // Builds the position resolution models and turns P1NormalisationTurns into a choice
            // list whose keys are turns and whose captions are the resulting counts per
            // revolution.
            var positionFeedbackParameterModels = GetParameterContentModel<UnitConfigPositionFeedbackResolution>();
            var resolutionParameter = positionFeedbackParameterModels.Parameters.GetParameter(UnitConfigPositionFeedbackResolution.P1NormalisationTurns);
            if (resolutionParameter != null)
            {
                resolutionParameter.PropertyChanged += PositionFeedbackResolution_OnPropertyChanged;
                // The list holds 16 entries, from key 16 captioned 65536 down to key 1 captioned
                // 2147483648. This is the same 2^(32 − turns) relation that
                // CalculateDualLoopCountPerRev uses.
                resolutionParameter.OverrideMnemonicCaptionList(SpeedFeedbackNormalizationTurns.ToList());
                resolutionParameter.OverrideType(ParameterType.Enum);
                resolutionParameter.Caption = Resources.AMCSlavePositionFeedbackResolution;
                resolutionParameter.UnitSymbol = Resources.UnitsConfigCountsPerRevolution;
            }

            // The view model is mapped from the content model after the parameter has been
            // adjusted and subscribed.
            PositionFeedbackResolutionParameters = GetParameterContentViewModel(() => positionFeedbackParameterModels);
        }

        /// <summary>
        /// The InitializePositionFeedbackResolutionInformation.
        /// </summary>
        private void InitializePositionFeedbackResolutionInformation()
        {
            // The keys fix the display order: line pitch (0) or comms pitch (1) first, then the pitch units
            // (2). Only the three listed encoder types show the comms pitch.
            Dictionary<int, Enum> dictionary = new Dictionary<int, Enum>
            {
                { 2, EncoderSetupField.P1LinearCommsAndLinePitchUnits }
            };
            // If the encoder type parameter is missing, the value is null and falls to the default
            // case, which shows the line pitch.
            var serialEncoderTypeMappingParameter = GetParameterContentModel<EncoderViewEncoderTypeField>()?.Parameters.FirstOrDefault()?.Value.AsInt;
            switch (serialEncoderTypeMappingParameter)
            {
                case (int)EncoderType.BiSs:
                case (int)EncoderType.BiSSAlt:
                case (int)EncoderType.EnDat:
                    dictionary.Add(1, EncoderSetupField.P1LinearCommsPitch);
                    break;
                default:
                    dictionary.Add(0, EncoderSetupField.P1LinearLinePitch);
                    break;
            }

            // Exactly two fields result, ordered by key: the line or comms pitch first, then the
            // pitch units.
            var fields = dictionary.OrderBy(x => x.Key).Select(x => x.Value);
            var models = _parameterModelFactory.Build(fields);
            var encoderParameterContentModel = _parameterContentModelFactory.Build(models);
            foreach (var model in encoderParameterContentModel.Parameters)
            {
                model.DisplayMode = DisplayMode.ValueAndUnit;
            }

            // Each call replaces the information view model with a newly mapped one, so a feedback
            // change discards the previous one.
            PositionFeedbackResolutionInformationParameters = _mapper.Map<IParameterContentViewModel>(encoderParameterContentModel);
        }

        /// <summary>
        /// The InitializeSpeedFeedbackResolutionParameter.
        /// </summary>
        private void InitializeSpeedFeedbackResolutionParameter()
        {
            // Only a dual-encoder axis has a separate speed feedback turns parameter. On a single
            // encoder, the current selection is left unchanged.
            if (!_feedbackService.IsDualEncoder)
            {
                return;
            }

            // The motor control feedback parameter names the drive port used for speed feedback,
            // and the encoder model on that port supplies the lookup function.
            var motorControlFeedback = _cachedParameterRepository.Parameter(UnitConfigSpeedFeedbackDeviceLocation.MotorControlFbck);
            var speedFeedbackPort = (EncoderDrivePortOrder)motorControlFeedback.Value.AsInt;
            var getParameterByName = _slotEncoderService.EncoderModels
                .FirstOrDefault(x => x.EncoderDrivePortOrder == speedFeedbackPort)
                ?.FindParameterByNameFunc;
            if (getParameterByName == null)
            {
                return;
            }

            List<string> names;
            // Port 1 tries NormalisationTurns before P1NormalisationTurns and takes the first one
            // found. Any other port uses P2NormalisationTurns.
            if (EncoderDrivePortOrderHelper.GetPortNumber(speedFeedbackPort) == 1)
            {
                names = new List<string>
                {
                    EncoderNormalisationTurnsField.NormalisationTurns.ToString(),
                    EncoderNormalisationTurnsField.P1NormalisationTurns.ToString()
                };
            }
            else
            {
                names = new List<string>
                {
                    EncoderNormalisationTurnsField.P2NormalisationTurns.ToString()
                };
            }

            Parameters.IParameter parameter = null;
            foreach (var name in names)
            {
                var result = getParameterByName(name);
                if (result != null)
                {
                    parameter = result;
                    break;
                }
            }

            // If the found parameter has the same menu and number as the current one, or if
            // neither exists, nothing changes.
            if (_speedFeedbackNormalizationTurns?.MenuNumber == parameter?.MenuNumber &&
                _speedFeedbackNormalizationTurns?.Number == parameter?.Number)
            {
                return;
            }

            // When the parameter changes, the current value is carried over to the new parameter,
            // and the old one is reset to its default, or to 16 when it has no default.
            var tempValue = _speedFeedbackNormalizationTurns?.Value;
            if (parameter != null && tempValue != null)
            {
                parameter.SetValue(tempValue.Value);
            }

            _speedFeedbackNormalizationTurns?.SetValue(_speedFeedbackNormalizationTurns.NoDefault
                ? 16
                : _speedFeedbackNormalizationTurns.Default);

            // The public property is assigned only when a parameter is found. The new parameter is
            // subscribed so that its value changes trigger a recalculation.
            _speedFeedbackNormalizationTurns = parameter;
            if (_speedFeedbackNormalizationTurns == null)
            {
                return;
            }

            _speedFeedbackNormalizationTurns.PropertyChanged += SpeedFeedbackResolution_OnPropertyChanged;
            SpeedFeedbackNormalizationTurnsParameter = _speedFeedbackNormalizationTurns;
        }

        /// <summary>
        /// The InitializeRotaryRolloverParameters.
        /// </summary>
        private void InitializeRotaryRolloverParameters()
        {
            // Each call builds a fresh content model, and its rollover limit parameter replaces
            // the previous one. The handler is attached to the new parameter.
            var unitConfigRotaryRolloverFieldContent = GetParameterContentModel<UnitConfigRotaryRolloverField>();
            RotaryRolloverParameter = unitConfigRotaryRolloverFieldContent.Parameters.GetParameter(UnitConfigRotaryRolloverField.AmcRollOverLimit);
            if (RotaryRolloverParameter != null)
            {
                RotaryRolloverParameter.PropertyChanged += RotaryRolloverParameterOnPropertyChanged;
            }

            // The rollover flag is re-announced because it reads from the parameter that was just
            // replaced.
            RaisePropertyChanged(nameof(RotaryRolloverRequired));
        }

        /// <summary>
        /// The SetRotaryRolloverParameter.
        /// </summary>
        /// <param name="isRotaryRolloverRequired">
        /// The isRotaryRolloverRequired.
        /// </param>
        private void SetRotaryRolloverParameter(bool isRotaryRolloverRequired)
        {
            // Turning rollover on stores one revolution in calculated units as the limit, for
            // example 36000 for 360 units at p = 2. Turning it off stores zero.
            if (isRotaryRolloverRequired)
            {
                RotaryRolloverParameter?.SetValue((decimal)ValueCalculatedNumerator);
            }
            else
            {
                RotaryRolloverParameter?.SetValue(new decimal());
            }
        }

        /// <summary>
        /// The GetParameterContentModel.
        /// </summary>
        /// <returns>
        /// The <see cref="IParameterContentModel"/>.
        /// </returns>
        private IParameterContentModel GetParameterContentModel<T>()
            where T : Enum
        {
            // Builds parameter models for enum T and wraps them in a content model. Every call
            // creates new models.
            var models = _parameterModelFactory.Build<T>().ToList();
            return _parameterContentModelFactory.Build(models);
        }

        /// <summary>
        /// The GetParameterContentViewModel.
        /// </summary>
        /// <param name="func">
        /// The func.
        /// </param>
        /// <returns>
        /// The <see cref="IParameterContentViewModel"/>.
        /// </returns>
        private IParameterContentViewModel GetParameterContentViewModel(Func<IParameterContentModel> func)
        {
            // The function is invoked at once, and the result is a mapping of the model it
            // returns.
            var model = func.Invoke();
            return _mapper.Map<IParameterContentViewModel>(model);
        }

        #endregion methods

        /// <summary>
        /// Removes the feedback-service subscription made in RegisterEvents.
        /// </summary>
        public void Dispose()
        {
            if (_feedbackService != null)
            {
                _feedbackService.PropertyChanged -= FeedbackServiceOnPropertyChanged;
            }
        }

        private void InitializeParameters()
        {
            // The unit-configuration models are built once and kept. ParametersUnitConfig and the
            // linear path both work from this list.
            _unitConfigModels = _parameterModelFactory.Build<UnitConfigField>().ToList();

            var speedLimitModels = GetParameterContentModel<UnitConfigSpeedFieldSpeedLimit>();
            var maxReferenceClampParameter = speedLimitModels.Parameters.GetParameter(UnitConfigSpeedFieldSpeedLimit.MaxReferenceClamp);

            // The cached output speed clamp parameter starts equal to the maximum reference clamp,
            // or 0 when that parameter or its value is missing.
            // OnParameterModelMaxReferenceClampChanged keeps it in step afterwards.
            _amcOutputSpeedClampParameter = _cachedParameterRepository.Parameter(UnitConfigSpeedClampField.AmcOutputSpeedClamp);
            decimal amcOutputSpeedClamp = maxReferenceClampParameter?.Value.Value ?? 0;
            _amcOutputSpeedClampParameter?.SetValue(amcOutputSpeedClamp);

            // The handler is attached to the content model's parameter before the limits view
            // model is mapped from that content model.
            if (maxReferenceClampParameter != null)
            {
                maxReferenceClampParameter.Caption = Resources.MaxReferenceClampCaption;
                maxReferenceClampParameter.PropertyChanged += OnParameterModelMaxReferenceClampChanged;
            }

            var amcPositionControlSpeedClampParameter = speedLimitModels.Parameters.GetParameter(UnitConfigSpeedFieldSpeedLimit.AmcPositionControlSpeedClamp);
            if (amcPositionControlSpeedClampParameter != null)
            {
                amcPositionControlSpeedClampParameter.Caption = Resources.AmcPositionControlSpeedClampCaption;
                amcPositionControlSpeedClampParameter.UnitSymbol = Resources.UnitsConfigUserUnitsPerMilliSecond;
            }

            ParametersUnitConfigLimits = GetParameterContentViewModel(() => speedLimitModels);

            // These four setups run before the constructor's first Calculate. The speed resolution
            // setup acts only on a dual-encoder axis.
            InitializePositionFeedbackResolutionParameter();

            InitializePositionFeedbackResolutionInformation();

            InitializeSpeedFeedbackResolutionParameter();

            InitializeRotaryRolloverParameters();
        }

        private void InitializeUnits()
        {
            // System unit-type and precision changes are handled from this point on.
            SystemUnitSetting.PropertyChanged += SystemUnitSettingOnPropertyChanged;

            Validate();
        }

        /// <summary>
        /// The feedback ratio must lie strictly between 0.1 and 10. For example, 36000 over 65536
        /// (about 0.549) passes, while exactly 10 or 0.1 does not.
        /// </summary>
        private bool Validate() => ValueDecimalFeedbackRatio > .1 && ValueDecimalFeedbackRatio < 10;

        private void RegisterEvents()
        {
            _feedbackService.PropertyChanged += FeedbackServiceOnPropertyChanged;
        }
    }
}
