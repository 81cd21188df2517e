/*
 * Builds and keeps up to date the tracked drive parameters for one position feedback interface,
 * split into basic and advanced groups for display. The constructor records the feedback source
 * and, for sensorless feedback, a filter parameter. RefreshParameters then rebuilds everything
 * else from the interface model. A change to the interface's IsLinear flag or to the encoder type
 * value starts a full rebuild, while changes to the auto-configuration and error-detection values
 * are handled without one.
 */
using FenveZa.Mechanical.Feedback;
using QuaneniaSoftware.Windows.Extensions;
using FenveZa.Devices;
using FenveZa.Setup.Controls.MotorAndFeedback.Helpers;
using FenveZa.Setup.Controls.MotorAndFeedback.Models;
using FenveZa.Setup.Parameters;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

namespace FenveZa.Setup.Controls.MotorAndFeedback.Parameters
{
    public class FeedbackInterfaceProvider : TrackedParameterProviderBase
    {
        private ITrackedParameter _autoConfigSelectParameter;
        private ITrackedParameter _encoderTypeParameter;
        private ITrackedParameter _linearFeedbackSelectParameter;
        private ITrackedParameter _errorDetectionParameter;
        private ITrackedParameter _sensorlessFilter;
        /// <summary>
        /// May be null; then no handler is attached, SelectFeedbackSource returns at once and
        /// RefreshParameters only clears.
        /// </summary>
        private readonly PositionInterfaceModel? _interface;
        public ObservableCollection<ITrackedParameter> BasicParameters { get; } = new ObservableCollection<ITrackedParameter>();
        public ObservableCollection<ITrackedParameter> AdvancedParameters { get; } = new ObservableCollection<ITrackedParameter>();

        public FeedbackInterfaceProvider(PositionInterfaceModel? feedbackInterface) : base(feedbackInterface.Device)
        {
            _interface = feedbackInterface;
            if (_interface != null)
            {
                _interface.PropertyChanged += OnInterfacePropertyChanged;
            }

            // Runs once here, so SelectedFeedbackSource and SensorlessFilter are not recomputed by
            // RefreshParameters.
            SelectFeedbackSource();
        }

        public FeedbackSource SelectedFeedbackSource { get; private set; }

        public ITrackedParameter SensorlessFilter
        {
            get => _sensorlessFilter;
            private set
            {
                // Raises the notification only when a different parameter is assigned, so
                // reassigning the same instance is silent.
                if (Equals(value, _sensorlessFilter))
                {
                    return;
                }

                _sensorlessFilter = value;
                OnPropertyChanged(nameof(SensorlessFilter));
            }
        }

        public ITrackedParameter EncoderTypeParameter
        {
            get => _encoderTypeParameter;
            set => SetField(ref _encoderTypeParameter, value);
        }

        public ITrackedParameter AutoConfigSelectParameter
        {
            get => _autoConfigSelectParameter;
            set => SetField(ref _autoConfigSelectParameter, value);
        }

        public ITrackedParameter LinearFeedbackSelectParameter
        {
            get => _linearFeedbackSelectParameter;
            set => SetField(ref _linearFeedbackSelectParameter, value);
        }

        public ITrackedParameter ErrorDetectionParameter
        {
            get => _errorDetectionParameter;
            set => SetField(ref _errorDetectionParameter, value);
        }

        /// <summary>
        /// Null when no encoder type parameter is loaded, which is the case before the first
        /// refresh and after ClearParameters.
        /// </summary>
        public IEnumerable<FenveZa.Parameters.IEnum> AvailableTypes => EncoderTypeParameter?.BaseParameter?.MnemonicCaptionList;

        public FenveZa.Parameters.IEnum SelectedEncoder
        {
            get
            {
                if (EncoderTypeParameter?.BaseParameter is FenveZa.Parameters.IParameter par)
                {
                    // Picks the caption entry whose value equals the parameter's current value, or
                    // null if no entry matches.
                    return AvailableTypes.FirstOrDefault(at => (FenveZa.Parameters.Values.PValue)at.Value == par.Value);
                }

                return null;
            }

            set
            {
                // A null selection writes nothing but still raises the change notification below,
                // so bound views re-read the current value.
                if (value != null)
                {
                    if (EncoderTypeParameter?.BaseParameter is FenveZa.Parameters.IParameter par)
                    {
                        par.Value = (FenveZa.Parameters.Values.PValue)value.Value;
                    }
                }

                OnPropertyChanged(nameof(SelectedEncoder));
            }
        }

        /// <summary>
        /// False until an encoder type parameter is loaded; after that, its integer value and the
        /// source chosen at construction decide the result.
        /// </summary>
        public bool IsEncoderSelected => EncoderTypeParameter?.BaseParameter is not null &&
                                         EncoderInUseChecker.IsEncoderInUse(EncoderTypeParameter.BaseParameter.Value.AsInt, SelectedFeedbackSource);

        internal event EventHandler ErrorDetectionChanged;

        internal event EventHandler EncoderTypeChanged;

        public void RefreshParameters()
        {
            // Clearing first detaches the handlers from the previous parameter objects, so
            // repeated refreshes do not stack subscriptions.
            ClearParameters();
            if (_interface is not null)
            {
                _interface.RefreshParameters();
                EncoderTypeParameter = GetTrackedParameter(_interface.EncoderTypeParameter);
                if (EncoderTypeParameter?.BaseParameter is not null)
                {
                    EncoderTypeParameter.BaseParameter.PropertyChanged += OnEncoderTypePropertyChanged;
                }
                // With no encoder type selected, only the encoder type parameter is loaded and
                // both lists stay empty.
                if (_interface.SelectedEncoderType != EncoderType.None)
                {
                    AutoConfigSelectParameter = GetTrackedParameter(_interface.AutoConfigurationParameter);
                    if (AutoConfigSelectParameter?.BaseParameter is not null)
                    {
                        AutoConfigSelectParameter.BaseParameter.PropertyChanged += OnAutoConfigPropertyChanged;
                    }

                    LinearFeedbackSelectParameter = GetTrackedParameter(_interface.LinearFeedbackSelectParameter);

                    ErrorDetectionParameter = GetTrackedParameter(_interface.ErrorDetectionParameter);
                    if (ErrorDetectionParameter?.BaseParameter is not null)
                    {
                        ErrorDetectionParameter.BaseParameter.PropertyChanged += OnErrorDetectionPropertyChanged;
                    }

                    BasicParameters.AddRange(GetTrackedParameters(_interface.SummaryParameters));

                    // Must follow the filling of BasicParameters, because it checks membership in
                    // that list and forces tracking on each entry.
                    TrackAutoConfig();

                    AdvancedParameters.AddRange(GetTrackedParameters(_interface.AdvancedParameters));
                }

                // Raised after the rebuild so bindings read values from the newly loaded encoder
                // type parameter.
                OnPropertyChanged(nameof(AvailableTypes));
                OnPropertyChanged(nameof(SelectedEncoder));
                OnPropertyChanged(nameof(IsEncoderSelected));
            }
        }

        private void OnAutoConfigPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Value")
            {
                TrackAutoConfig();
            }
        }

        private void TrackAutoConfig()
        {
            // Counts as auto-configured only when the auto-config parameter is one of the basic
            // parameters and its value is true; a null parameter gives false.
            bool isAutoConfiguredByDrive = BasicParameters.Contains(AutoConfigSelectParameter) &&
                                           AutoConfigSelectParameter?.BaseParameter?.Value.AsBool == true;

            if (isAutoConfiguredByDrive && EncoderTypeParameter?.BaseParameter is not null)
            {
                EncoderTypeParameter.BaseParameter.ModifiedByUser = true;
            }

            // Tracking is forced on for every basic parameter when auto-configured, and off
            // otherwise.
            foreach (ITrackedParameter parameter in BasicParameters)
            {
                parameter.ForceTracked(isAutoConfiguredByDrive);
            }
        }

        private void OnInterfacePropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(PositionInterfaceModel.IsLinear))
            {
                RefreshParameters();
            }
        }

        public override void ClearParameters()
        {
            if (EncoderTypeParameter?.BaseParameter != null)
            {
                EncoderTypeParameter.BaseParameter.PropertyChanged -= OnEncoderTypePropertyChanged;
            }
            EncoderTypeParameter = null;
            if (AutoConfigSelectParameter?.BaseParameter != null)
            {
                AutoConfigSelectParameter.BaseParameter.PropertyChanged -= OnAutoConfigPropertyChanged;
            }
            AutoConfigSelectParameter = null;

            LinearFeedbackSelectParameter = null;
            if (ErrorDetectionParameter?.BaseParameter != null)
            {
                ErrorDetectionParameter.BaseParameter.PropertyChanged -= OnErrorDetectionPropertyChanged;
            }

            ErrorDetectionParameter = null;
            BasicParameters.Clear();
            AdvancedParameters.Clear();
            base.ClearParameters();
        }

        private void OnErrorDetectionPropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Value")
            {
                ErrorDetectionChanged?.Invoke(sender, e);
            }
        }

        private void OnEncoderTypePropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Value")
            {
                // Subscribers are told before the rebuild; RefreshParameters then unhooks this
                // handler from the old parameter and hooks it to the newly fetched one.
                EncoderTypeChanged?.Invoke(sender, e);
                RefreshParameters();
            }
        }

        private void SelectFeedbackSource()
        {
            if (_interface is null)
            {
                return;
            }

            SelectedFeedbackSource = _interface.SourceEnum;

            if (SelectedFeedbackSource == FeedbackSource.Sensorless)
            {
                // Looked up by name through the base provider rather than through the interface
                // model.
                SensorlessFilter = GetTrackedParameter("SensorlessModeFilter");
            }
            else
            {
                SensorlessFilter = null;
            }
        }
    }
}
