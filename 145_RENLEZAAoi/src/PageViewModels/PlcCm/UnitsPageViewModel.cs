/*
 * Keeps a page's unit-scaling values in step with a units service and decides which
 * feedback-resolution and rotary-rollover settings the page shows. The constructor subscribes to
 * the units service and the system unit setting. It builds a map from service property names to
 * update actions, then runs every action once to load the current values. Each later service
 * notification runs the actions whose key equals the changed name. It then recomputes
 * feedback-resolution and rotary-rollover visibility from the feedback service and axis
 * configuration, and re-announces the axis range. Most mirrored values go through SetProperty, but
 * several parameter properties are plain auto-properties whose setters raise no notification.
 */
namespace RENLEZA.Aoi.PageViewModels.PlcCm
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using RENLEZA.Aoi.Configuration.PlcCm;
    using RENLEZA.Aoi.Enums;
    using RENLEZA.Aoi.Factories;
    using RENLEZA.Aoi.Helpers;
    using RENLEZA.Aoi.Models;
    using RENLEZA.Aoi.Services;
    using RENLEZA.Aoi.Services.AggregateService;
    using RENLEZA.Aoi.Services.FeedbackService;
    using RENLEZA.Aoi.Settings;
    using RENLEZA.Aoi.ViewModels;
    using RENLEZA.Aoi.ViewModels.Content;
    using FenveZa.Parameters;
    using System.Linq;

    /// <summary>
    /// Units page view model.
    /// </summary>
    public sealed class UnitsPageViewModel : PageViewModelBase
    {
        /// <summary>
        /// The axis configuration.
        /// </summary>
        private readonly IAxisConfiguration _axisConfiguration;

        /// <summary>
        /// The feedback service.
        /// </summary>
        private readonly IFeedbackService _feedbackService;

        /// <summary>
        /// The units service.
        /// </summary>
        private readonly IUnitsService _unitsService;

        /// <summary>
        /// Parameters unit config.
        /// </summary>
        private IParameterContentViewModel _parametersUnitConfig;

        /// <summary>
        /// Backing field for the information-only position feedback resolution parameters, which
        /// are shown when the feedback is both linear and dual-encoder.
        /// </summary>
        private IParameterContentViewModel _positionFeedbackResolutionInformationParameters;

        /// <summary>
        /// Rotary rollover visibility.
        /// </summary>
        private bool _rotaryRolloverVisible;

        /// <summary>
        /// Holds the selected value for normalization turns for speed feedback.
        /// </summary>
        private long _selectedValueNormalizationTurns;

        /// <summary>
        /// The parameter used for "Speed Feedback – Normalization Turns" currently selected.
        /// </summary>
        private IParameter _speedFeedbackNormalizationTurns;

        /// <summary>
        /// Value actual cpor.
        /// </summary>
        private decimal _valueActualCpor;

        /// <summary>
        /// Value calculated denominator.
        /// </summary>
        private double _valueCalculatedDenominator;

        private double _valueCalculatedNumerator;

        private decimal _valueDistancePerRevolution;

        private double _valueDecimalFeedbackRatio;

        private double _valueDecimalOutputRatio;

        /// <summary>
        /// Backing fields for the two margins of error. Their setters store Math.Abs of the
        /// incoming value, so these fields never hold a negative number.
        /// </summary>
        private double _valueMarginOfError;

        private double _valueOutputRatioMarginOfError;

        private double _valueMaximumAxisSpeed;

        private double _valueMaxOperateAxisSpeed;

        /// <summary>
        /// Value output denominator.
        /// </summary>
        private double _valueOutputDenominator;

        private double _valueOutputNumerator;

        /// <summary>
        /// Backing fields for the axis range. The callbacks update them, and both are re-announced
        /// after every units service notification.
        /// </summary>
        private int _unitsConfigAxisMinimum;
        private int _unitsConfigAxisMaximum;

        /// <summary>
        /// Maps a property name to the action that copies that property from the units service into
        /// this view-model. It is assigned only once, in the constructor, and no entry is added or
        /// removed afterwards.
        /// </summary>
        private Dictionary<string, Action> _unitsServiceOnPropertyChangedCallbacks;

        private void SystemUnitSettingOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Of all system unit setting notifications, only UserUnitTypeDescription is forwarded,
            // under the same name. Every other name is ignored here.
            if (Equals(e.PropertyName, "UserUnitTypeDescription"))
            {
                RaisePropertyChanged("UserUnitTypeDescription");
            }
        }

        private void UnitsServiceOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A null event argument is ignored completely: no callback runs, and visibility and
            // the axis range are not refreshed.
            if (e != null)
            {
                UnitsServiceOnPropertyChangedInternal(pair => pair.Key == e.PropertyName);
            }
        }

        /// <summary>
        /// Runs every callback whose entry passes the filter, then refreshes state that depends on
        /// several service values at once. The constructor passes a filter that accepts everything.
        /// The event handler passes one that matches a single property name, so an unknown name
        /// runs no callback but still reaches the steps after the loop.
        /// </summary>
        private void UnitsServiceOnPropertyChangedInternal(Func<KeyValuePair<string, Action>, bool> filter)
        {
            // The matching entries are copied into a list first, so the set of actions is fixed
            // before the first one runs.
            foreach (var onPropertyChangedAction in _unitsServiceOnPropertyChangedCallbacks
                         .Where(filter)
                         .ToList())
            {
                onPropertyChangedAction.Value.Invoke();
            }

            // Runs on every notification, matched or not, and reads the feedback service directly
            // rather than any mirrored value.
            SetFeedbackResolutionVisibility();

            // Runs after the callbacks, so RotaryRolloverParameter already holds the service's
            // latest parameter when visibility and the zero reset are decided.
            ConfigureRotaryRolloverSettings();

            // Both range properties are announced after every notification, whether or not the
            // callbacks changed them.
            RaisePropertyChanged(nameof(UnitsConfigAxisMinimum));
            RaisePropertyChanged(nameof(UnitsConfigAxisMaximum));
        }

        /// <summary>
        /// Exposed so the view can bind to the system unit setting itself. This view-model forwards
        /// only one of its notifications.
        /// </summary>
        public ISystemUnitSetting SystemUnitSetting { get; }

        /// <summary>
        /// Order matters here. The service fields must be set before the callbacks are built,
        /// because the callbacks read them. The callback map must exist before the forced run that
        /// enumerates it.
        /// </summary>
        public UnitsPageViewModel(IPageViewModelAggregateService aggregateService,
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

            var errorKeys = new HashSet<ErrorServiceKey>(new[]
                {
                    ErrorServiceKey.MachineTypeNotSelected,
                    ErrorServiceKey.UnitScalingRatioOutsideLimits
                });

            ErrorDisplayViewModel = errorDisplayViewModelFactory.CreateErrorDisplayViewModel();
            ErrorDisplayViewModel.Initialize(
                errorKeys,
                Properties.Resources.AoiViewInformation, // Page specific message
                ErrorLevel.None);

            // Subscribe to changes in Services
            _unitsService.PropertyChanged += UnitsServiceOnPropertyChanged;
            SystemUnitSetting.PropertyChanged += SystemUnitSettingOnPropertyChanged;

            // Builds the callback map. This must happen before the forced run below, which
            // enumerates the map and would otherwise fail on a null dictionary.
            UnitServicePropertyChangedCallbacks();

            // force all callbacks to run once to pick up the current service values
            UnitsServiceOnPropertyChangedInternal(_ => true);

            // Each key is compared with PropertyChangedEventArgs.PropertyName. nameof yields only
            // the simple member name, so keys taken from this class, such as
            // ValueCalculatedNumerator, still match a units service notification that uses the
            // same name.
            void UnitServicePropertyChangedCallbacks()
            {
                _unitsServiceOnPropertyChangedCallbacks = new Dictionary<string, Action>
                {
                {
                    nameof(_unitsService.SpeedFeedbackNormalizationTurnsParameter), () =>
                    {
                        // A missing parameter gives zero turns. The field takes the new parameter
                        // first, so the setter compares against it and leaves the previous one as
                        // the units service left it.
                        _speedFeedbackNormalizationTurns = _unitsService.SpeedFeedbackNormalizationTurnsParameter;

                        SelectedValueNormalizationTurns = _unitsService.SpeedFeedbackNormalizationTurnsParameter?.Value.AsLong
                                                            ?? 0L;
                    }
                },
                {
                    nameof(_unitsService.SpeedFeedbackNormalizationTurns), () =>
                    {
                        // Plain assignment to an auto-property: the list of choices is replaced,
                        // but no change notification is raised for it.
                        SpeedFeedbackNormalizationTurns = _unitsService.SpeedFeedbackNormalizationTurns;
                    }
                },
                {
                    nameof(_unitsService.ParametersUnitConfig), () =>
                    {
                        // Goes through SetProperty, so bindings on the unit config parameters are
                        // refreshed, unlike the limits assigned just below.
                        ParametersUnitConfig = _unitsService.ParametersUnitConfig;
                    }
                },
                {
                    nameof(_unitsService.ParametersUnitConfigLimits), () =>
                    {
                        // Auto-property assignment: the limits are replaced silently, with no
                        // notification of their own.
                        ParametersUnitConfigLimits = _unitsService.ParametersUnitConfigLimits;
                    }
                },
                {
                    nameof(_unitsService.RotaryRolloverParameter), () =>
                    {
                        // The new parameter is stored without a notification.
                        // ConfigureRotaryRolloverSettings, which runs after the callbacks, then
                        // reads it to decide visibility.
                        RotaryRolloverParameter = _unitsService.RotaryRolloverParameter;
                    }
                },
                {
                    nameof(_unitsService.RotaryRolloverRequired), () =>
                    {
                        // Nothing is copied: RotaryRolloverRequired reads the service live, so
                        // only a notification is needed.
                        RaisePropertyChanged(nameof(RotaryRolloverRequired));
                    }
                },
                {
                    nameof(_unitsService.UnitsConfigAxisMinimum), () =>
                    {
                        UnitsConfigAxisMinimum = _unitsService.UnitsConfigAxisMinimum;
                    }
                },
                {
                    nameof(_unitsService.UnitsConfigAxisMaximum), () =>
                    {
                        UnitsConfigAxisMaximum = _unitsService.UnitsConfigAxisMaximum;
                    }
                },
                {
                    nameof(_unitsService.PositionFeedbackResolutionParameters), () =>
                    {
                        // Auto-property assignment: it raises no notification, unlike the
                        // information parameters set in the next entry.
                        PositionFeedbackResolutionParameters = _unitsService.PositionFeedbackResolutionParameters;
                    }
                },
                {
                    nameof(_unitsService.PositionFeedbackResolutionInformationParameters), () =>
                    {
                        PositionFeedbackResolutionInformationParameters = _unitsService.PositionFeedbackResolutionInformationParameters;
                    }
                },
                {
                    nameof(ValueCalculatedNumerator), () =>
                    {
                        // Setting the numerator also re-announces
                        // UnitsConfigRotaryRolloverDescription, which embeds this value.
                        ValueCalculatedNumerator = _unitsService.ValueCalculatedNumerator;
                    }
                },
                {
                    nameof(ValueCalculatedDenominator), () =>
                    {
                        ValueCalculatedDenominator = _unitsService.ValueCalculatedDenominator;
                    }
                },
                {
                    nameof(ValueDecimalFeedbackRatio), () =>
                    {
                        ValueDecimalFeedbackRatio = _unitsService.ValueDecimalFeedbackRatio;
                    }
                },
                {
                    nameof(ValueMarginOfError), () =>
                    {
                        ValueMarginOfError = _unitsService.ValueMarginOfError;
                    }
                },
                {
                    nameof(ValueDistancePerRevolution), () =>
                    {
                        ValueDistancePerRevolution = _unitsService.ValueDistancePerRevolution;
                    }
                },
                {
                    nameof(ValueActualCpor), () =>
                    {
                        ValueActualCpor = _unitsService.ValueActualCpor;
                    }
                },
                {
                    nameof(ValueOutputNumerator), () =>
                    {
                        ValueOutputNumerator = _unitsService.ValueOutputNumerator;
                    }
                },
                {
                    nameof(ValueOutputDenominator), () =>
                    {
                        ValueOutputDenominator = _unitsService.ValueOutputDenominator;
                    }
                },
                {
                    nameof(ValueDecimalOutputRatio), () =>
                    {
                        ValueDecimalOutputRatio = _unitsService.ValueDecimalOutputRatio;
                    }
                },
                {
                    nameof(ValueOutputRatioMarginOfError), () =>
                    {
                        ValueOutputRatioMarginOfError = _unitsService.ValueOutputRatioMarginOfError;
                    }
                },
                {
                    nameof(ValueMaximumAxisSpeed), () =>
                    {
                        ValueMaximumAxisSpeed = _unitsService.ValueMaximumAxisSpeed;
                    }
                },
                {
                    nameof(ValueMaxOperateAxisSpeed), () =>
                    {
                        ValueMaxOperateAxisSpeed = _unitsService.ValueMaxOperateAxisSpeed;
                    }
                }
                };
            }
        }

        /// <summary>
        /// Parameters unit config.
        /// </summary>
        public IParameterContentViewModel ParametersUnitConfig
        {
            get
            {
                return _parametersUnitConfig;
            }

            private set
            {
                SetProperty(ref _parametersUnitConfig, value);
            }
        }

        public IParameterContentViewModel ParametersUnitConfigLimits { get; private set; }

        public IParameterContentViewModel PositionFeedbackResolutionParameters { get; private set; }

        public IParameterContentViewModel PositionFeedbackResolutionInformationParameters
        {
            get
            {
                return _positionFeedbackResolutionInformationParameters;
            }

            private set
            {
                SetProperty(ref _positionFeedbackResolutionInformationParameters, value);
            }
        }

        public IParameterModel RotaryRolloverParameter { get; private set; }

        /// <summary>
        /// Public, and also run after every units service notification. It decides rollover
        /// visibility and zeroes the parameter whenever the settings are hidden.
        /// </summary>
        public void ConfigureRotaryRolloverSettings()
        {
            // && binds tighter than ||, so the third condition means linear and dual-encoder
            // feedback together. Example: a parameter is present, the machine type is not linear,
            // the feedback is linear but single-encoder, and the control type is position-capable.
            // This gives false, so the rollover settings are shown.
            var shouldHideRotaryRolloverConfiguration = RotaryRolloverParameter == null
                    || _axisConfiguration.IsLinearMachineType
                    || _feedbackService.IsLinear && _feedbackService.IsDualEncoder
                    || !_axisConfiguration.IsPositionCapableControlType;

            RotaryRolloverVisible = !shouldHideRotaryRolloverConfiguration;

            // Without a parameter there is nothing to reset; visibility has already been set to
            // hidden.
            if (RotaryRolloverParameter == null)
            {
                return;
            }

            // A hidden rollover setting is forced to zero instead of keeping its last value, and
            // this repeats on every service notification while it stays hidden.
            if (shouldHideRotaryRolloverConfiguration)
            {
                RotaryRolloverParameter.SetValue(decimal.Zero);
            }
        }

        /// <summary>
        /// Pass-through to the service. A write reaches the view only once the service raises
        /// RotaryRolloverRequired and the matching callback announces it.
        /// </summary>
        public bool RotaryRolloverRequired
        {
            get
            {
                return _unitsService.RotaryRolloverRequired;
            }

            set
            {
                _unitsService.RotaryRolloverRequired = value;
            }
        }

        public bool RotaryRolloverVisible
        {
            get
            {
                return _rotaryRolloverVisible;
            }

            set
            {
                SetProperty(ref _rotaryRolloverVisible, value);
            }
        }

        /// <summary>
        /// Linear dual-encoder feedback shows the information block and the speed resolution.
        /// Rotary dual-encoder feedback shows the position parameter and the speed resolution.
        /// Single-encoder feedback shows only the position parameter. The position parameter and
        /// the information block are never visible together.
        /// </summary>
        private void SetFeedbackResolutionVisibility()
        {
            var shouldSpeedFeedbackResolutionParameterVisible = false;
            var shouldPositionFeedbackResolutionParameterVisible = false;
            var shouldPositionFeedbackResolutionInformationVisible = false;

            if (_feedbackService.IsLinear && _feedbackService.IsDualEncoder)
            {
                shouldPositionFeedbackResolutionInformationVisible = true;
            }
            else
            {
                shouldPositionFeedbackResolutionParameterVisible = true;
            }

            if (_feedbackService.IsDualEncoder)
            {
                shouldSpeedFeedbackResolutionParameterVisible = true;
            }

            PositionFeedbackResolutionParameterVisible = shouldPositionFeedbackResolutionParameterVisible;
            PositionFeedbackResolutionInformationVisible = shouldPositionFeedbackResolutionInformationVisible;
            SpeedFeedbackResolutionVisible = shouldSpeedFeedbackResolutionParameterVisible;
        }

        private bool _positionFeedbackResolutionParameterVisible;

        public bool PositionFeedbackResolutionParameterVisible
        {
            get
            {
                return this._positionFeedbackResolutionParameterVisible;
            }

            private set
            {
                SetProperty(ref _positionFeedbackResolutionParameterVisible, value);
            }
        }

        private bool _positionFeedbackResolutionInformationVisible;

        public bool PositionFeedbackResolutionInformationVisible
        {
            get
            {
                return this._positionFeedbackResolutionInformationVisible;
            }

            private set
            {
                SetProperty(ref _positionFeedbackResolutionInformationVisible, value);
            }
        }

        private bool _speedFeedbackResolutionVisible;

        public bool SpeedFeedbackResolutionVisible
        {
            get
            {
                return this._speedFeedbackResolutionVisible;
            }

            private set
            {
                SetProperty(ref _speedFeedbackResolutionVisible, value);
            }
        }

        /// <summary>
        /// Read live from the axis configuration. This class never announces it, so the view sees a
        /// change only when it rereads the property.
        /// </summary>
        public bool AxisRangeVisible
        {
            get
            {
                return _axisConfiguration.IsPositionCapableControlType;
            }
        }

        /// <summary>
        /// Also read live with no notification; it depends on the control type, not on any units
        /// service value.
        /// </summary>
        public bool AxisSpeedsVisible
        {
            get
            {
                return _axisConfiguration.IsAmcRelatedControlType;
            }
        }

        public decimal ValueActualCpor
        {
            get
            {
                return _valueActualCpor;
            }

            set
            {
                SetProperty(ref _valueActualCpor, value);
            }
        }

        public decimal ValueDistancePerRevolution
        {
            get
            {
                return _valueDistancePerRevolution;
            }

            set
            {
                SetProperty(ref _valueDistancePerRevolution, value);
            }
        }

        public double ValueCalculatedDenominator
        {
            get
            {
                return this._valueCalculatedDenominator;
            }

            set
            {
                SetProperty(ref _valueCalculatedDenominator, value);
            }
        }

        public double ValueCalculatedNumerator
        {
            get
            {
                return _valueCalculatedNumerator;
            }

            set
            {
                SetProperty(ref _valueCalculatedNumerator, value);
                // The description formats the numerator, so it must be re-announced whenever the
                // numerator changes.
                RaisePropertyChanged(nameof(this.UnitsConfigRotaryRolloverDescription));
            }
        }

        public double ValueOutputNumerator
        {
            get
            {
                return _valueOutputNumerator;
            }

            set
            {
                SetProperty(ref _valueOutputNumerator, value);
            }
        }

        public double ValueOutputDenominator
        {
            get
            {
                return _valueOutputDenominator;
            }

            set
            {
                SetProperty(ref _valueOutputDenominator, value);
            }
        }

        public double ValueDecimalFeedbackRatio
        {
            get
            {
                return _valueDecimalFeedbackRatio;
            }

            set
            {
                SetProperty(ref _valueDecimalFeedbackRatio, value);
            }
        }

        public double ValueDecimalOutputRatio
        {
            get
            {
                return _valueDecimalOutputRatio;
            }

            set
            {
                SetProperty(ref _valueDecimalOutputRatio, value);
            }
        }

        public double ValueMarginOfError
        {
            get
            {
                return _valueMarginOfError;
            }

            set
            {
                // Only the magnitude is kept: a service value of -0.002 is stored and shown as
                // 0.002.
                SetProperty(ref _valueMarginOfError, Math.Abs(value));
            }
        }

        public double ValueOutputRatioMarginOfError
        {
            get
            {
                return _valueOutputRatioMarginOfError;
            }

            set
            {
                // Same rule as ValueMarginOfError: a negative error from the service is stored as
                // its absolute value.
                SetProperty(ref _valueOutputRatioMarginOfError, Math.Abs(value));
            }
        }

        public double ValueMaximumAxisSpeed
        {
            get
            {
                return _valueMaximumAxisSpeed;
            }

            set
            {
                SetProperty(ref _valueMaximumAxisSpeed, value);
            }
        }
        
        public double ValueMaxOperateAxisSpeed
        {
            get
            {
                return _valueMaxOperateAxisSpeed;
            }

            set
            {
                SetProperty(ref _valueMaxOperateAxisSpeed, value);
            }
        }

        public int UnitsConfigAxisMinimum
        {
            get
            {
                return _unitsConfigAxisMinimum;
            }

            private set
            {
                SetProperty(ref _unitsConfigAxisMinimum, value);
            }
        }

        public int UnitsConfigAxisMaximum
        {
            get
            {
                return _unitsConfigAxisMaximum;
            }

            private set
            {
                SetProperty(ref _unitsConfigAxisMaximum, value);
            }
        }

        /// <summary>
        /// Choices for the normalization turns. The callback replaces them without a change
        /// notification.
        /// </summary>
        public IEnumerable<NullableKeyValuePair<long, string>> SpeedFeedbackNormalizationTurns { get; private set; }

        public long SelectedValueNormalizationTurns
        {
            get
            {
                return this._selectedValueNormalizationTurns;
            }

            set
            {
                SetProperty(ref _selectedValueNormalizationTurns, value);

                // The parameter is written only when it exists and holds a different value, so the
                // callback that loads the parameter's own value does not write it back. Example:
                // picking 4 while the parameter holds 2 calls SetValue(4), while the load callback
                // passing the parameter's own value writes nothing.
                if (_speedFeedbackNormalizationTurns != null && _speedFeedbackNormalizationTurns.Value != value)
                {
                    _speedFeedbackNormalizationTurns.SetValue(value);
                }
            }
        }

        public string UnitsConfigRotaryRolloverDescription
        {
            [SuppressMessage("Globalization", "CA1303:Do not pass literals as localized parameters", Justification = "<Pending>")]
            get
            {
                // Built afresh on each read from a resource format string, the calculated
                // numerator and the user-units-per-revolution text.
                return string.Format(
                    Properties.Resources.UnitsConfigRotaryRolloverDescription,
                    ValueCalculatedNumerator,
                    Properties.Resources.UnitsConfigUserUnitsPerRevolution);
            }
        }

        public IErrorDisplayViewModel ErrorDisplayViewModel { get; }
    }
}
