/*
 * Derives the scaling between drive feedback counts and the user's chosen units, writes the
 * results into drive parameters and exposes them as bindable properties. The constructor
 * subscribes to the system unit setting, the machine-type setting, the encoder service and the
 * feedback service, builds the parameter models, then runs Calculate once. Calculate picks the
 * linear or rotary path from the feedback service, sets the feedback ratio and then the output
 * ratio (through the dual-loop variants when two encoders are in use), then the maximum axis speed
 * and axis length limits, and ends with Validate. Each subscribed handler, once its filter
 * matches, ends in Calculate, so all results are recomputed together.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using AutoMapper;
using FenveZa.Common.WPFUserControls.Parameters;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using Enum = System.Enum;
using RENLEZA.Aoi.Constants;
using RENLEZA.Aoi.ContextHelp;
using RENLEZA.Aoi.DataModel;
using RENLEZA.Aoi.Enums;
using RENLEZA.Aoi.Events;
using RENLEZA.Aoi.ExtensionMethods;
using RENLEZA.Aoi.Factories;
using RENLEZA.Aoi.Fields.Encoder;
using RENLEZA.Aoi.Fields.PlcCm;
using RENLEZA.Aoi.Helpers;
using RENLEZA.Aoi.Models;
using RENLEZA.Aoi.Models.Content;
using RENLEZA.Aoi.Models.EncoderSlot;
using RENLEZA.Aoi.Properties;
using RENLEZA.Aoi.Repositories;
using RENLEZA.Aoi.Services.FeedbackService;
using RENLEZA.Aoi.Services.SlotEncoderService;
using RENLEZA.Aoi.Settings;
using RENLEZA.Aoi.Units;
using RENLEZA.Aoi.ViewModels;
using RENLEZA.Aoi.ViewModels.Content;
using Ninject;

namespace RENLEZA.Aoi.Services
{
    /// <summary>
    /// Bindable service that owns the unit-scaling state; its value properties have private
    /// setters, so only the calculation methods here change them, and SetProperty raises change
    /// notification for the bindings.
    /// </summary>
    public sealed class UnitsService : BindableBase, IUnitsService
    {
        private readonly IUnitsHelper _unitsHelper;
        private readonly ICachedParameterRepository _cachedParameterRepository;
        private readonly IParameterModelFactory _parameterModelFactory;
        private readonly IMapper _mapper;
        private readonly IParameterContentModelFactory _parameterContentModelFactory;
        private readonly IErrorService _errorService;
        private readonly IDataRepository _dataRepository;
        private readonly IFeedbackService _feedbackService;
        private readonly ISlotEncoderService _slotEncoderService;
        /// <summary>
        /// Normalisation-turns parameter currently tracked for speed feedback in dual-encoder mode;
        /// it is compared by menu and number when the speed feedback port changes, so that its
        /// value can be handed over to the replacement.
        /// </summary>
        private IParameter _speedFeedbackNormalizationTurns;
        /// <summary>
        /// Backing field for the public view of the tracked parameter; it is assigned only once a
        /// non-null replacement has been chosen.
        /// </summary>
        private IParameter _speedFeedbackNormalizationTurnsParameter;
        /// <summary>
        /// Drive parameter that mirrors the maximum reference clamp; it is written at start-up and
        /// again whenever that clamp's value changes.
        /// </summary>
        private IParameter _amcOutputSpeedClampParameter;

        /// <summary>
        /// Feedback ratio: the numerator is user units per revolution divided by the resolution,
        /// and the denominator is encoder counts (rotary) or 1 (linear).
        /// </summary>
        private double _valueCalculatedNumerator;
        private double _valueCalculatedDenominator;
        private int _axisNegativeAxisLengthMinimumUserUnits;
        private int _axisPositiveAxisLengthMinimumUserUnits;
        /// <summary>
        /// Maximum axis speed derived from the reference clamp and the output ratio; the operate
        /// speed above is 90 percent of it.
        /// </summary>
        private double _valueMaxOperateAxisSpeed;
        private double _valueMaximumAxisSpeed;
        private double _valueOutputRatioMarginOfError;
        private double _valueDecimalOutputRatio;
        /// <summary>
        /// The output ratio converts user units back to counts; in single-encoder mode it is the
        /// feedback ratio inverted.
        /// </summary>
        private double _valueOutputDenominator;
        private double _valueOutputNumerator;
        /// <summary>
        /// The rationalized denominator and numerator of the feedback ratio, published as counts
        /// and distance per revolution.
        /// </summary>
        private decimal _valueActualCpor;
        private decimal _valueDistancePerRevolution;
        private double _valueMarginOfError;
        private double _valueDecimalFeedbackRatio;
        /// <summary>
        /// Models for UnitConfigField, built once; the linear path reads them directly, while
        /// ParametersUnitConfig wraps the same list on every read.
        /// </summary>
        private List<IParameterModel> _unitConfigModels;
        private IParameterContentViewModel _parametersUnitConfigLimits;
        private IParameterModel _rotaryRolloverParameter;
        private IParameterContentViewModel _positionFeedbackResolutionParameters;
        private IParameterContentViewModel _positionFeedbackResolutionInformationParameters;

        public UnitsService(
            IUnitsHelper unitsHelper,
            ICachedParameterRepository cachedParameterRepository,
            IParameterModelFactory parameterModelFactory,
            IMapper mapper,
            IParameterContentModelFactory parameterContentModelFactory,
            [Named("Content")] ISystemUnitSetting systemUnitSetting,
            IMachineTypeUnitSettingFactory machineTypeUnitSettingFactory,
            IErrorService errorService,
            IDataRepository dataRepository,
            IFeedbackService feedbackService,
            ISlotEncoderService slotEncoderService)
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
            // Encoder device type and pitch settings feed CalculateCpr, so this subscription keeps
            // the ratios in step with the encoder setup.
            _slotEncoderService.EncoderConfigurationChanged += EncoderServiceOnEncoderConfigurationChanged;

            SystemUnitSetting = systemUnitSetting;
            // The machine-type setting is fetched once from the factory; its gear ratio and user
            // units per revolution feed both calculation paths, so all three of its events trigger
            // a recalculation.
            MachineTypeUnitSetting = machineTypeUnitSettingFactory.CurrentMachineTypeUnitSetting();
            MachineTypeUnitSetting.PropertyChanged += MachineTypeUnitSettingOnPropertyChanged;
            MachineTypeUnitSetting.UnitTypeSelectedChanged += MachineTypeUnitSettingOnPropertyChanged;
            MachineTypeUnitSetting.RatioTypeSelectedChanged += MachineTypeUnitSettingOnPropertyChanged;

            // Order matters: the models must exist before Calculate writes into them, the symbol
            // setter runs after Calculate so its display units are applied last, and the feedback
            // service is subscribed only after everything is built.
            InitializeUnits();
            InitializeParameters();
            Calculate();
            ParametersUnitConfigSymbolSetter();
            RegisterEvents();

            void InitializeUnits()
            {
                SystemUnitSetting.PropertyChanged += SystemUnitSettingOnPropertyChanged;
                // This runs before any calculation, while the feedback ratio is still 0, so the
                // ratio-out-of-limits entry is added here and is cleared only if a later Calculate
                // brings the ratio inside its range.
                Validate();
            }

            void InitializeParameters()
            {
                // Built once and kept; every later ratio calculation writes into these models.
                _unitConfigModels = _parameterModelFactory.Build<UnitConfigField>().ToList();

                var speedLimitModels = GetParameterContentModel<UnitConfigSpeedFieldSpeedLimit>();

                var maxReferenceClamp = speedLimitModels.Parameters.GetParameter(UnitConfigSpeedFieldSpeedLimit.MaxReferenceClamp);
                // The AMC output clamp is seeded from the maximum reference clamp, or from 0 when
                // that model is missing, and is then kept in sync by the handler subscribed below.
                _amcOutputSpeedClampParameter = _cachedParameterRepository.Parameter(UnitConfigSpeedClampField.AmcOutputSpeedClamp);

                var maxReferenceClampValue = maxReferenceClamp?.Value.Value ?? 0;
                _amcOutputSpeedClampParameter?.SetValue(maxReferenceClampValue);

                if (maxReferenceClamp != null)
                {
                    maxReferenceClamp.Caption = Resources.MaxReferenceClampCaption;
                    maxReferenceClamp.PropertyChanged += OnParameterModelMaxReferenceClampChanged;
                }

                var positionControlSpeedClamp = speedLimitModels.Parameters.GetParameter(UnitConfigSpeedFieldSpeedLimit.AmcPositionControlSpeedClamp);
                if (positionControlSpeedClamp != null)
                {
                    positionControlSpeedClamp.Caption = Resources.AmcPositionControlSpeedClampCaption;
                    positionControlSpeedClamp.UnitSymbol = Resources.UnitsConfigUserUnitsPerMilliSecond;
                }

                // The speed-limit view model wraps the models whose captions, symbols and handler
                // were just set, so the UI shows those changes.
                ParametersUnitConfigLimits = GetParameterContentViewModel(() => speedLimitModels);

                // The information, speed feedback and rollover parameters built here are rebuilt
                // when the feedback service switches between single and dual encoder or between
                // linear and rotary.
                InitializePositionFeedbackResolutionParameter();
                InitializePositionFeedbackResolutionInformation();
                InitializeSpeedFeedbackResolutionParameter();
                InitializeRotaryRolloverParameters();
            }

            void RegisterEvents()
            {
                _feedbackService.PropertyChanged += FeedbackServiceOnPropertyChanged;
            }
        }

        /// <summary>
        /// Recalculates only for the encoder properties that CalculateCpr and CalculateCprLinear
        /// read: either port's device type, the line pitch, the comms pitch and their units. Any
        /// other encoder change is ignored.
        /// </summary>
        private void EncoderServiceOnEncoderConfigurationChanged(object sender, EncoderModelParameterChangedEventArgs e)
        {
            if (Equals(e.PropertyName, EncoderParameter.P1DeviceType.ToString()) ||
                Equals(e.PropertyName, EncoderParameter.P2DeviceType.ToString()) ||
                Equals(e.PropertyName, EncoderSetupField.P1LinearCommsPitch.ToString()) ||
                Equals(e.PropertyName, EncoderSetupField.P1LinearLinePitch.ToString()) ||
                Equals(e.PropertyName, EncoderSetupField.P1LinearCommsAndLinePitchUnits.ToString()))
            {
                this.Calculate();
            }
        }

        /// <summary>
        /// A machine-type change, including a new unit or ratio type selection, may alter the gear
        /// ratio or the user units per revolution, so everything is recalculated.
        /// </summary>
        private void MachineTypeUnitSettingOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            Calculate();
        }

        private void FeedbackServiceOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a switch between single and dual encoder, or between linear and rotary, changes
            // which parameters apply; the dependent view models are rebuilt before recalculating,
            // so Calculate reads the new ones.
            if (Equals(e.PropertyName, nameof(_feedbackService.IsDualEncoder)) || Equals(e.PropertyName, nameof(_feedbackService.IsLinear)))
            {
                InitializePositionFeedbackResolutionInformation();
                InitializeSpeedFeedbackResolutionParameter();
                InitializeRotaryRolloverParameters();
                Calculate();
            }
        }

        /// <summary>
        /// Assigns display units to the four ratio parameters and shows each model as value with
        /// unit, then overrides the slave ratio symbols for linear dual-encoder setups.
        /// </summary>
        private void ParametersUnitConfigSymbolSetter()
        {
            foreach (var parameter in _unitConfigModels)
            {
                // A name that does not parse leaves field at the enum's zero value, which the
                // switch then handles like any parsed value.
                Enum.TryParse(parameter.Name, out UnitConfigField field);
                switch (field)
                {
                    // The slave numerator and the output denominator are labelled user units per
                    // revolution and the other two counts per revolution, because the
                    // single-encoder paths write the output ratio as the inverted feedback ratio.
                    case UnitConfigField.AmcSlaveUserUnitsRatioNumerator:
                    case UnitConfigField.AmcOutputUserUnitsRatioDenominator:
                        parameter.UnitSymbol = Resources.UnitsConfigUserUnitsPerRevolution;
                        break;
                    case UnitConfigField.AmcSlaveUserUnitsRatioDenominator:
                    case UnitConfigField.AmcOutputUserUnitsRatioNumerator:
                        parameter.UnitSymbol = Resources.UnitsConfigCountsPerRevolution;
                        break;
                    default:
                        parameter.UnitSymbol = string.Empty;
                        break;
                }

                parameter.DisplayMode = DisplayMode.ValueAndUnit;
            }

            if (_feedbackService.IsLinear && _feedbackService.IsDualEncoder)
            {
                // Display the correct UnitSymbol for dual encoder setup in linear installations
                var slaveUserUnitsRatioNumerator = _unitConfigModels.GetParameter(UnitConfigField.AmcSlaveUserUnitsRatioNumerator);
                // Without the slave numerator, the denominator's symbol is left unchanged as well.
                if (slaveUserUnitsRatioNumerator == null) return;
                var slaveUserUnitsRatioDenominator = _unitConfigModels.GetParameter(UnitConfigField.AmcSlaveUserUnitsRatioDenominator);
                slaveUserUnitsRatioNumerator.UnitSymbol = Resources.UnitsConfigUnits;
                if (slaveUserUnitsRatioDenominator != null)
                {
                    slaveUserUnitsRatioDenominator.UnitSymbol = Resources.UnitsConfigCounts;
                }
            }
        }

        /// <summary>
        /// Reacts only to Value changes (compared case-insensitively) or to a null event argument,
        /// which forces an update. The value is read back through the limits view model rather than
        /// from the sender and copied into the AMC output clamp. The axis speed is then
        /// recalculated, because it scales with this clamp.
        /// </summary>
        private void OnParameterModelMaxReferenceClampChanged(object sender, PropertyChangedEventArgs eventArgs)
        {
            if (eventArgs != null && !eventArgs.PropertyName.Equals(nameof(IParameter.Value), StringComparison.OrdinalIgnoreCase))
            {
                return;
            }

            var parameter = this.ParametersUnitConfigLimits.GetParameterViewModel(UnitConfigSpeedFieldSpeedLimit.MaxReferenceClamp);
            var pValue = parameter?.Value.Value ?? 0;

            _amcOutputSpeedClampParameter?.SetValue(pValue);

            Calculate();
        }

        /// <summary>
        /// A null argument also triggers a recalculation; otherwise only Value changes matter,
        /// because the normalisation turns set the counts per revolution.
        /// </summary>
        private void PositionFeedbackResolution_OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e == null || e.PropertyName.Equals(nameof(IParameter.Value), StringComparison.OrdinalIgnoreCase))
            {
                Calculate();
            }
        }

        /// <summary>
        /// Uses the same filter as the position handler; this parameter feeds
        /// CalculateDualLoopCountPerRev in dual-encoder mode.
        /// </summary>
        private void SpeedFeedbackResolution_OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e == null || e.PropertyName.Equals(nameof(IParameter.Value), StringComparison.OrdinalIgnoreCase))
            {
                Calculate();
            }
        }

        /// <summary>
        /// A new rollover value switches the axis limits between the one-revolution range and the
        /// position counter limits, so the flag and both limits are announced again after
        /// recalculation.
        /// </summary>
        private void RotaryRolloverParameterOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(IParameterModel.Value))
            {
                this.Calculate();

                this.RaisePropertyChanged(nameof(this.RotaryRolloverRequired));
                this.RaisePropertyChanged(nameof(this.UnitsConfigAxisMinimum));
                this.RaisePropertyChanged(nameof(this.UnitsConfigAxisMaximum));
            }
        }

        /// <summary>
        /// Unit type and precision both change the scaled numerator, so after recalculating, the
        /// rollover parameter is rewritten with the new numerator when rollover is on, or with 0
        /// when it is off.
        /// </summary>
        private void SystemUnitSettingOnPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            if (Equals(args.PropertyName, nameof(SystemUnitSetting.UnitTypeSelected)))
            {
                this.Calculate();
                this.SetRotaryRolloverParameter(RotaryRolloverRequired);

                this.RaisePropertyChanged(nameof(this.UnitsConfigAxisMinimum));
                this.RaisePropertyChanged(nameof(this.UnitsConfigAxisMaximum));
            }
            else if (Equals(args.PropertyName, nameof(SystemUnitSetting.UnitPrecisionSelected)))
            {
                // The chosen precision is also stored as an integer in a power-down-save parameter
                // before recalculating.
                this._cachedParameterRepository.Parameter(UnitPrecisionField.AppsMenu1PowerDownSaveInt1)?.SetValue(new PValue((int) this.SystemUnitSetting.UnitPrecisionSelected.Item));
                this.Calculate();
                this.SetRotaryRolloverParameter(RotaryRolloverRequired);

                this.RaisePropertyChanged(nameof(this.UnitsConfigAxisMinimum));
                this.RaisePropertyChanged(nameof(this.UnitsConfigAxisMaximum));
            }
        }

        /// <summary>
        /// Does nothing until both unit type and precision are selected. The order is fixed: the
        /// feedback and output ratios are written first, because the maximum speed and axis-length
        /// steps read the output ratio parameters back, and Validate checks the feedback ratio just
        /// produced.
        /// </summary>
        private void Calculate()
        {
            if (SystemUnitSetting.UnitTypeSelected == null || SystemUnitSetting.UnitPrecisionSelected == null) return;

            if (this._feedbackService.IsLinear)
            {
                this.CalculateLinear();
            }
            else
            {
                this.CalculateRotary();
            }

            this.CalculateMaximumAxisSpeed();
            this.CalculateResultantAxisLength();
            this.Validate();
        }

        public double ValueCalculatedNumerator
        {
            get => _valueCalculatedNumerator;
            private set => SetProperty(ref _valueCalculatedNumerator, value);
        }

        public double ValueCalculatedDenominator
        {
            get => _valueCalculatedDenominator;
            private set => SetProperty(ref _valueCalculatedDenominator, value);
        }

        public double ValueDecimalFeedbackRatio
        {
            get => _valueDecimalFeedbackRatio;
            private set => SetProperty(ref _valueDecimalFeedbackRatio, value);
        }

        public double ValueMarginOfError
        {
            get => _valueMarginOfError;
            private set => SetProperty(ref _valueMarginOfError, value);
        }

        public decimal ValueDistancePerRevolution
        {
            get => _valueDistancePerRevolution;
            private set => SetProperty(ref _valueDistancePerRevolution, value);
        }

        public decimal ValueActualCpor
        {
            get => _valueActualCpor;
            private set => SetProperty(ref _valueActualCpor, value);
        }

        public double ValueOutputNumerator
        {
            get => _valueOutputNumerator;
            private set => SetProperty(ref _valueOutputNumerator, value);
        }

        public double ValueOutputDenominator
        {
            get => _valueOutputDenominator;
            private set => SetProperty(ref _valueOutputDenominator, value);
        }

        public double ValueDecimalOutputRatio
        {
            get => _valueDecimalOutputRatio;
            private set => SetProperty(ref _valueDecimalOutputRatio, value);
        }

        public double ValueOutputRatioMarginOfError
        {
            get => _valueOutputRatioMarginOfError;
            private set => SetProperty(ref _valueOutputRatioMarginOfError, value);
        }

        public double ValueMaximumAxisSpeed
        {
            get => _valueMaximumAxisSpeed;
            private set => SetProperty(ref _valueMaximumAxisSpeed, value);
        }

        public double ValueMaxOperateAxisSpeed
        {
            get => _valueMaxOperateAxisSpeed;
            private set => SetProperty(ref _valueMaxOperateAxisSpeed, value);
        }

        public ISystemUnitSetting SystemUnitSetting { get; }

        public IMachineTypeUnitSetting MachineTypeUnitSetting { get; }

        public int AxisPositiveAxisLengthMinimumUserUnits
        {
            get => this._axisPositiveAxisLengthMinimumUserUnits;
            private set => this.SetProperty(ref this._axisPositiveAxisLengthMinimumUserUnits, value);
        }

        public int AxisNegativeAxisLengthMinimumUserUnits
        {
            get => this._axisNegativeAxisLengthMinimumUserUnits;
            private set => this.SetProperty(ref this._axisNegativeAxisLengthMinimumUserUnits, value);
        }

        public IParameter SpeedFeedbackNormalizationTurnsParameter
        {
            get => _speedFeedbackNormalizationTurnsParameter;
            private set => SetProperty(ref _speedFeedbackNormalizationTurnsParameter, value);
        }

        /// <summary>
        /// Choices for the normalisation turns: x runs over 16 to 31, each key is 32 - x and its
        /// caption is 2^x, the counts per revolution that key produces. For example, key 16 shows
        /// 65536 and key 1 shows 2147483648. A new list is built on each read.
        /// </summary>
        public IEnumerable<NullableKeyValuePair<long, string>> SpeedFeedbackNormalizationTurns =>
            Enumerable.Range(16, 16)
            .Select(x => new NullableKeyValuePair<long, string>(32 - x, Math.Pow(2.0, x).ToString(CultureInfo.InvariantCulture)))
            .ToList();

        /// <summary>
        /// Each read builds a fresh content model over _unitConfigModels and maps it to a new view
        /// model, so callers get a different instance every time.
        /// </summary>
        public IParameterContentViewModel ParametersUnitConfig
        {
            get
            {
                var contentModel = _parameterContentModelFactory.Build(_unitConfigModels);
                return GetParameterContentViewModel(() => contentModel);
            }
        }

        public IParameterContentViewModel ParametersUnitConfigLimits
        {
            get => _parametersUnitConfigLimits;
            private set => SetProperty(ref _parametersUnitConfigLimits, value);
        }

        public IParameterModel RotaryRolloverParameter
        {
            get => _rotaryRolloverParameter;
            private set => SetProperty(ref _rotaryRolloverParameter, value);
        }

        /// <summary>
        /// Rollover counts as on from the rollover parameter's value as a bool, and as off when
        /// there is no parameter. Setting it writes the scaled numerator (on) or 0 (off) into the
        /// parameter, then announces the flag and both axis limits.
        /// </summary>
        public bool RotaryRolloverRequired
        {
            get => RotaryRolloverParameter?.Value.AsBool ?? false;
            set
            {
                if (Equals(RotaryRolloverRequired, value)) return;

                this.SetRotaryRolloverParameter(value);

                this.RaisePropertyChanged(nameof(this.RotaryRolloverRequired));
                this.RaisePropertyChanged(nameof(this.UnitsConfigAxisMinimum));
                this.RaisePropertyChanged(nameof(this.UnitsConfigAxisMaximum));
            }
        }

        /// <summary>
        /// With rollover on, the axis spans one revolution in user units, from 0 to numerator minus
        /// 1; for example, numerator 36000 gives 0 to 35999. With rollover off, the limits come
        /// from CalculateResultantAxisLength.
        /// </summary>
        public int UnitsConfigAxisMinimum => this.RotaryRolloverRequired ? 0 : this.AxisNegativeAxisLengthMinimumUserUnits;

        public int UnitsConfigAxisMaximum => this.RotaryRolloverRequired ? (int)this.ValueCalculatedNumerator - 1 : this.AxisPositiveAxisLengthMinimumUserUnits;

        public IParameterContentViewModel PositionFeedbackResolutionParameters
        {
            get => _positionFeedbackResolutionParameters;
            private set => SetProperty(ref _positionFeedbackResolutionParameters, value);
        }

        public IParameterContentViewModel PositionFeedbackResolutionInformationParameters
        {
            get => _positionFeedbackResolutionInformationParameters;
            private set => SetProperty(ref _positionFeedbackResolutionInformationParameters, value);
        }

        /// <summary>
        /// Counts per revolution is 2^(32 - bits). Bits comes from the speed feedback normalisation
        /// turns in dual-encoder mode and from P1's otherwise, and is 16 when the parameter is
        /// missing. For example, bits 16 gives 65536 and bits 12 gives 1048576.
        /// </summary>
        private double CalculateDualLoopCountPerRev()
        {
            var bits = _feedbackService.IsDualEncoder
                ? SpeedFeedbackNormalizationTurnsParameter?.Value.AsInt ?? 16
                : _cachedParameterRepository
                    .Parameter(EncoderNormalisationTurnsField.P1NormalisationTurns)?
                    .Value.AsInt ?? 16;

            var countsPerRev = Math.Pow(2.0, 32.0 - bits);

            return countsPerRev;
        }

        /// <summary>
        /// Dual-encoder linear output ratio: machine ratio times counts per revolution, over user
        /// units per revolution divided by the resolution. Returns without writing anything if
        /// either the machine ratio or the user units per revolution is unavailable.
        /// </summary>
        private void CalculateDualLoopOutputRatioLinear()
        {
            if (!TryGetRatio(out var ratio)) return;
            var countsPerRev = CalculateDualLoopCountPerRev();

            var outputNumerator = ratio * countsPerRev;

            if (!TryGetUserUnitsPerRev(out var userUnitsPerRev)) return;

            // Resolution is 10^-precision; for example, precision 3 gives 0.001, so 2 user units
            // per revolution become 2000.
            var resolution = 1 / Math.Pow(10, (int)this.SystemUnitSetting.UnitPrecisionSelected.Item);
            var umPerRev = userUnitsPerRev / resolution;

            var outputDenominator = umPerRev;

            this.ValueOutputNumerator = outputNumerator;
            this.ValueOutputDenominator = outputDenominator;
            this.ValueDecimalOutputRatio = this.ValueOutputNumerator / this.ValueOutputDenominator;

            var numerator =
                this.ParametersUnitConfig.GetParameterViewModel(UnitConfigField.AmcOutputUserUnitsRatioNumerator);

            // Rationalize yields an integer fraction pair; the gap between it and the exact
            // decimal is kept as the margin of error, and the pair is written to the output ratio
            // parameters.
            CalculationHelper.Rationalize(this.ValueOutputNumerator, this.ValueOutputDenominator, out var calculatedNumerator, out var calculatedDenominator);
            this.ValueOutputRatioMarginOfError = this.ValueDecimalOutputRatio - (calculatedNumerator / (double)calculatedDenominator);

            numerator?.SetValue(calculatedNumerator);
            this.ParametersUnitConfig.GetParameterViewModel(UnitConfigField.AmcOutputUserUnitsRatioDenominator)?.SetValue(calculatedDenominator);
        }
        /// <summary>
        /// Dual-encoder rotary output ratio; it reuses ValueCalculatedNumerator as the denominator,
        /// so it must run after CalculateRotary has set that value for the current settings.
        /// </summary>
        private void CalculateDualLoopOutputRatioRotary()
        {
            if (!TryGetRatio(out var ratio)) return;
            var countsPerRev = CalculateDualLoopCountPerRev();

            var outputNumerator = ratio * countsPerRev;
            var outputDenominator = this.ValueCalculatedNumerator; // degrees

            this.ValueOutputNumerator = outputNumerator;
            this.ValueOutputDenominator = outputDenominator;
            this.ValueDecimalOutputRatio = this.ValueOutputNumerator / this.ValueOutputDenominator;

            var numerator =
                this.ParametersUnitConfig.GetParameterViewModel(UnitConfigField.AmcOutputUserUnitsRatioNumerator);

            CalculationHelper.Rationalize(this.ValueOutputNumerator, this.ValueOutputDenominator, out var calculatedNumerator, out var calculatedDenominator);
            this.ValueOutputRatioMarginOfError = this.ValueDecimalOutputRatio - (calculatedNumerator / (double)calculatedDenominator);

            numerator?.SetValue(calculatedNumerator);
            this.ParametersUnitConfig.GetParameterViewModel(UnitConfigField.AmcOutputUserUnitsRatioDenominator)?.SetValue(calculatedDenominator);
        }

        /// <summary>
        /// Linear feedback ratio: the distance per revolution from CalculateCpr is converted from
        /// micrometres into the selected unit by the units helper, divided by the resolution and
        /// set over 1. For example, 5000 micrometres shown in millimetres at precision 3 gives 5 /
        /// 0.001 = 5000.
        /// </summary>
        private void CalculateLinear()
        {
            var umPerRev = this.CalculateCpr();

            umPerRev = _unitsHelper.Convert(umPerRev, UnitType.Micrometre, this.SystemUnitSetting.UnitTypeSelected.Item);
            var resolution = 1 / Math.Pow(10, (int)this.SystemUnitSetting.UnitPrecisionSelected.Item);

            this.ValueCalculatedNumerator = umPerRev / resolution;
            this.ValueCalculatedDenominator = 1;

            this.ValueDecimalFeedbackRatio = this.ValueCalculatedNumerator / this.ValueCalculatedDenominator;

            var numerator =
                this._unitConfigModels.GetParameter(UnitConfigField.AmcSlaveUserUnitsRatioNumerator);

            // If the slave numerator model is absent, nothing further is written, and the
            // distance, counts and output ratio values from the previous calculation remain.
            if (numerator == null) return;

            CalculationHelper.Rationalize(this.ValueDecimalFeedbackRatio, 1, out var calculatedNumerator, out var calculatedDenominator);
            this.ValueMarginOfError = ValueDecimalFeedbackRatio - (calculatedNumerator / (double)calculatedDenominator);

            numerator.SetValue(calculatedNumerator);

            var denominator =
                this._unitConfigModels.GetParameter(UnitConfigField.AmcSlaveUserUnitsRatioDenominator);

            denominator?.SetValue(calculatedDenominator);

            // The rationalized pair is published as distance per revolution and counts per
            // revolution.
            this.ValueDistancePerRevolution = calculatedNumerator;
            this.ValueActualCpor = calculatedDenominator;

            // In dual-encoder mode the slave ratio is labelled units over counts, and the output
            // ratio comes from the separate counts-per-revolution calculation, so the
            // single-encoder inversion below is skipped.
            if (_feedbackService.IsDualEncoder)
            {
                // Slave user unit factors in use for dual encoder setup
                numerator.UnitSymbol = Resources.UnitsConfigUnits;
                if (denominator != null)
                {
                    denominator.UnitSymbol = Resources.UnitsConfigCounts;
                }
                CalculateDualLoopOutputRatioLinear();
                return;
            }

            // The single-encoder output ratio is the feedback ratio inverted: the rationalized
            // denominator and numerator are swapped when written, and the margin is measured
            // against that inverted fraction.
            this.ValueOutputNumerator = this.ValueCalculatedDenominator; // umperrev
            this.ValueOutputDenominator = this.ValueCalculatedNumerator; // resolution
            this.ValueDecimalOutputRatio = this.ValueOutputNumerator / this.ValueOutputDenominator;
            this.ValueOutputRatioMarginOfError = this.ValueDecimalOutputRatio - (calculatedDenominator / (double)calculatedNumerator);

            this.ParametersUnitConfig.GetParameterViewModel(UnitConfigField.AmcOutputUserUnitsRatioNumerator)?.SetValue(calculatedDenominator);
            this.ParametersUnitConfig.GetParameterViewModel(UnitConfigField.AmcOutputUserUnitsRatioDenominator)?.SetValue(calculatedNumerator);
        }
        /// <summary>
        /// Maximum speed in user units per millisecond: clamp times counts per revolution times the
        /// output denominator, divided by 60000 ms per minute and by the output numerator. For
        /// example, clamp 3000, 65536 counts and an output ratio of 65536/36000 give 3000 * 36000 /
        /// 60000 = 1800, with an operate speed of 1620. A missing output parameter yields 0.
        /// </summary>
        private void CalculateMaximumAxisSpeed()
        {
            var countsPerRev = this.CalculateDualLoopCountPerRev();
            var maximumClamp = this._cachedParameterRepository.Parameter(UnitConfigSpeedFieldSpeedLimit.MaxReferenceClamp);
            var outputDenominator = ParametersUnitConfig.GetParameterViewModel(UnitConfigField.AmcOutputUserUnitsRatioDenominator);
            var outputNumerator = ParametersUnitConfig.GetParameterViewModel(UnitConfigField.AmcOutputUserUnitsRatioNumerator);
            var countsPerRevPerMinutePerUnit = ((double)maximumClamp.Value * countsPerRev);
            var countsPerMinutePerUnit =
                countsPerRevPerMinutePerUnit * (double?)outputDenominator?.Value;

            const double milliSecondsPerMins = 60000;

            double? countPerPerPerUnitPerMilliSec = countsPerMinutePerUnit / milliSecondsPerMins;

            double? maxOperateSpeed = countPerPerPerUnitPerMilliSec / (double?)outputNumerator?.Value;

            this.ValueMaximumAxisSpeed = maxOperateSpeed ?? 0;
            this.ValueMaxOperateAxisSpeed = this.ValueMaximumAxisSpeed * 0.9;
        }

        /// <summary>
        /// Both helpers delegate to the machine-type setting; a false result makes their callers
        /// return without writing.
        /// </summary>
        private bool TryGetRatio(out double result)
        {
            return this.MachineTypeUnitSetting.TryGetRatio(out result);
        }

        private bool TryGetUserUnitsPerRev(out double userUnitsPerRev)
        {
            // NaN is the out value whenever the unit type and the precision are not both selected.
            userUnitsPerRev = Double.NaN;
            if (this.SystemUnitSetting.UnitPrecisionSelected == null ||  this.SystemUnitSetting.UnitTypeSelected == null)
            { //resolve errors in case of null setting subscribes to events outside of the setting class
                return false;
            }

            return this.MachineTypeUnitSetting.TryGetUserUnitsPerRevolution(this.SystemUnitSetting.UnitTypeSelected.Item, out userUnitsPerRev);
        }

        /// <summary>
        /// Works out how many low bits of the 32-bit position counter hold fractions of a user
        /// unit, and shrinks the axis limits by that power of two.
        /// </summary>
        private void CalculateResultantAxisLength()
        {
            var numerator = this.ParametersUnitConfig.GetParameterViewModel(UnitConfigField.AmcOutputUserUnitsRatioNumerator);
            var denominator = this.ParametersUnitConfig.GetParameterViewModel(UnitConfigField.AmcOutputUserUnitsRatioDenominator);

            if (numerator == null || denominator == null)
            {
                return;
            }

            // The loop stops at the smallest k for which numerator / (denominator * 2^k) <= 1, or
            // once k passes 32. The count is then reduced by one and floored at 0, so a ratio of 1
            // or less keeps the full 32-bit range.
            int positionFractionBits = 0;

            // Position counter is 32 bit binary
            while (numerator.Value.AsDouble / (denominator.Value.AsDouble * Math.Pow(2, positionFractionBits)) > 1)
            {
                ++positionFractionBits;
                if (positionFractionBits > 32)
                {
                    break;
                }
            }
            positionFractionBits--;

            // Limit checking
            positionFractionBits = Math.Max(0, positionFractionBits);

            // For example, an output ratio of 1000/1 stops at k = 10 (1000/1024), leaving 9 bits,
            // so the limits become 2147483647 / 512 = 4194303 and -2147483648 / 512 = -4194304.
            this.AxisPositiveAxisLengthMinimumUserUnits = ((int)(Math.Pow(2, 31) - 1)) / (int)Math.Pow(2, positionFractionBits);
            this.AxisNegativeAxisLengthMinimumUserUnits = ((int)Math.Pow(-2, 31)) / (int)Math.Pow(2, positionFractionBits);

            // These limits feed UnitsConfigAxisMinimum and UnitsConfigAxisMaximum when rollover is
            // off, so both are announced again.
            this.RaisePropertyChanged(nameof(this.UnitsConfigAxisMinimum));
            this.RaisePropertyChanged(nameof(this.UnitsConfigAxisMaximum));
        }

        /// <summary>
        /// Rotary feedback ratio: user units per revolution divided by the resolution, over encoder
        /// counts per revolution, which are multiplied by the machine ratio only in single-encoder
        /// mode. For example, 360 degrees at precision 2 gives 36000; with 65536 counts and a ratio
        /// of 2, the denominator is 131072.
        /// </summary>
        private void CalculateRotary()
        {
            if (!TryGetRatio(out var ratio)) return;
            if (!TryGetUserUnitsPerRev(out var userUnitsPerRev)) return;

            var stepsPerRev = this.CalculateCpr();

            var resolution = 1 / Math.Pow(10, (int)this.SystemUnitSetting.UnitPrecisionSelected.Item);

            this.ValueCalculatedNumerator = userUnitsPerRev / resolution;
            this.ValueCalculatedDenominator = this._feedbackService.IsDualEncoder ? stepsPerRev : stepsPerRev * ratio;

            this.ValueDecimalFeedbackRatio = this.ValueCalculatedNumerator / this.ValueCalculatedDenominator;

            var numerator =
                this.ParametersUnitConfig.GetParameterViewModel(UnitConfigField.AmcSlaveUserUnitsRatioNumerator);

            // Unlike the linear path, this also stops when the model does not exist on the drive,
            // leaving the previous results in place.
            if (numerator == null || !numerator.Exists) return;
            CalculationHelper.Rationalize(this.ValueCalculatedNumerator, this.ValueCalculatedDenominator, out var calculatedNumerator, out var calculatedDenominator);
            this.ValueMarginOfError = ValueDecimalFeedbackRatio - (calculatedNumerator / (double)calculatedDenominator);

            numerator.SetValue(calculatedNumerator);

            this.ParametersUnitConfig
                .GetParameterViewModel(UnitConfigField.AmcSlaveUserUnitsRatioDenominator)?
                .SetValue(calculatedDenominator);

            // As in the linear case, the numerator holds the distance and the denominator holds
            // the counts.
            this.ValueDistancePerRevolution = calculatedNumerator;
            this.ValueActualCpor = calculatedDenominator;

            // The dual-encoder output ratio is derived separately and relies on the
            // ValueCalculatedNumerator set above.
            if (_feedbackService.IsDualEncoder)
            {
                CalculateDualLoopOutputRatioRotary();
                return;
            }

            // As in the linear case, the single-encoder output is the inverted feedback ratio,
            // written with the rationalized pair swapped.
            this.ValueOutputNumerator = this.ValueCalculatedDenominator; // steps
            this.ValueOutputDenominator = this.ValueCalculatedNumerator; // degrees
            this.ValueDecimalOutputRatio = this.ValueOutputNumerator / this.ValueOutputDenominator;
            this.ValueOutputRatioMarginOfError = this.ValueDecimalOutputRatio - (calculatedDenominator / (double)calculatedNumerator);

            this.ParametersUnitConfig.GetParameterViewModel(UnitConfigField.AmcOutputUserUnitsRatioNumerator)?.SetValue(calculatedDenominator);
            this.ParametersUnitConfig.GetParameterViewModel(UnitConfigField.AmcOutputUserUnitsRatioDenominator)?.SetValue(calculatedNumerator);
        }

        /// <summary>
        /// Gives counts per revolution (rotary) or distance per revolution (linear) for the port 1
        /// encoder in slot 0. Returns 1.0 when there is no encoder model or no matching
        /// calculation-type map.
        /// </summary>
        internal double CalculateCpr()
        {
            var slotEncoderModel = _slotEncoderService.EncoderModelSlot0Port1;
            if (Equals(slotEncoderModel, null)) return 1.0;

            var calculationTypeMaps = _dataRepository.GetEncoderCprCalculationTypeMap();
            var isRotary = !this._feedbackService.IsLinear;
            // SingleOrDefault throws if more than one map matches the same rotary flag and encoder
            // type.
            var calculationTypeMap = calculationTypeMaps
                .SingleOrDefault(x =>
                    x.IsRotary == isRotary &&
                    x.EncoderType == slotEncoderModel.SelectedEncoderType);

            if (calculationTypeMap == null) return 1.0;

            if (isRotary)
            {
                // Rotary counts come from P1 normalisation turns alone (16 when the parameter is
                // missing) as 2^(32 - turns), floored at 65536. For example, turns 12 give
                // 1048576, while turns 20 give 4096, which is raised to 65536.
                var normalizationPValue = _cachedParameterRepository
                    .Parameter(EncoderNormalisationTurnsField.P1NormalisationTurns)?.Value ?? 16;
                var calc = Math.Pow(2.0, 32.0 - (double)normalizationPValue);

                // ensure that we don't divided by 0
                return Math.Max(65536.0, calc);
            }

            // A null linear result, as for an encoder type that sets no divider, also becomes 1.0.
            return this.CalculateCprLinear(calculationTypeMap) ?? 1.0;
        }

        /// <summary>
        /// Computes distance per revolution for linear encoders from the setup values on slot 0
        /// port 1. The three pitch-based types set a divider and jump to the shared tail. Every
        /// other listed type reaches the tail with a null divider and so returns null. Enum values
        /// not listed throw.
        /// </summary>
        private double? CalculateCprLinear(EncoderCprCalculationTypeMap calculationTypeMap)
        {
            const int LINE_DIVIDER = 4;
            const int PITCH_DIVIDER = 1024;

            decimal? divider = null;

            var linePitchSetupModel = _slotEncoderService.EncoderModelSlot0Port1.SetupModels
                ?.SingleOrDefault(x => x.Name == EncoderSetupField.P1LinearLinePitch.ToString());

            switch (calculationTypeMap.CprCalculationType)
            {
                case CprCalculationType.P1LinearLinePitchDivideBy4:
                    // Decimal division; a missing line pitch model keeps the divider null. For
                    // example, a line pitch of 20 gives 5 here.
                    divider = linePitchSetupModel?.Value.Value / LINE_DIVIDER;
                    goto case CprCalculationType.RotaryLinesPerRevTimes4;
                case CprCalculationType.P1LinearLinePitchDivideBy1024:
                    divider = linePitchSetupModel?.Value.Value / PITCH_DIVIDER;
                    goto case CprCalculationType.RotaryLinesPerRevTimes4;
                case CprCalculationType.P1LinearCommsPitch:
                    var linearCommsPitchModel = _slotEncoderService.EncoderModelSlot0Port1.SetupModels
                        ?.SingleOrDefault(x => x.Name == EncoderSetupField.P1LinearCommsPitch.ToString())
                        as IParameter;

                    divider = linearCommsPitchModel?.Value.Value;
                    goto case CprCalculationType.RotaryLinesPerRevTimes4;
                case CprCalculationType.RotaryLinesPerRevTimes4:
                case CprCalculationType.TwoToPowerCommsbitsMinusRotaryTurnsbits:
                case CprCalculationType.ResolverPolePairsTimes1600:
                case CprCalculationType.NumberOfMotorPolesTimes6:
                case CprCalculationType.Zero:
                case CprCalculationType.RotaryLinesPerRevTimes2:
                case CprCalculationType.RotaryLinesPerRevTimes1024:
                case CprCalculationType.Invalid:

                    var translation = (double?)divider;

                    var setting = _slotEncoderService.EncoderModelSlot0Port1.SetupModels
                        ?.SingleOrDefault(x => x.Name == EncoderSetupField.P1LinearCommsAndLinePitchUnits.ToString())
                        as IParameter;
                    // A units setting of 0 multiplies the result by 1000, so the line pitch
                    // example of 5 returns 5000. Any other value, or no setting model, returns the
                    // divider unchanged.
                    if (setting?.Value.Value == 0)
                    {
                        // in um, but we need to return in nm
                        const double translationMultiplier = 1000;
                        return translation * translationMultiplier;
                    }

                    return translation;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Adds or removes each of two error-service entries, so it can run repeatedly: an error
        /// when the unit setting offers no unit types, and an informational entry when the feedback
        /// ratio is not strictly between 0.1 and 10.
        /// </summary>
        public void Validate()
        {
            bool NumeratorDenominatorRatioValid()
            {
                return ValueDecimalFeedbackRatio > 0.1 && ValueDecimalFeedbackRatio < 10;
            }

            if (SystemUnitSetting.UnitTypes.Any())
                _errorService.Remove(ErrorServiceKey.MachineTypeNotSelected);
            else
                _errorService.Add(ErrorServiceKey.MachineTypeNotSelected, new ErrorMessageModel(Resources.ErrorUnitsConfigPositionNoSelection, null, ErrorLevel.Error));

            if (NumeratorDenominatorRatioValid())
                _errorService.Remove(ErrorServiceKey.UnitScalingRatioOutsideLimits);
            else
                _errorService.Add(ErrorServiceKey.UnitScalingRatioOutsideLimits,
                                  new ErrorMessageModel(Resources.ErrorUnitsConfigRatioInvalidText,
                                                        Resources.ErrorUnitsConfigRatioInvalidTitle,
                                                        ErrorLevel.Info));
        }

        #region Parameter initialization

        /// <summary>
        /// Turns P1 normalisation turns into an enum drop-down built from the turns choices,
        /// captioned as slave position feedback resolution in counts per revolution; it triggers a
        /// recalculation when its value changes.
        /// </summary>
        private void InitializePositionFeedbackResolutionParameter()
        {
            var models = GetParameterContentModel<UnitConfigPositionFeedbackResolution>();

            var normalization = models.Parameters.GetParameter(UnitConfigPositionFeedbackResolution.P1NormalisationTurns);
            if (normalization != null)
            {
                normalization.PropertyChanged += PositionFeedbackResolution_OnPropertyChanged;
                normalization.OverrideMnemonicCaptionList(SpeedFeedbackNormalizationTurns.ToList());
                normalization.OverrideType(ParameterType.Enum);
                normalization.Caption = Resources.AMCSlavePositionFeedbackResolution;
                normalization.UnitSymbol = Resources.UnitsConfigCountsPerRevolution;
            }

            PositionFeedbackResolutionParameters = GetParameterContentViewModel(() => models);
        }

        /// <summary>
        /// Builds the encoder information rows. The dictionary keys set the display order, so the
        /// line pitch (key 0) or the comms pitch (key 1) always comes before the pitch units (key
        /// 2).
        /// </summary>
        private void InitializePositionFeedbackResolutionInformation()
        {
            var fields = new Dictionary<int, Enum>
            {
                { 2, EncoderSetupField.P1LinearCommsAndLinePitchUnits }
            };

            var data = GetParameterContentModel<EncoderViewEncoderTypeField>();
            var encoderTypeParameter = data?.Parameters.FirstOrDefault();

            // BissA, BissB and Endat21 show the comms pitch; any other type, or a missing encoder
            // type parameter, shows the line pitch.
            switch (encoderTypeParameter?.Value.AsInt)
            {
                case (int)EncoderTypeSelection.BissA:
                case (int)EncoderTypeSelection.BissB:
                case (int)EncoderTypeSelection.Endat21:
                    fields.Add(1, EncoderSetupField.P1LinearCommsPitch);
                    break;

                default:
                    fields.Add(0, EncoderSetupField.P1LinearLinePitch);
                    break;
            }

            var orderedFields = fields
                .OrderBy(x => x.Key)
                .Select(x => x.Value);

            var models = _parameterModelFactory.Build(orderedFields);
            var contentModel = _parameterContentModelFactory.Build(models);

            foreach (var parameterModel in contentModel.Parameters)
            {
                parameterModel.DisplayMode = DisplayMode.ValueAndUnit;
            }

            PositionFeedbackResolutionInformationParameters = _mapper.Map<IParameterContentViewModel>(contentModel);
        }

        /// <summary>
        /// Runs only in dual-encoder mode. It reads the motor-control feedback location as a drive
        /// port, finds the encoder model on that port and looks up its normalisation turns
        /// parameter. Port 1 tries NormalisationTurns before P1NormalisationTurns; other ports use
        /// P2NormalisationTurns.
        /// </summary>
        private void InitializeSpeedFeedbackResolutionParameter()
        {
            if (!this._feedbackService.IsDualEncoder) return;

            var deviceLocation =
                this._cachedParameterRepository.Parameter(UnitConfigSpeedFeedbackDeviceLocation.MotorControlFbck);

            var speedFeedbackPort = (EncoderDrivePortOrder)deviceLocation.Value.AsInt;

            var parameterFunc = this._slotEncoderService.EncoderModels
                .FirstOrDefault(x => x.EncoderDrivePortOrder == speedFeedbackPort)?
                .FindParameterByNameFunc;

            if (parameterFunc == null) return;

            List<string> paramNames;
            if (EncoderDrivePortOrderHelper.GetPortNumber(speedFeedbackPort) == 1)
            {
                paramNames = new List<string>
                {
                    nameof(EncoderNormalisationTurnsField.NormalisationTurns),
                    nameof(EncoderNormalisationTurnsField.P1NormalisationTurns)
                };
            }
            else
            {
                paramNames = new List<string>
                {
                    nameof(EncoderNormalisationTurnsField.P2NormalisationTurns)
                };
            }

            IParameter param = null;
            foreach (var paramName in paramNames)
            {
                var selectedParam = parameterFunc.Invoke(paramName);
                if (selectedParam == null) continue;

                param = selectedParam;
                break;
            }

            // The same menu and number mean the parameter is already tracked, so nothing changes;
            // a null current parameter and a null result also compare equal here.
            if (this._speedFeedbackNormalizationTurns?.MenuNumber == param?.MenuNumber &&
                this._speedFeedbackNormalizationTurns?.Number == param?.Number) return;

            // When the port changes, the old value is handed to the new parameter, and the old
            // parameter is then reset to its default, or to 16 when it has none.
            var oldValue = this._speedFeedbackNormalizationTurns?.Value;

            // set the new parameter with the old value
            if (param != null && oldValue != null)
            {
                param.SetValue(oldValue.Value);
            }

            // reset the previous speedFeedbackNormalizationTurn to default values
            this._speedFeedbackNormalizationTurns?.SetValue(
                this._speedFeedbackNormalizationTurns.NoDefault ? 16 : this._speedFeedbackNormalizationTurns.Default);

            this._speedFeedbackNormalizationTurns = param;
            if (this._speedFeedbackNormalizationTurns == null) return;

            // From here on, the new parameter is published and triggers a recalculation on Value
            // changes.
            this._speedFeedbackNormalizationTurns.PropertyChanged += SpeedFeedbackResolution_OnPropertyChanged;
            this.SpeedFeedbackNormalizationTurnsParameter = this._speedFeedbackNormalizationTurns;
        }

        /// <summary>
        /// Rebuilds the rollover model and announces the flag again, because RotaryRolloverRequired
        /// reads this parameter's value.
        /// </summary>
        private void InitializeRotaryRolloverParameters()
        {
            var rotaryRolloverParameters = GetParameterContentModel<UnitConfigRotaryRolloverField>();

            this.RotaryRolloverParameter = rotaryRolloverParameters.Parameters
                .GetParameter(UnitConfigRotaryRolloverField.AmcRollOverLimit);

            if (this.RotaryRolloverParameter != null)
            {
                RotaryRolloverParameter.PropertyChanged += this.RotaryRolloverParameterOnPropertyChanged;
            }

            this.RaisePropertyChanged(nameof(this.RotaryRolloverRequired));
        }

        #endregion

        /// <summary>
        /// On stores the scaled numerator as a decimal, that is, user units per revolution at the
        /// current precision; off stores 0.
        /// </summary>
        private void SetRotaryRolloverParameter(bool isRotaryRolloverRequired)
        {
            if (isRotaryRolloverRequired)
            {
                this.RotaryRolloverParameter?.SetValue((decimal)this.ValueCalculatedNumerator);
            }
            else
            {
                this.RotaryRolloverParameter?.SetValue(0);
            }
        }

        /// <summary>
        /// Builds parameter models for enum T through the model factory and wraps them in a content
        /// model.
        /// </summary>
        private IParameterContentModel GetParameterContentModel<T>() where T : Enum
        {
            var parameterModels = _parameterModelFactory.Build<T>().ToList();
            return _parameterContentModelFactory.Build(parameterModels);
        }

        /// <summary>
        /// Invokes the supplied function and maps the content model it returns to a view model
        /// through AutoMapper.
        /// </summary>
        private IParameterContentViewModel GetParameterContentViewModel(Func<IParameterContentModel> func)
        {
            var parameterContentModel = func();
            return _mapper.Map<IParameterContentViewModel>(parameterContentModel);
        }
    }
}
