using FenveZa.GuidedSetup.PlcControlledMotion.Configuration;
using FenveZa.GuidedSetup.PlcControlledMotion.Properties;
using FenveZa.GuidedSetup.PlcControlledMotion.Services;
using FenveZa.GuidedSetup.Shared.Enums;
using FenveZa.GuidedSetup.Shared.Services.AggregateService;
using FenveZa.GuidedSetup.Shared.Services.FeedbackService;
using FenveZa.GuidedSetup.Shared.Settings;
using FenveZa.GuidedSetup.Shared.ViewModels;
using FenveZa.GuidedSetup.Shared.Factories;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.ViewModels;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using FenveZa.GuidedSetup.PlcControlledMotion.Factories;

namespace FenveZa.GuidedSetup.PlcControlledMotion.PageViewModels
{
    /// <summary>
    /// Represents view model that fulfills MVVM pattern.
    /// Controls the views current state.
    /// </summary>
    /// <seealso cref="PageViewModelBase" />
    public sealed class UnitsPageViewModel : PageViewModelBase
    {
        /// <summary>
        /// Keeps this page in step with IUnitsService. Each service property change is copied into
        /// a local property here, and after every change the feedback visibility and rotary
        /// rollover state are worked out again.
        /// </summary>
        private readonly IAxisConfiguration _axisConfiguration;
        private readonly IFeedbackService _feedbackService;
        private readonly IUnitsService _unitsService;
        private IParameterContentViewModel _parametersUnitConfig;
        private IParameterContentViewModel _positionFeedbackResolutionInformationParameters;
        private bool _rotaryRolloverVisible;
        private long _selectedValueNormalizationTurns;
        private IParameter _speedFeedbackNormalizationTurns;
        private decimal _valueActualCpor;
        private double _valueCalculatedDenominator;
        private double _valueCalculatedNumerator;
        private decimal _valueDistancePerRevolution;
        private double _valueDecimalFeedbackRatio;
        private double _valueDecimalOutputRatio;
        private double _valueMarginOfError;
        private double _valueOutputRatioMarginOfError;
        private double _valueMaximumAxisSpeed;
        private double _valueMaxOperateAxisSpeed;
        private double _valueOutputDenominator;
        private double _valueOutputNumerator;
        private int _unitsConfigAxisMinimum;
        private int _unitsConfigAxisMaximum;
        /// <summary>
        /// Keyed by IUnitsService property names. Each action copies the matching service value
        /// into this view model, so a key must match the name the service raises exactly.
        /// </summary>
        private Dictionary<string, Action> _unitsServiceOnPropertyChangedCallbacks;
        private bool _positionFeedbackResolutionParameterVisible;
        private bool _positionFeedbackResolutionInformationVisible;
        private bool _speedFeedbackResolutionVisible;

        /// <summary>
        /// Initializes a new instance of the <see cref="UnitsPageViewModel" /> class.
        /// </summary>
        /// <param name="aggregateService">The aggregate service.</param>
        /// <param name="unitsService">The units service.</param>
        /// <param name="axisConfiguration">The axis configuration.</param>
        /// <param name="systemUnitSetting">The system unit setting.</param>
        /// <param name="feedbackService">The feedback service.</param>
        /// <param name="errorDisplayViewModelFactory">The error display view model factory.</param>
        public UnitsPageViewModel(
            IPageViewModelAggregateService aggregateService, 
            IUnitsService unitsService,
            IAxisConfiguration axisConfiguration,
            ISystemUnitSetting systemUnitSetting,
            IFeedbackService feedbackService,
            IErrorDisplayViewModelFactory errorDisplayViewModelFactory)
            : base(aggregateService)
        {
            _unitsService = unitsService;
            _axisConfiguration = axisConfiguration;
            SystemUnitSetting = systemUnitSetting;
            _feedbackService = feedbackService;
            // The error display on this page reacts only to unit configuration errors and unit
            // configuration limit errors.
            var errorKeys = new HashSet<ErrorServiceKey>
            {
                ErrorServiceKey.ParametersUnitConfig,
                ErrorServiceKey.ParametersUnitConfigLimits
            };
            ErrorDisplayViewModel = errorDisplayViewModelFactory.CreateErrorDisplayViewModel();
            ErrorDisplayViewModel.Initialize(errorKeys, FenveZa.GuidedSetup.Shared.Properties.Resources.AoiViewInformation);

            _unitsService.PropertyChanged += UnitsServiceOnPropertyChanged;
            SystemUnitSetting.PropertyChanged += SystemUnitSettingOnPropertyChanged;

            UnitServicePropertyChangedCallbacks();

            // if callbacks are configured for all properties of the UnitService then we don't know
            // when we can call ConfigureRotaryRolloverSettings and base.RaisePropertyChanged() safely. Therefore
            // we assume that all properties where already raised and we call these methods once.
            UnitsServiceOnPropertyChangedInternal(pair => true);

            void UnitServicePropertyChangedCallbacks()
            {
                // These lambda expressions needs to be executed once but in the order added
                _unitsServiceOnPropertyChangedCallbacks = new Dictionary<string, Action>
                {
                    {
                        nameof(IUnitsService.SpeedFeedbackNormalizationTurnsParameter), () =>
                        {
                            // parameter instance changed
                            // The field takes the new parameter first, so the selected value is
                            // compared against it and the previous one stays as the units service left it.
                            _speedFeedbackNormalizationTurns = _unitsService.SpeedFeedbackNormalizationTurnsParameter;
                            SelectedValueNormalizationTurns = _unitsService.SpeedFeedbackNormalizationTurnsParameter?.Value.AsLong ?? 0;
                        }
                    },
                    {
                        nameof(IUnitsService.SpeedFeedbackNormalizationTurns), () => SpeedFeedbackNormalizationTurns = _unitsService.SpeedFeedbackNormalizationTurns
                    },
                    {
                        nameof(IUnitsService.ParametersUnitConfig), () => ParametersUnitConfig = _unitsService.ParametersUnitConfig
                    },
                    {
                        nameof(IUnitsService.ParametersUnitConfigLimits), () => ParametersUnitConfigLimits = _unitsService.ParametersUnitConfigLimits
                    },
                    {
                        nameof(IUnitsService.RotaryRolloverParameter), () => RotaryRolloverParameter = _unitsService.RotaryRolloverParameter
                    },
                    {
                        nameof(IUnitsService.RotaryRolloverRequired), () => RaisePropertyChanged(nameof(RotaryRolloverRequired))
                    },
                    {
                        nameof(IUnitsService.UnitsConfigAxisMinimum), () => UnitsConfigAxisMinimum = _unitsService.UnitsConfigAxisMinimum
                    },
                    {
                        nameof(IUnitsService.UnitsConfigAxisMaximum), () => UnitsConfigAxisMaximum = _unitsService.UnitsConfigAxisMaximum
                    },
                    {
                        nameof(IUnitsService.PositionFeedbackResolutionParameters), () => PositionFeedbackResolutionParameters = _unitsService.PositionFeedbackResolutionParameters
                    },
                    {
                        nameof(IUnitsService.PositionFeedbackResolutionInformationParameters), () => PositionFeedbackResolutionInformationParameters = _unitsService.PositionFeedbackResolutionInformationParameters
                    },
                    {
                        nameof(IUnitsService.ValueCalculatedNumerator), () => ValueCalculatedNumerator = _unitsService.ValueCalculatedNumerator
                    },
                    {
                        nameof(IUnitsService.ValueCalculatedDenominator), () => ValueCalculatedDenominator = _unitsService.ValueCalculatedDenominator
                    },
                    {
                        nameof(IUnitsService.ValueDecimalFeedbackRatio), () => ValueDecimalFeedbackRatio = _unitsService.ValueDecimalFeedbackRatio
                    },
                    {
                        nameof(IUnitsService.ValueMarginOfError), () => ValueMarginOfError = _unitsService.ValueMarginOfError
                    },
                    {
                        nameof(IUnitsService.ValueDistancePerRevolution), () => ValueDistancePerRevolution = _unitsService.ValueDistancePerRevolution
                    },
                    {
                        nameof(IUnitsService.ValueActualCpor), () => ValueActualCpor = _unitsService.ValueActualCpor
                    },
                    {
                        nameof(IUnitsService.ValueOutputNumerator), () => ValueOutputNumerator = _unitsService.ValueOutputNumerator
                    },
                    {
                        nameof(IUnitsService.ValueOutputDenominator), () => ValueOutputDenominator = _unitsService.ValueOutputDenominator
                    },
                    {
                        nameof(IUnitsService.ValueDecimalOutputRatio), () => ValueDecimalOutputRatio = _unitsService.ValueDecimalOutputRatio
                    },
                    {
                        nameof(IUnitsService.ValueOutputRatioMarginOfError), () => ValueOutputRatioMarginOfError = _unitsService.ValueOutputRatioMarginOfError
                    },
                    {
                        nameof(IUnitsService.ValueMaximumAxisSpeed), () => ValueMaximumAxisSpeed = _unitsService.ValueMaximumAxisSpeed
                    },
                    {
                        nameof(IUnitsService.ValueMaxOperateAxisSpeed), () => ValueMaxOperateAxisSpeed = _unitsService.ValueMaxOperateAxisSpeed
                    }
                };
            }
        }

        /// <summary>
        /// Only UserUnitTypeDescription is forwarded. It is re-raised under the same name on this
        /// view model so bindings to that name here refresh. Other setting changes are ignored.
        /// </summary>
        private void SystemUnitSettingOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (Equals(e.PropertyName, nameof(SystemUnitSetting.UserUnitTypeDescription)))
            {
                RaisePropertyChanged(nameof(SystemUnitSetting.UserUnitTypeDescription));
            }
        }

        private void UnitsServiceOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A null event argument carries no property name, so nothing is refreshed.
            if (e is null)
            {
                return;
            }
            
            // Only the callback whose key equals the raised name runs. A name not in the table, or
            // a null name, runs no callback, but the refresh steps after it still run.
            UnitsServiceOnPropertyChangedInternal(pair => pair.Key == e.PropertyName);
        }
        
        /// <summary>
        /// Runs the selected callbacks, then refreshes the state that depends on several service
        /// values. The refresh runs even when no callback matched.
        /// </summary>
        private void UnitsServiceOnPropertyChangedInternal(Func<KeyValuePair<string, Action>, bool> filter)
        {
            // The list is a snapshot of the matches taken before any callback runs.
            var callbacks = _unitsServiceOnPropertyChangedCallbacks.Where(filter).ToList();
            foreach (var pair in callbacks)
            {
                pair.Value.Invoke();
            }

            // Visibility depends on the feedback service rather than on the property that changed,
            // so it is worked out again after every event.
            SetFeedbackResolutionVisibility();

            // this method call could fire raiseproperty changed for RotaryRolloverRequired. Make sure this callback is invoked
            // before if required.
            ConfigureRotaryRolloverSettings();

            // Raised every time, even when the values did not change, so views re-read the axis
            // range.
            RaisePropertyChanged(nameof(UnitsConfigAxisMinimum));
            RaisePropertyChanged(nameof(UnitsConfigAxisMaximum));
        }
        
        /// <summary>
        /// Gets the system unit settings.
        /// </summary>
        /// <value>
        /// The system unit setting.
        /// </value>
        public ISystemUnitSetting SystemUnitSetting { get; }

        /// <summary>
        /// Gets the parameters unit configuration.
        /// </summary>
        /// <value>
        /// The parameters unit configuration.
        /// </value>
        public IParameterContentViewModel ParametersUnitConfig
        {
            get => _parametersUnitConfig;

            private set => SetProperty(ref _parametersUnitConfig, value);
        }

        /// <summary>
        /// Gets the parameters unit configuration limits.
        /// </summary>
        /// <value>
        /// The parameters unit configuration limits.
        /// </value>
        public IParameterContentViewModel ParametersUnitConfigLimits { get; private set; }

        /// <summary>
        /// Gets the normalization parameters.
        /// </summary>
        /// <value>
        /// The normalization parameters.
        /// </value>
        public IParameterContentViewModel PositionFeedbackResolutionParameters { get; private set; }

        /// <summary>
        /// Gets the normalization information parameters.
        /// </summary>
        /// <value>
        /// The normalization information parameters.
        /// </value>
        public IParameterContentViewModel PositionFeedbackResolutionInformationParameters
        {
            get => _positionFeedbackResolutionInformationParameters;
            private set => SetProperty(ref _positionFeedbackResolutionInformationParameters, value);
        }
        
        /// <summary>
        /// Gets the rotary rollover parameter.
        /// </summary>
        /// <value>
        /// The rotary rollover parameter.
        /// </value>
        public FenveZa.SDK.Extensions.Controls.GuidedSetup.Models.IParameterModel RotaryRolloverParameter { get; private set; }

        /// <summary>
        /// Configures the rotary rollover settings.
        /// </summary>
        public void ConfigureRotaryRolloverSettings()
        {
            // Without a rollover parameter there is nothing to show or reset.
            if (RotaryRolloverParameter == null)
            {
                RotaryRolloverVisible = false;
                return;
            }

            var machineTypeSupportsRotaryRollover = _axisConfiguration.IsLinearMachineType;
            var motorFeedbackSupportsRotaryRollover = _feedbackService.IsLinear && _feedbackService.IsDualEncoder;

            var controlTypeSupportsRotaryRollover = _axisConfiguration.IsPositionCapableControlType;
            // True flags here hide rollover. The linear machine check and the linear dual encoder
            // check hide it, and so does a control type that is not position capable.
            if (machineTypeSupportsRotaryRollover || motorFeedbackSupportsRotaryRollover || !controlTypeSupportsRotaryRollover)
            {
                RotaryRolloverVisible = false;
                // A hidden rollover is forced to 0. A value entered while it was visible therefore
                // does not stay in the parameter.
                RotaryRolloverParameter.SetValue((PValue)0);
                return;
            }

            RotaryRolloverVisible = true;
        }

        /// <summary>
        /// Gets or sets a value indicating whether the rotary rollover is requried.
        /// </summary>
        /// <value>
        ///   <c>true</c> if rotary rollover is required; otherwise, <c>false</c>.
        /// </value>
        public bool RotaryRolloverRequired
        {
            // There is no local backing field. Change notification for this property comes from
            // the RotaryRolloverRequired callback in the table.
            get => _unitsService.RotaryRolloverRequired;
            set => _unitsService.RotaryRolloverRequired = value;
        }

        /// <summary>
        /// Gets or sets a value indicating whether the rotary rollover is visible.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [rotary rollover visible]; otherwise, <c>false</c>.
        /// </value>
        public bool RotaryRolloverVisible
        {
            get => _rotaryRolloverVisible;
            set => SetProperty(ref _rotaryRolloverVisible, value);
        }
        
        /// <summary>
        /// Linear dual encoder shows the information panel and speed feedback. Rotary dual encoder
        /// shows the parameter panel and speed feedback. Single encoder shows only the parameter
        /// panel. Exactly one of the two position panels is always visible.
        /// </summary>
        private void SetFeedbackResolutionVisibility()
        {
            var showSpeedFeedback = false;
            var showPositionOneFeedback = false;
            var showPositionTwoFeedback = false;
            if (_feedbackService.IsLinear && _feedbackService.IsDualEncoder)
            {
                showPositionTwoFeedback = true;
            }
            else
            {
                showPositionOneFeedback = true;
            }

            if (_feedbackService.IsDualEncoder)
            {
                showSpeedFeedback = true;
            }

            PositionFeedbackResolutionParameterVisible = showPositionOneFeedback;
            PositionFeedbackResolutionInformationVisible = showPositionTwoFeedback;
            SpeedFeedbackResolutionVisible = showSpeedFeedback;
        }

        public bool PositionFeedbackResolutionParameterVisible
        {
            get => _positionFeedbackResolutionParameterVisible;
            private set => SetProperty(ref _positionFeedbackResolutionParameterVisible, value);
        }

        public bool PositionFeedbackResolutionInformationVisible
        {
            get => _positionFeedbackResolutionInformationVisible;
            private set => SetProperty(ref _positionFeedbackResolutionInformationVisible, value);
        }

        public bool SpeedFeedbackResolutionVisible
        {
            get => _speedFeedbackResolutionVisible;
            private set => SetProperty(ref _speedFeedbackResolutionVisible, value);
        }
        
        /// <summary>
        /// Read straight from the axis configuration. This view model raises no change notification
        /// for it.
        /// </summary>
        public bool AxisRangeVisible => _axisConfiguration.IsPositionCapableControlType;

        /// <summary>
        /// Read straight from the axis configuration. This view model raises no change notification
        /// for it.
        /// </summary>
        public bool AxisSpeedsVisible => _axisConfiguration.IsAmcRelatedControlType;
        
        /// <summary>
        /// Gets the actual recalculated CPOR, based on output ratio, feedback resolution and distance per revolution.
        /// </summary>
        public decimal ValueActualCpor
        {
            get => _valueActualCpor;
            set => SetProperty(ref _valueActualCpor, value);
        }

        /// <summary>
        /// Gets the distance per revolution.
        /// </summary>
        /// <value>
        /// The distance per revolution.
        /// </value>
        public decimal ValueDistancePerRevolution
        {
            get => _valueDistancePerRevolution;
            set => SetProperty(ref _valueDistancePerRevolution, value);
        }

        /// <summary>
        /// Gets or sets the units configuration denominator.
        /// </summary>
        /// <value>
        /// The denominator.
        /// </value>
        public double ValueCalculatedDenominator
        {
            get => _valueCalculatedDenominator;
            set => SetProperty(ref _valueCalculatedDenominator, value);
        }

        /// <summary>
        /// Gets or sets the units configuration numerator.
        /// </summary>
        /// <value>
        /// The numerator.
        /// </value>
        public double ValueCalculatedNumerator
        {
            get => _valueCalculatedNumerator;
            set
            {
                // The rollover description embeds this numerator, so it is raised together with
                // it.
                SetProperty(ref _valueCalculatedNumerator, value);
                RaisePropertyChanged(nameof(UnitsConfigRotaryRolloverDescription));
            }
        }

        /// <summary>
        /// Gets or sets the output numerator.
        /// </summary>
        /// <value>
        /// The output numerator.
        /// </value>
        public double ValueOutputNumerator
        {
            get => _valueOutputNumerator;
            set => SetProperty(ref _valueOutputNumerator, value);
        }

        /// <summary>
        /// Gets or sets the output denominator.
        /// </summary>
        /// <value>
        /// The output denominator.
        /// </value>
        public double ValueOutputDenominator
        {
            get => _valueOutputDenominator;
            set => SetProperty(ref _valueOutputDenominator, value);
        }

        /// <summary>
        /// Gets or sets the feedback ratio.
        /// </summary>
        /// <value>
        /// The feedback ratio.
        /// </value>
        public double ValueDecimalFeedbackRatio
        {
            get => _valueDecimalFeedbackRatio;
            set => SetProperty(ref _valueDecimalFeedbackRatio, value);
        }

        /// <summary>
        /// Gets or sets the value decimal.
        /// </summary>
        /// <value>
        /// The value decimal.
        /// </value>
        public double ValueDecimalOutputRatio
        {
            get => _valueDecimalOutputRatio;
            set => SetProperty(ref _valueDecimalOutputRatio, value);
        }

        /// <summary>
        /// Gets or sets the value margin of error.
        /// </summary>
        /// <value>
        /// The value margin of error.
        /// </value>
        public double ValueMarginOfError
        {
            get => _valueMarginOfError;
            // Only the magnitude is kept. For example, -0.002 is stored as 0.002.
            set => SetProperty(ref _valueMarginOfError, Math.Abs(value));
        }

        /// <summary>
        /// Gets or sets the value output ratio margin of error.
        /// </summary>
        /// <value>
        /// The value output ratio margin of error.
        /// </value>
        public double ValueOutputRatioMarginOfError
        {
            get => _valueOutputRatioMarginOfError;
            // Only the magnitude is kept. For example, -0.5 is stored as 0.5.
            set => SetProperty(ref _valueOutputRatioMarginOfError, Math.Abs(value));
        }

        /// <summary>
        /// Gets or sets the maximum axis speed.
        /// </summary>
        /// <value>
        /// The maximum axis speed.
        /// </value>
        public double ValueMaximumAxisSpeed
        {
            get => _valueMaximumAxisSpeed;
            set => SetProperty(ref _valueMaximumAxisSpeed, value);
        }

        /// <summary>
        /// Gets or sets the maximum operate axis speed.
        /// </summary>
        /// <value>
        /// The maximum operate axis speed.
        /// </value>
        public double ValueMaxOperateAxisSpeed
        {
            get => _valueMaxOperateAxisSpeed;
            set => SetProperty(ref _valueMaxOperateAxisSpeed, value);
        }

        /// <summary>
        /// Gets the axis configuration minimum.
        /// </summary>
        /// <value>
        /// The axis configuration minimum.
        /// </value>
        public int UnitsConfigAxisMinimum
        {
            get => _unitsConfigAxisMinimum;
            private set => SetProperty(ref _unitsConfigAxisMinimum, value);
        }

        /// <summary>
        /// Gets the axis configuration maximum.
        /// </summary>
        /// <value>
        /// The axis configuration maximum.
        /// </value>
        public int UnitsConfigAxisMaximum
        {
            get => _unitsConfigAxisMaximum;
            private set => SetProperty(ref _unitsConfigAxisMaximum, value);
        }

        /// <summary>
        /// Gets the normalization turns.
        /// </summary>
        /// <value>
        /// The normalization turns.
        /// </value>
        public IEnumerable<NullableKeyValuePair<long, string>> SpeedFeedbackNormalizationTurns { get; private set; }

        /// <summary>
        /// Gets or sets the selected value normalization turns.
        /// </summary>
        /// <value>
        /// The selected value normalization turns.
        /// </value>
        public long SelectedValueNormalizationTurns
        {
            get => _selectedValueNormalizationTurns;
            set
            {
                SetProperty(ref _selectedValueNormalizationTurns, value);
                // The write is skipped when there is no parameter or it already holds the value,
                // for example when the value was just read from that parameter.
                if (_speedFeedbackNormalizationTurns != null && _speedFeedbackNormalizationTurns.Value != (PValue)value)
                {
                    // A long converts to decimal without loss, so the parameter receives the exact
                    // turn count.
                    _speedFeedbackNormalizationTurns.SetValue((PValue)value);
                }
            }
        }

        /// <summary>
        /// Formatted on every read from the current numerator and the user units per revolution
        /// text. It is refreshed through the ValueCalculatedNumerator setter.
        /// </summary>
        public string UnitsConfigRotaryRolloverDescription
        {
            get
            {
                return string.Format(
                    Resources.UnitsConfigRotaryRolloverDescription,
                    ValueCalculatedNumerator,
                    Resources.UnitsConfigUserUnitsPerRevolution);
            }
        }

        /// <summary>
        /// Gets the error display view model.
        /// </summary>
        /// <value>
        /// The error display view model.
        /// </value>
        public IErrorDisplayViewModel ErrorDisplayViewModel { get; }
    }
}
